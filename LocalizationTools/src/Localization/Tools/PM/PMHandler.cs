/*
 * Turns each parameter model XML file under rootDir\data into a ".4slp" string export next to it.
 * The constructor starts a parameters manager from fixed config and context paths that are
 * resolved against the working directory. loadModels keeps the candidate files that contain a
 * Model element and loads each Model node into the manager. It extracts localizable strings with
 * AttributesExtractor, using the filters given to the setters, and adds enum and mixed type values
 * read straight from the XML. It writes the combined list with StringExporter, then unloads that
 * file's models so the next file starts with an empty manager. The filters must be set before
 * loadModels, because they are handed to each new extractor.
 */
namespace Localization.Tools.PM
{
    using Localization.Tools.CSV;
    using Localization.Tools.Filter;
    using LocalizationTools;
    using LocalizationTools.PM.Architecture;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Model;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public class PMHandler
    {
        /// <summary>
        /// Relative to the process's current directory, not to rootDir; initPM repeats these same
        /// literal paths.
        /// </summary>
        private const string _CONFIG_FILE = @".\data\FmkTools\ModelViewer\CD.PM.Config";
        private const string _CONTEXT_FILE = @".\data\FmkTools\ModelViewer\CD.PM.Context.xml";
        private LocalizationTools.ILog logger;
        private string rootDir;
        private IAttributeFilter attFilter;
        private IGroupFilter groupFilter;
        private IParameterFilter paramFilter;
        private IParametersManagerPort parametersManagerPort;
        private PmBrickTestInitializer pmBrickTestInitializer;

        public PMHandler(string rootDir_p, LocalizationTools.ILog logger_p)
        {
            this.rootDir = rootDir_p;
            this.logger = logger_p;
            this.initPM();
        }

        /// <summary>
        /// Returns the manager created in the constructor, which loadModels loads and unloads
        /// models into.
        /// </summary>
        public IParametersManagerPort GetParametersManagerPort()
        {
            return this.parametersManagerPort;
        }

        public void setAttributeFilter(IAttributeFilter attFilter_p)
        {
            this.attFilter = attFilter_p;
        }

        public void setGroupFilter(IGroupFilter groupFilter_p)
        {
            this.groupFilter = groupFilter_p;
        }

        public void setParameterFilter(IParameterFilter paramFilter_p)
        {
            this.paramFilter = paramFilter_p;
        }

        private void initPM()
        {
            // The port comes from the initializer, and every later load or unload goes through it.
            this.pmBrickTestInitializer = new PmBrickTestInitializer(@".\data\FmkTools\ModelViewer\CD.PM.Config", @".\data\FmkTools\ModelViewer\CD.PM.Context.xml", this.logger);
            this.parametersManagerPort = this.pmBrickTestInitializer.parametersManagerPort;
        }

        public List<string> loadModels()
        {
            List<string> list = new List<string>();
            List<string> collection = new List<string>();
            this.logger.Log("Grabbing model files");
            LocalizationTools.FileGrabber grabber = new LocalizationTools.FileGrabber(Path.Combine(this.rootDir, "data"), "*.xml", this.logger);
            grabber.FileExclusion = new Predicate<string>(FileExclusion.excludeFile);
            collection.AddRange(grabber.grabFiles());
            // fileDocument parses each file once here, and the file is parsed again for loading
            // below.
            collection = collection.FindAll(new Predicate<string>(this.fileDocument));
            this.logger.Log("Found " + collection.Count + " model files");
            foreach (string modelFile in collection)
            {
                this.logger.Log("Handling file " + modelFile);
                try
                {
                    XmlDocument document = new XmlDocument();
                    // A null resolver keeps the parser from fetching external DTDs or entities.
                    document.XmlResolver = null;
                    document.Load(modelFile);
                    XmlNodeList modelNodes = document.SelectNodes("//Model");
                    foreach (XmlNode node in modelNodes)
                    {
                        // Each Model element is loaded separately from its own outer XML, so a
                        // file can contribute several models.
                        this.parametersManagerPort.LoadModelFromResource(node.OuterXml, null);
                    }
                }
                catch (Exception exception)
                {
                    // Parse or load errors are only written to the console; the check below then
                    // decides whether to go on.
                    Console.WriteLine("Error during models parsing : " + exception.Message);
                }
                // Earlier files' models are unloaded at the end of each pass, so this list holds
                // what this file loaded.
                IList<IModel> models = this.parametersManagerPort.GetModels();
                if (models.Count == 0)
                {
                    // The whole run is aborted with an exception when the file loaded no model,
                    // for example after a parse failure above.
                    throw new Exception("File " + modelFile + " contains " + models.Count + " model(s).");
                }
                LocalizationTools.AttributesExtractor extractor = new LocalizationTools.AttributesExtractor(this.logger, modelFile);
                extractor.setParamFilter(this.paramFilter);
                extractor.setGroupFilter(this.groupFilter);
                extractor.setAttributeFilter(this.attFilter);
                foreach (IModel model in models)
                {
                    extractor.extractAttributesFromModel(model);
                }
                List<StringData> fileStringDatas = new List<StringData>();
                fileStringDatas.AddRange(extractor.stringDatas);
                // Enum and mixed type values are read directly from the XML and added after the
                // extractor's strings.
                fileStringDatas.AddRange(this.extractEnumAndMixedFromFile(modelFile));
                // The logged count covers only the extractor's strings, not the enum values.
                this.logger.Log("File has " + extractor.stringDatas.Count + " localizable data");
                // No export file is written when a file yields no strings, and its path is not
                // returned.
                if (fileStringDatas.Count > 0)
                {
                    // "m.xml" becomes "m.xml.4slp"; FileMode.Create overwrites an existing export.
                    string item = modelFile + ".4slp";
                    Stream streamName = new FileStream(item, FileMode.Create);
                    StringExporter exporter = new StringExporter(streamName);
                    exporter.exportData(fileStringDatas);
                    streamName.Flush();
                    streamName.Close();
                    list.Add(item);
                    this.logger.Log("Saved under " + item);
                }
                // Unloading every model keeps the manager empty for the next file's model count
                // check.
                foreach (IModel loadedModel in models)
                {
                    this.parametersManagerPort.UnloadModel(loadedModel.Id);
                }
            }
            return list;
        }

        /// <summary>
        /// For each EnumDataType or MixedDataType under the root Model, except those with category
        /// "Drive", produces one string per Enum child, whose default text is the enum id itself.
        /// The file needs a Model id attribute, and each type and Enum node needs an id attribute.
        /// </summary>
        private IEnumerable<StringData> extractEnumAndMixedFromFile(string fileName)
        {
            IList<StringData> list = new List<StringData>();
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(fileName);
            string modelId = document.SelectSingleNode("//Model/@id").Value;
            StringData item = null;
            XmlNodeList dataTypeNodes = document.SelectNodes("/Model/DataTypes/*[(name()='EnumDataType' or name()='MixedDataType') and not (@category='Drive')]");
            foreach (XmlNode node in dataTypeNodes)
            {
                string typeId = node.Attributes["id"].Value;
                foreach (XmlNode enumNode in node.SelectNodes("Enum"))
                {
                    string enumValueId = enumNode.Attributes["id"].Value;
                    string orgValue = enumValueId;
                    // For model "M1", type "T1" and enum value "E1" the id is
                    // "MDL#M1|TYP#T1|ATB#E1_Label" and the comment is "Type T1 enum value E1".
                    string id = string.Format("MDL#{0}|TYP#{1}|ATB#{2}", modelId, typeId, enumValueId + "_Label");
                    string comment = string.Format("Type {0} enum value {1}", typeId, enumValueId);
                    item = new StringData {
                        Id = id,
                        OrgValue = orgValue,
                        Comment = comment
                    };
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns true when the file parses as XML and has at least one Model element anywhere;
        /// any load error gives false. Each result is logged.
        /// </summary>
        public bool fileDocument(string filePath)
        {
            bool flag = false;
            try
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(filePath);
                flag = document.GetElementsByTagName("Model").Count > 0;
            }
            catch (Exception)
            {
                flag = false;
            }
            this.logger.Log("Model " + flag.ToString() + " for " + filePath);
            return flag;
        }
    }
}
