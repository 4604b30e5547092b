/*
 * Gathers static helpers shared across the assembly: creating a type from an assembly file by
 * reflection, building XmlReader instances over in-memory XML strings with optional schema
 * validation, reading to required elements or attributes, and flattening exception chains into
 * text. The CreateXmlReader overloads differ in what turns validation on: nothing, a FilesManager
 * whose data folder is not zipped, an explicit flag, or a FilesManager together with a handler
 * from the caller. GetAttributeValueOfFollowing builds on the FilesManager overload, and every
 * reader reads from a StringReader over the given buffer.
 */
namespace TechnologicalKernel.Shared
{
    using System;
    using global::CommonTools.IO;
    using System.Diagnostics;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;
    using System.Reflection;
    using System.Text;
    using System.Collections.Generic;

    /// <summary>
    /// Contains static methods used by the whole classes of the assembly.
    /// </summary>
    public static class CommonTools
    {
        public static object InstanciateByReflection(string assemblyPath, Type typeToLoad)
        {
            // These asserts run only in debug builds; in release a null path makes File.Exists
            // return false and so leads to the FileNotFoundException below.
            Debug.Assert(typeToLoad != null);
            Debug.Assert(assemblyPath != null);

            Assembly assembly = null;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();

            if (!File.Exists(assemblyPath))
            {
                throw new FileNotFoundException("Unable to find the assembly to load.");
            }
            else
            {
                // An assembly already loaded from the same path is reused. Location is compared
                // with ordinal, case-sensitive equality against the given string, so a relative
                // path or different casing never matches, and the file is then loaded again with
                // LoadFrom. Location can throw for dynamic assemblies, which the empty catch steps
                // over.
                foreach (Assembly ass in assemblies)
                {
                    try
                    {
                        if (ass.Location.Equals(assemblyPath))
                        {
                            assembly = ass;
                            break;
                        }
                    }
                    catch
                    {
                    }
                }

                if (assembly == null)
                {
                    assembly = Assembly.LoadFrom(assemblyPath);
                }
            }

            Type[] types = null;
            // GetTypes throws ReflectionTypeLoadException if any type in the assembly cannot be
            // loaded, and that exception is not caught here.
            types = assembly.GetTypes();

            object objectToInstanciate = null;
            foreach (Type typeInAssembly in types)
            {
                // The match is by interface full name, so typeToLoad must be an interface; a class
                // type matches nothing and null is returned. The first non-abstract implementer in
                // GetTypes order is created through CreateInstance, which needs a public
                // parameterless constructor, and null is returned when no type matches.
                if (typeInAssembly.GetInterface(typeToLoad.FullName) != null && !typeInAssembly.IsAbstract)
                {
                    objectToInstanciate = assembly.CreateInstance(typeInAssembly.FullName);
                    break;
                }
            }

            return objectToInstanciate;
        }

        public static XmlReader CreateXmlReader(string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstruction, params string[] absolutSchemaPath)
        {
            Debug.Assert(xmlBuffer != null);
            Debug.Assert(xmlBuffer != string.Empty);

            // Only the three skip flags are applied here; this overload sets up no schema
            // validation.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            settings.IgnoreProcessingInstructions = ignoreProcessingInstruction;

            StringReader sr = new StringReader(xmlBuffer);
            return XmlReader.Create(sr, settings);
        }

        /// <summary>
        /// A reader over an XML string that skips comments, white space and processing
        /// instructions, without schema.
        /// </summary>
        public static XmlReader CreateXmlReader(FilesManager filesManager, string xmlBuffer)
        {
            return CreateXmlReader(filesManager, xmlBuffer, true, true, true);
        }

        public static XmlReader CreateXmlReader(FilesManager filesManager, string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstruction, params string[] absolutSchemaPath)
        {
            Debug.Assert(xmlBuffer != null);
            Debug.Assert(xmlBuffer != string.Empty);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            settings.IgnoreProcessingInstructions = ignoreProcessingInstruction;

            // Schema validation is switched on only when schema paths, a files manager and an
            // unzipped data folder are all present; otherwise the reader parses without
            // validation.
            if (absolutSchemaPath != null && filesManager != null && !filesManager.DataFolderZipped)
            {
                foreach (string schemaPath in absolutSchemaPath)
                {
                    // A null target namespace makes XmlSchemaSet take the namespace from each
                    // schema file. The file is loaded at this point, so a missing schema throws
                    // while the reader is being built, not while it reads.
                    settings.Schemas.Add(null, schemaPath);
                }

                // With a handler attached, validation errors and warnings go to
                // OnSchemaValidationFailled instead of being thrown, and reading goes on.
                settings.ValidationEventHandler += new ValidationEventHandler(OnSchemaValidationFailled);
                settings.ValidationType = ValidationType.Schema;
            }

            StringReader sr = new StringReader(xmlBuffer);
            return XmlReader.Create(sr, settings);
        }

        public static XmlReader CreateXmlReader(bool fdtSchema, string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstruction, params string[] absolutSchemaPath)
        {
            Debug.Assert(xmlBuffer != null);
            Debug.Assert(xmlBuffer != string.Empty);

            XmlReaderSettings settings = new XmlReaderSettings()
                                                    {
                                                        IgnoreComments = ignoreComments,
                                                        IgnoreWhitespace = ignoreWhiteSpace,
                                                        IgnoreProcessingInstructions = ignoreProcessingInstruction
                                                    };

            // Here validation depends only on the caller's flag, not on a FilesManager or a zipped
            // data folder.
            if (absolutSchemaPath != null && fdtSchema)
            {
                foreach (string schemaPath in absolutSchemaPath)
                {
                    settings.Schemas.Add(null, schemaPath);
                }

                settings.ValidationEventHandler += new ValidationEventHandler(OnSchemaValidationFailled);
                settings.ValidationType = ValidationType.Schema;
            }

            StringReader sr = new StringReader(xmlBuffer);
            return XmlReader.Create(sr, settings);
        }

        /// <summary>
        /// Receives validation events from the readers built above; its body is empty, so those
        /// events do not stop reading.
        /// </summary>
        private static void OnSchemaValidationFailled(object sender, ValidationEventArgs e)
        {
        }

        public static XmlReader CreateXmlReader(FilesManager filesManager, string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace, ValidationEventHandler validationHandler, params string[] absolutSchemaPath)
        {
            Debug.Assert(xmlBuffer != null);
            Debug.Assert(xmlBuffer != string.Empty);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            // Unlike the other overloads, this one always skips processing instructions.
            settings.IgnoreProcessingInstructions = true;

            if (absolutSchemaPath != null && filesManager != null && !filesManager.DataFolderZipped)
            {
                foreach (string schemaPath in absolutSchemaPath)
                {
                    settings.Schemas.Add(null, schemaPath);
                }

                // If validationHandler is null, no handler is attached, and XmlReader throws
                // XmlSchemaValidationException on validation errors instead.
                settings.ValidationEventHandler += validationHandler;
                settings.ValidationType = ValidationType.Schema;
            }

            StringReader sr = new StringReader(xmlBuffer);
            return XmlReader.Create(sr, settings);
        }

        public static string GetAttributeValueOfFollowing(FilesManager filesManager, string xmlBuffer, string schemaPath, string elementName, string attributeName)
        {
            if (string.IsNullOrEmpty(xmlBuffer) || string.IsNullOrEmpty(elementName) || string.IsNullOrEmpty(attributeName))
            {
                throw new XmlException("TK.CommonTools.GetAttributeValueOfFollowing : string argument empty or null");
            }

            // schemaPath is passed as the only schema, and validation follows the rules of the
            // FilesManager overload.
            XmlReader reader = CreateXmlReader(filesManager, xmlBuffer, true, true, true, schemaPath);

            bool orderValid = false;
            orderValid = reader.ReadToFollowing(elementName);

            string value;
            if (orderValid)
            {
                // Only the first matching element is read; if it lacks the attribute, the result
                // is null rather than an exception.
                value = reader.GetAttribute(attributeName);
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

            // On success the reader is left on the element's start tag, ready for attribute reads;
            // on failure it has read to the end of the input.
            bool orderValid = reader.ReadToFollowing(elementName);
            if (!orderValid)
            {
                throw new XmlException("Cannot reach the element '" + elementName + "'.");
            }
        }

        #region Error reporing

        public static string GetExceptionMessage(Exception exception)
        {
            string message = string.Empty;

            if (exception != null)
            {
                if (exception.InnerException != null)
                {
                    message += GetExceptionMessage(exception.InnerException);
                }

                message += Environment.NewLine + exception.Message + Environment.NewLine + exception.StackTrace;
            }

            return message;
        }
        #endregion
    }
}
