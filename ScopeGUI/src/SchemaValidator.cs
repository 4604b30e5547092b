/*
 * Checks an XML document against a schema file, using either a document the caller supplies or one
 * loaded from a path. Validate attaches the schema on its first call, runs validation and returns
 * true when any error-severity event arrived. ValidationHandler collects those errors and appends
 * every event, warnings included, to a log file.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Schema;

namespace ScopeGUI
{
    public class SchemaValidator
    {
        private readonly XmlDocument xmlDocument;
        private readonly string xmlSchemaFile;
        private bool isInValid;
        private bool schemaAdded;
        private Collection<ValidationEventArgs> validationErrors;

        public SchemaValidator(XmlDocument xmlDocument, string xmlSchemaFile)
        {
            this.xmlDocument = xmlDocument;
            this.xmlSchemaFile = xmlSchemaFile;
        }

        public SchemaValidator(string xmlFile, string xmlSchemaFile)
        {
            xmlDocument = new XmlDocument();
            // A null resolver keeps the load from fetching external resources the file refers to.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(xmlFile);
            this.xmlSchemaFile = xmlSchemaFile;
        }

        public bool Validate()
        {
            var schemaSet = new XmlSchemaSet();
            schemaSet.Add(null, xmlSchemaFile);
            ValidationEventHandler handler = ValidationHandler;

            // isInValid is reset so each call reports only its own result.
            isInValid = false;
            if (validationErrors != null)
            {
                validationErrors.Clear();
            }
            // The schema set is added only on the first call.
            if (!schemaAdded)
            {
                xmlDocument.Schemas.Add(schemaSet);
                schemaAdded = true;
            }
            xmlDocument.Validate(handler);
            Thread.Sleep(100);
            // True means invalid: the result is the flag set by the handler, not a success value.
            return isInValid;
        }

        private void ValidationHandler(object sender, ValidationEventArgs validationArgs)
        {
            if (validationErrors == null)
            {
                validationErrors = new Collection<ValidationEventArgs>();
            }
            if (validationArgs.Severity == XmlSeverityType.Error)
            {
                validationErrors.Add(validationArgs);
                isInValid = true;
            }
            // The relative file name resolves against the current working directory, and the file
            // is opened and closed again for each event.
            using (var writer = File.AppendText("SchemaValidation.log"))
            {
                writer.WriteLine(DateTime.Now.ToString());
                writer.WriteLine("SOURCE : " + validationArgs.Exception.SourceUri);
                writer.WriteLine(validationArgs.Severity + ": " + validationArgs.Message);
                writer.WriteLine("--------------------------------------------");
            }
        }
    }
}
