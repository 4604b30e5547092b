/*
 * Registers two XML conversions with the base FdtDtmDataConvertor: one turns an InformationList
 * document into a PropertyList document, and the other turns it back. The constructor adds each
 * private method to a format-to-delegate table under InformationFormatId.PropertyList, so the base
 * class can select it by format. Each conversion takes exactly one XML string, reads it forward
 * with an XmlReader from CommonTools, and writes the result into a StringBuilder through an
 * XmlWriter. ToPropertyList writes a leading Property named PropertyList, and ToInformationList
 * skips that entry through NameAttributeIsPropertyList, so the two directions mirror each other.
 */
namespace TechnologicalKernel.Information
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;

    using CommonTools.IO;
    using TechnologicalKernel.Shared;
    using Tools.Xml;

    /// <summary>
    /// Proposes methods for convert formats and data into another one.
    /// </summary>
    internal class InformationDataConvertor : FdtDtmDataConvertor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InformationDataConvertor"/> class.
        /// </summary>
        /// <param name="filesManager">Files manager of the application.</param>
        /// <param name="systemTag">The tag to use for accessing data files.</param>
        public InformationDataConvertor(FilesManager filesManager, string systemTag) : base(filesManager, systemTag)
        {
            // Both tables use the same key, and the table sets the direction: the ps3 entry turns
            // InformationList into PropertyList, and the fdt entry does the reverse.
            ps3FormatsToDelegates.Add(InformationFormatId.PropertyList, this.ToPropertyList);
            fdtFormatsToDelegates.Add(InformationFormatId.PropertyList, this.ToInformationList);
        }

        #region Convertor methods Ps3 to Fdt

        /// <summary>
        /// Convert the inputData into the propertyList format.
        /// </summary>
        /// <param name="inputData">The parameter (and its possible value).</param>
        /// <returns>The data 3 convert to the propertyList format.</returns>
        private string ToPropertyList(IList<string> inputData)
        {
            StringBuilder outputDataBuffer = new StringBuilder();

            // This check runs before inputData[0] is read, so an empty list, or one with two or
            // more strings, is rejected rather than partly converted.
            if (inputData.Count != 1)
            {
                throw new ArgumentException("The convertor should have only one input.");
            }

            // This overload validates against InformationList.xsd only when the files manager is
            // set and its data folder is not zipped; otherwise the input is read without
            // validation.
            XmlReader inputReader = CommonTools.CreateXmlReader(
                                                                this.filesManager,
                                                                inputData[0],
                                                                true,
                                                                true,
                                                                true,
                                                                Path.Combine(this.filesManager.DataFolderAbsolutePath, @"./data/Schemas/CommonFmk/Interface_CF_TL/InformationList.xsd"));
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, outputDataBuffer);

            // ReadToFollowing moves forward in document order to the next start tag with that
            // name; if there is no InformationList element, nothing is written and an XmlException
            // is thrown.
            bool orderValid = inputReader.ReadToFollowing("InformationList");

            if (!orderValid)
            {
                throw new XmlException("Unable to find the 'InformationList' node");
            }

            Writing.StartBuffer(outputWriter, "PropertyList", null);

            // This fixed first entry marks the list itself; ToInformationList recognises it by its
            // name and drops it when converting back.
            outputWriter.WriteStartElement("Property");
            Writing.WriteMandatoryAttribute("PropertyList", "name", outputWriter);
            outputWriter.WriteEndElement();

            ////The first one is the property list itself ...
            while (inputReader.ReadToFollowing("Information"))
            {
                outputWriter.WriteStartElement("Property");

                Writing.CopyAnAttribute(inputReader, outputWriter, "id", "name");

                outputWriter.WriteEndElement();
            }
            
            // The order matters: the root is closed, then the writer is flushed and closed, and
            // only then is the StringBuilder read, so the returned string holds the whole
            // document.
            Writing.CloseBuffer(outputWriter);

            inputReader.Close();
            
            outputWriter.Flush();
            outputWriter.Close();
            
            return outputDataBuffer.ToString();
        }

        /// <summary>
        /// Returns true only when the current element's name attribute is exactly PropertyList,
        /// compared case-sensitively; a missing or empty attribute gives false, so such Property
        /// elements are still converted.
        /// </summary>
        private static bool NameAttributeIsPropertyList(XmlReader reader)
        {
            string attribute = reader.GetAttribute("name");
            bool result = false;

            if (attribute != null && attribute.Length != 0)
            {
                if (attribute == "PropertyList")
                {
                    result = true;
                }
            }
            
            return result;
        }
        #endregion

        #region Convertor methods Fdt to Ps3
        /// <summary>
        /// Convert the inputParam into the Information format.
        /// </summary>
        /// <param name="inputData">The parameter 3 convert.</param>
        /// <returns>The data convert to the information format.</returns>
        private string ToInformationList(IList<string> inputData)
        {
            StringBuilder outputDataBuffer = new StringBuilder();

            if (inputData.Count != 1)
            {
                throw new ArgumentException("The convertor should have only one input.");
            }

            // Passing true as the first argument makes this overload always validate against
            // PropertyListSchema.xsd, whatever the state of the files manager.
            XmlReader inputReader = CommonTools.CreateXmlReader(
                                                                true,
                                                                inputData[0], 
                                                                true,
                                                                true,
                                                                true,
                                                                Path.Combine(this.filesManager.DataFolderAbsolutePath, @"./Schemas/Interface_FDT_DTM/ZallanexInterfaces/PropertyListSchema.xsd"));
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, outputDataBuffer);

            bool orderValid = inputReader.ReadToFollowing("PropertyList");

            if (!orderValid)
            {
                throw new XmlException("Unable to find the 'PropertyList' node");
            }

            Writing.StartBuffer(outputWriter, "InformationList", null);

            // Example: Property elements named PropertyList, A and B give two Information
            // elements, for A and B, each copied with name as the source attribute and id as the
            // target.
            while (inputReader.ReadToFollowing("Property"))
            {
                if (!NameAttributeIsPropertyList(inputReader))
                {
                    outputWriter.WriteStartElement("Information");

                    Writing.CopyAnAttribute(inputReader, outputWriter, "name", "id");

                    outputWriter.WriteEndElement();
                }
            }

            Writing.CloseBuffer(outputWriter);

            inputReader.Close();
            
            outputWriter.Flush();
            outputWriter.Close();
            
            return outputDataBuffer.ToString();
        }
        #endregion
    }
}
