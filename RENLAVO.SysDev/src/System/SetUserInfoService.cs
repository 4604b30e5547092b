/*
 * Reads user and project details from an XML argument, validates it against an XSD when the data
 * folder is not zipped, and writes the values into attributes of the system device's extra-data
 * parameters manager. All of this work happens inside DecodeParameters. ExecuteService only
 * returns true, and EncodeResult wraps that flag in a SetUserInfoRet element. Nothing is written
 * unless project name, user name and user level are all present. The optional login time,
 * administrator, OEM service and login location values are applied only when they are given.
 */
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Set the user choosen level
    /// </summary>
    [DefaultService(true)]
    class SetUserInfoService: InputService
    {

        /// <summary>The schema file name.</summary>
        private const string _SERVICE_SCHEMA_FILE = @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\Internal\App\SetUserInfoArgs.xsd";
               
        /// <summary>The SetUserInfoArgs LoginTime select Xpath.</summary>
        private const string _SetUserInfoArgsLoginTimeAttribute = "./SetUserInfoArgs/@loginTime";

        /// <summary>The SetUserInfoArgs Administrator select Xpath.</summary>
        private const string _SetUserInfoArgsAdministratorAttribute = "./SetUserInfoArgs/@administrator";

        /// <summary>The SetUserInfoArgs ProjectName select Xpath.</summary>
        private const string _SetUserInfoArgsProjectNameAttribute = "./SetUserInfoArgs/@projectName";

        /// <summary>The SetUserInfoArgs UserName select Xpath.</summary>
        private const string _SetUserInfoArgsUserNameAttribute = "./SetUserInfoArgs/@userName";

        /// <summary>The SetUserInfoArgs UserLevel select Xpath.</summary>
        private const string _SetUserInfoArgsUserLevelAttribute = "./SetUserInfoArgs/@userLevel";

        /// <summary>The SetUserInfoArgs OemService select Xpath.</summary>
        private const string _SetUserInfoArgsOemServiceAttribute = "./SetUserInfoArgs/@oemService";

        /// <summary>The SetUserInfoArgs Login Location select Xpath.</summary>
        private const string _SetUserInfoArgsLoginLocationAttribute = "./SetUserInfoArgs/@loginLocation";

       
        /// <summary>The success attribute name.</summary>
        private const string _SuccessAttributeName = "successed";

        /// <summary>The SetUserInfo node name.</summary>
        private const string _SetUserInfoRetNodeName = "SetUserInfoRet";
        
        /// <summary>System Device.</summary>
        private SystemDeviceBrick systemDevice;

        public SetUserInfoService(DeviceBrick serviceOwner) : base("SetUserInfo", serviceOwner)
        {
            // The cast throws InvalidCastException unless the owner is a SystemDeviceBrick, so
            // this service can only be built for the system device.
            this.systemDevice = (SystemDeviceBrick)serviceOwner;
        }

        /// <summary>
        /// Decodes the parameters.
        /// </summary>
        /// <param name="parameters">The parameters to decode.</param>
        /// <returns>The decoded parameters.</returns>
        protected override object[] DecodeParameters(object[] parameters)
        {
            IParametersManagerPort extDataPortConnector = this.systemDevice.extraDataParametersManager;

            // Each path string addresses one attribute. The user fields sit under UserInformation
            // and the login and project fields under ProjectInformation. All are looked up before
            // the XML is parsed.
            IAttribute     attrUserNewGuiLevel = extDataPortConnector.GetAttribute("MDL#Environment|CFG#ProjectInformation|PRM#UserInformation|ATB#UserLevel");
            IAttribute     attrUserName = extDataPortConnector.GetAttribute("MDL#Environment|CFG#ProjectInformation|PRM#UserInformation|ATB#UserName");
            IAttribute     attrIsAdmin = extDataPortConnector.GetAttribute("MDL#Environment|CFG#ProjectInformation|PRM#UserInformation|ATB#IsAdministrator");
            IAttribute     attrHaveOemRight = extDataPortConnector.GetAttribute("MDL#Environment|CFG#ProjectInformation|PRM#UserInformation|ATB#HasOEMRights");
            IAttribute     attrLoginLocation = extDataPortConnector.GetAttribute("MDL#Environment|CFG#ProjectInformation|PRM#ProjectInformation|ATB#LoginLocation");
            IAttribute     attrLoginTime = extDataPortConnector.GetAttribute("MDL#Environment|CFG#ProjectInformation|PRM#ProjectInformation|ATB#LoginTime");
            IAttribute     attrProjectName = extDataPortConnector.GetAttribute("MDL#Environment|CFG#ProjectInformation|PRM#ProjectInformation|ATB#ProjectName");
            IAttribute     attrProjectDescription = extDataPortConnector.GetAttribute("MDL#Environment|CFG#ProjectInformation|PRM#ProjectInformation|ATB#SessionDescription");

            XmlDocument xmlDocument = new XmlDocument();
            string xml = (string)parameters[0];
            // parameters[0] must be an XML string; another type fails the cast, and malformed XML
            // makes LoadXml throw.
            xmlDocument.LoadXml(xml);

            // Uses the inherited kernel field rather than the device's Kernel; schema validation
            // is skipped whenever the data folder is zipped.
            if (systemDevice != null && !this.kernel.FilesManager.DataFolderZipped)
            {
                xmlDocument.Schemas.Add(null, kernel.GetFullAbsoluteDataPath((IArchitectureElement)null, _SERVICE_SCHEMA_FILE));

                xmlDocument.Validate(Utilities._OnSchemaValidationFailed);
            }

            XmlAttribute projectName = xmlDocument.SelectSingleNode(_SetUserInfoArgsProjectNameAttribute) as XmlAttribute;
            XmlAttribute userName = xmlDocument.SelectSingleNode(_SetUserInfoArgsUserNameAttribute) as XmlAttribute;
            XmlAttribute userLevel = xmlDocument.SelectSingleNode(_SetUserInfoArgsUserLevelAttribute) as XmlAttribute;
            
            // Verify mendatory values. Dont take in charge the oemService, loginLocatioon and the administrator option.
            if (projectName!=null && userName != null && userLevel != null)
            {
                // Each optional value is written only when its attribute is present, so an omitted
                // one leaves the stored attribute untouched by this call.
                XmlAttribute loginTime = xmlDocument.SelectSingleNode(_SetUserInfoArgsLoginTimeAttribute) as XmlAttribute;                
                if (loginTime != null)
                {
                    // The raw attribute text is handed over as is, with this service passed as the
                    // first argument; no parsing or trimming happens here.
                    attrLoginTime.ChangeFromString(this,loginTime.Value);
                }

                XmlAttribute administrator = xmlDocument.SelectSingleNode(_SetUserInfoArgsAdministratorAttribute) as XmlAttribute;
                if (administrator != null)
                {
                    attrIsAdmin.ChangeFromString(this,administrator.Value);
                }

                // The three mandatory values are written in a fixed order: project name, then user
                // name, then user level.
                attrProjectName.ChangeFromString(this,projectName.Value);
                attrUserName.ChangeFromString(this,userName.Value);                
                attrUserNewGuiLevel.ChangeFromString(this, userLevel.Value);

                XmlAttribute oemService = xmlDocument.SelectSingleNode(_SetUserInfoArgsOemServiceAttribute) as XmlAttribute;
                if (oemService != null)
                    attrHaveOemRight.ChangeFromString(this, oemService.Value);

                XmlAttribute loginLocation = xmlDocument.SelectSingleNode(_SetUserInfoArgsLoginLocationAttribute) as XmlAttribute;
                if (loginLocation != null)
                    attrLoginLocation.ChangeFromString(this, loginLocation.Value);
            }

            // Returns an empty array in every case, including when a mandatory attribute was
            // missing and nothing was written.
            return new object[] { };
        }
        
        /// <summary>
        /// Performs the Service.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The result.</returns>
        protected override object[] ExecuteService(object[] parameters)
        {
            // The result is always a single true flag, which EncodeResult serialises.
            return new object[] { true};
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

            XmlElement setUserLevelItem = xmlDocument.CreateElement(_SetUserInfoRetNodeName);
            // Invariant conversion plus ToLower turns true into "true", giving successed="true" on
            // the SetUserInfoRet element.
            setUserLevelItem.SetAttribute(_SuccessAttributeName, Convert.ToString(parameters[0], CultureInfo.InvariantCulture).ToLower());
            xmlDocument.AppendChild(setUserLevelItem);

            return new object[] { xmlDocument.InnerXml };
        }
    }
}
