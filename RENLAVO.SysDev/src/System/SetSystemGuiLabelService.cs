/*
 * Receives an XML argument document holding a label, checks it against an XSD when the data folder
 * is not zipped, and reads the label attribute into the decoded parameter array. ExecuteService
 * returns a single true flag. EncodeResult turns that flag into a SetSystemGuiLabelRet element
 * with a lower-case success attribute, serialised to one string.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;

using ArchitectureLayer.Architecture; 
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Set the new System Gui Label
    /// </summary>
    [DefaultService(true)]
    class SetSystemGuiLabelService: InputService
    {
        /// <summary>The schema file name.</summary>
        private const string _SERVICE_SCHEMA_FILE = @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\Internal\App\SetSystemGuiLabelArgs.xsd";

        /// <summary>The label select Xpath.</summary>
        private const string _XpathLabelSelect = "./SetSystemGuiLabelArgs/@label";

        /// <summary>The SetSystemGuiLabelRet node name.</summary>
        private const string _SetSystelGuiLabelRetNodeName = "SetSystemGuiLabelRet";

        /// <summary>The success attribute name.</summary>
        private const string _SuccessAttributeName = "success";

        /// <summary>System Device.</summary>
        private SystemDeviceBrick systemDevice;

        /// <summary>
        /// Keeps the owner as a SystemDeviceBrick so DecodeParameters can reach its Kernel for the
        /// data folder state and the schema path.
        /// </summary>
        public SetSystemGuiLabelService(SystemDeviceBrick serviceOwner) : base("SetSystemGuiLabel", serviceOwner){
            systemDevice = serviceOwner;
        }

        /// <summary>
        /// Decodes the parameters.
        /// </summary>
        /// <param name="parameters">The parameters to decode.</param>
        /// <returns>The decoded parameters.</returns>
        protected override object[] DecodeParameters(object[] parameters)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // parameters[0] must be a string: another type throws InvalidCastException, and
            // malformed XML makes LoadXml throw XmlException.
            string xml = (string)parameters[0];
            xmlDocument.LoadXml(xml);

            object[] decodedParams = null;
            // Validation runs only when a device is present and the data folder is not zipped;
            // otherwise the document is read without any schema check.
            if (systemDevice != null && !this.systemDevice.Kernel.FilesManager.DataFolderZipped)
            {
                // The relative schema path is resolved against the kernel's data location; the
                // null namespace argument makes the set use the target namespace declared in the
                // XSD.
                xmlDocument.Schemas.Add(null, this.systemDevice.Kernel.GetFullAbsoluteDataPath((IArchitectureElement)null, _SERVICE_SCHEMA_FILE));

                xmlDocument.Validate(Utilities._OnSchemaValidationFailed);
            }

            // Selects the label attribute of the root SetSystemGuiLabelArgs element; the as cast
            // yields null when the attribute is absent.
            XmlAttribute labelNode = xmlDocument.SelectSingleNode(_XpathLabelSelect) as XmlAttribute;
            if (labelNode != null)
            {
                decodedParams = new object[] { labelNode.Value };
            }

            // Null when no label was found, otherwise a one-element array holding the label text.
            return decodedParams;
        }
        
        /// <summary>
        /// Performs the Service.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The result.</returns>
        protected override object[] ExecuteService(object[] parameters)
        {            
             // The result is always a single true flag.
             bool success = true;            

            return new object[] { success};
        }

        /// <summary>
        /// Encodes the result.
        /// </summary>
        /// <param name="parameters">The parameters to encode.</param>
        /// <returns>The encoded results.</returns>
        protected override object[] EncodeResult(object[] parameters)
        {
            XmlDocument xmlDocument = new XmlDocument();

            XmlNode declaration = xmlDocument.CreateNode(XmlNodeType.XmlDeclaration, null, null);
            xmlDocument.AppendChild(declaration);

            XmlElement setSystemGUILabelService = xmlDocument.CreateElement(_SetSystelGuiLabelRetNodeName);
            // Convert.ToString with the invariant culture turns true into "True", and ToLower
            // makes it "true", so the element reads success="true".
            setSystemGUILabelService.SetAttribute(_SuccessAttributeName, Convert.ToString(parameters[0], CultureInfo.InvariantCulture).ToLower());
            xmlDocument.AppendChild(setSystemGUILabelService);

            // InnerXml serialises the declaration and root element together into the single
            // returned string.
            return new object[] { xmlDocument.InnerXml };
        }
    }
}
