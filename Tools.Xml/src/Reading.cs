using System.Diagnostics;
using System.IO;

// For Xml
using System.Xml;
using System.Xml.Schema;
using CommonTools.IO;

namespace Tools.Xml
{
    /// <summary>
    /// Use it to read an Xml file :\n
    /// - the xml file following begin, usefull to skip comment and to find the root (DYNAMIC) ;
    /// - open a xml file, according to the GrammarPool.
    /// </summary>
    /// If no file manager is given then the reader built from it is null.
    public static class Reading
	{
		/// <summary>Create an XmlReader from a file (please use file caching).</summary>
		/// <param name="filesManager">FilesManager to know which archive (caching) to read.</param>
		/// <param name="absolutPath">Absolut path to the Xml file.</param>
		/// <param name="ignoreComments">True if comments are to be ignored.</param>
		/// <param name="ignoreWhiteSpace">True if whitespaces are to be ignored.</param>
		/// <param name="absolutSchemaPath">Files to read to build the Xml validation grammar (may be null).</param>
		/// <retval>XmlReader built (with schemas if needed)</retval>
		/// \deprecated the Xml reader must not guess the file from a filesManager, because the problems with UT.
		public static XmlReader CreateXmlReaderFromFile(IFilesManager filesManager, string absolutPath, bool ignoreComments, bool ignoreWhiteSpace, params string[] absolutSchemaPath)
        {
			Debug.Assert(absolutPath != null);

            XmlReader xmlReader = null;
        
			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings ();
			xmlReaderSettings.IgnoreComments = ignoreComments;
			xmlReaderSettings.IgnoreWhitespace = ignoreWhiteSpace;
            // Schemas are added only when there is a files manager whose data folder is not
            // zipped; otherwise the file is read without validation.
            if (absolutSchemaPath != null && filesManager != null && !filesManager.DataFolderZipped)
			{
				foreach (string path in absolutSchemaPath)
				{
					xmlReaderSettings.Schemas.Add (null, path);
				}
				// Validation errors go to a handler that only fails a debug assertion, so in a
				// release build invalid documents are read on without notice.
				xmlReaderSettings.ValidationEventHandler += OnSchemaValidationFailled;
				xmlReaderSettings.ValidationType = ValidationType.Schema;
			}
			// Without a files manager the result is null, so callers must check it before reading.
			if (filesManager != null)
			{
                xmlReader = filesManager.BuildXmlReader(absolutPath, xmlReaderSettings);
			}
			return xmlReader;
		}

		/// <summary>Create an XmlReader from a file.</summary>
		/// <param name="absolutPath">Absolut path to the Xml file.</param>
		/// <param name="ignoreComments">True if comments are to be ignored.</param>
		/// <param name="ignoreWhiteSpace">True if whitespaces are to be ignored.</param>
		/// <param name="absolutSchemaPath">Files to read to build the Xml validation grammar (may be NULL).</param>
		/// <retval>XmlReader built</retval>
        public static XmlReader CreateXmlReaderFromFile(string absolutPath, bool ignoreComments, bool ignoreWhiteSpace, params string[] absolutSchemaPath)
        {
			Debug.Assert(absolutPath != null);

			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings ();
			xmlReaderSettings.IgnoreComments = ignoreComments;
			xmlReaderSettings.IgnoreWhitespace = ignoreWhiteSpace;
			// The schema paths are accepted but never applied, so this reader never validates.
			return XmlReader.Create (absolutPath, xmlReaderSettings);
        }
		
		/// <summary>Create an XmlReader on a buffer.</summary>
		/// <param name="xmlBuffer">The XML buffer (with no DOCTYPE, and its parsers will only parse a subset of XML 1.0).</param>
		/// <param name="absolutSchemaPath">Files to read to build the Xml validation grammar (may be NULL).</param>
		/// \retval XmlReader Built.
		public static XmlReader CreateXmlReader(string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstruction, params string[] absolutSchemaPath)
		{
			Debug.Assert(xmlBuffer != null);
			Debug.Assert(xmlBuffer != string.Empty);

			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
			xmlReaderSettings.IgnoreComments = ignoreComments;
			xmlReaderSettings.IgnoreWhitespace = ignoreWhiteSpace;
			xmlReaderSettings.IgnoreProcessingInstructions = ignoreProcessingInstruction;
			// The reader takes ownership of the StringReader; closing the XmlReader also closes
			// the StringReader.
			StringReader stringReader = new StringReader(xmlBuffer);
			return XmlReader.Create(stringReader, xmlReaderSettings);
		}

		private static void OnSchemaValidationFailled(object sender, ValidationEventArgs e)
		{
			Debug.Fail("Schema validation failled : " + e.Message);
		}


		/// <summary>Create an XmlReader on a buffer (ignoring processing instructions)</summary>
		/// <param name="xmlBuffer">The XML buffer (with no DOCTYPE, and its parsers will only parse a subset of XML 1.0).</param>
		/// <param name="absolutSchemaPath">Files to read to build the Xml validation grammar (may be NULL).</param>
		/// <retval>Xml reader builded</retval>
		public static XmlReader CreateXmlReader(string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace, ValidationEventHandler validationHandler, params string[] absolutSchemaPath)
		{
			Debug.Assert(xmlBuffer != null);
			Debug.Assert(xmlBuffer != string.Empty);

            // The handler and schema paths are accepted but unused, and processing instructions
            // are always ignored here.
            XmlReaderSettings xmlReaderSettings = new
                XmlReaderSettings
            {
                IgnoreComments = ignoreComments,
                IgnoreWhitespace = ignoreWhiteSpace,
                IgnoreProcessingInstructions = true
            };
            StringReader stringReader = new StringReader(xmlBuffer);
			return XmlReader.Create(stringReader, xmlReaderSettings);
		}

		/// <summary>Create an XmlReader on a buffer (ignoring processing instructions)</summary>
		/// <param name="xmlBuffer">The XML buffer (with no DOCTYPE, and its parsers will only parse a subset of XML 1.0).</param>
        /// \retval XmlReader Builded (with schemas if needed)
		public static XmlReader CreateXmlReader(IFilesManager filesManager, string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstruction, params string[] absolutSchemaPath)
		{
			Debug.Assert(xmlBuffer != null);
			Debug.Assert(xmlBuffer != string.Empty);

			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();

			xmlReaderSettings.IgnoreComments = ignoreComments;
			xmlReaderSettings.IgnoreWhitespace = ignoreWhiteSpace;
			// Processing instructions are always ignored, whatever ignoreProcessingInstruction
			// says.
			xmlReaderSettings.IgnoreProcessingInstructions = true;

            if (absolutSchemaPath != null && filesManager != null && !filesManager.DataFolderZipped)
            {
                foreach (string path in absolutSchemaPath)
                {
                    xmlReaderSettings.Schemas.Add(null, path);
                }
                xmlReaderSettings.ValidationEventHandler += OnSchemaValidationFailled;
                xmlReaderSettings.ValidationType = ValidationType.Schema;
            }

			StringReader stringReader = new StringReader(xmlBuffer);
			return XmlReader.Create(stringReader, xmlReaderSettings);
		}

		/// <retval>The value of the analysed attribute.</retval>
		public static string GetAttributeValueOfFollowing(string xmlBuffer, string schemaPath, string elementName, string attributeName)
		{
			Debug.Assert(xmlBuffer != null);
			Debug.Assert(xmlBuffer != string.Empty);
			Debug.Assert(elementName != null);
			Debug.Assert(elementName != string.Empty);
			Debug.Assert(attributeName != null);
			Debug.Assert(attributeName != string.Empty);

			XmlReader xmlReader;
			// Both calls pass true as the last boolean, so they bind to the overload that takes
			// ignoreProcessingInstruction, and the schema path is not applied there.
			if (schemaPath == null)
			{
				xmlReader = Reading.CreateXmlReader(xmlBuffer, true, true, true);
			}
			else
			{
				xmlReader = Reading.CreateXmlReader(xmlBuffer, true, true, true, schemaPath);
			}
			bool isFoundSection = false;
			// The search is by qualified name and stops at the first match anywhere after the
			// start, at any depth.
			isFoundSection = xmlReader.ReadToFollowing(elementName);

			string value;
			if (isFoundSection)
			{
				// A found element without the attribute gives null, not an exception; only a
				// missing element throws.
				value = xmlReader.GetAttribute(attributeName);
			}
			else
			{
				throw new XmlException("Cannot get the '" + attributeName + "' attribute.");
			}

			return value;
		}

		public static void ReadToMandatoryElement(XmlReader reader, string elementName)
		{
			Debug.Assert(reader != null);
			Debug.Assert(elementName != null);
			Debug.Assert(elementName != string.Empty);

			// On failure ReadToFollowing leaves the reader at end of file, so the reader cannot be
			// used again after the exception.
			bool isFoundSection = reader.ReadToFollowing(elementName);
			if (!isFoundSection)
			{
				throw new XmlException("Cannot reach the element '" + elementName + "'.");
			}
		}
    }
}
