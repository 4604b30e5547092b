/*
 * Extracts localizable attribute strings from the parameter model XML files under dtmRootDir\data
 * and appends them, as CSVElement rows, to a list the caller owns. ExtractLabelInfo copies
 * driveName into CfgFile and reloads the cfg maps. Only when that load succeeds does it run each
 * non-excluded model file through PMLoader, which is given this object as its IModelHandler.
 * handleModel rewrites the file path relative to dtmRootDir to find the file's providers and
 * module id. It then runs one AttributesExtractor per provider, using this object as both
 * attribute and parameter filter, and records files that have no provider in StatTrad.
 */
namespace Localization.Tools.PM
{
    using Localization.Tools;
    using Localization.Tools.CSV;
    using Localization.Tools.Filter;
    using LocalizationTools;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Model;
    using ParametersManager.Valorizations.Parameters;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;

    public class PMExtractor : IModelHandler, IParameterFilter, IAttributeFilter
    {
        private string dtmRootDir;
        public string driveName = "";
        /// <summary>
        /// The list reference passed to the constructor, so rows added here appear directly in the
        /// caller's list.
        /// </summary>
        private List<CSVElement> Labels = null;
        /// <summary>
        /// Left null by the constructor and passed to FileGrabber as it stands.
        /// </summary>
        private LocalizationTools.ILog logger;

        public PMExtractor(string dtmRootDir_p, List<CSVElement> labels)
        {
            this.logger = null;
            this.Labels = labels;
            this.dtmRootDir = dtmRootDir_p;
        }

        /// <summary>
        /// Attribute filter: throws when customData_p is null and rejects attributes that have no
        /// parent. Otherwise an attribute is accepted only when its IsLocalizable property is true
        /// and its Category property is not "Drive".
        /// </summary>
        public bool accepts(IExtendedAttribute att_p, object customData_p)
        {
            if (customData_p == null)
            {
                throw new ArgumentNullException("customData_p");
            }
            if (att_p.Parent == null)
            {
                return false;
            }
            IAttribute attribute = att_p.GetProperty("IsLocalizable");
            // When Category is absent the comparison is against null, which "Drive".Equals treats
            // as unequal, so the attribute is still accepted.
            return ((attribute != null) && attribute.AsBoolean()) && !"Drive".Equals((attribute = att_p.GetProperty("Category")) != null ? attribute.AsString() : null);
        }

        /// <summary>
        /// Parameter filter: accepts every parameter and only checks that customData_p is not null.
        /// </summary>
        public bool accepts(IParameter param_p, object customData_p)
        {
            if (customData_p == null)
            {
                throw new ArgumentNullException("customData_p");
            }
            return true;
        }

        /// <summary>
        /// Returns the path segment right after the segment exactly equal to "data"
        /// (case-sensitive); for example "C:\dtm\data\ModA\m.xml" gives "ModA". The path must
        /// contain such a segment followed by at least one more.
        /// </summary>
        private string extractModuleName(string folderName)
        {
            List<string> list = new List<string>(folderName.Split(new string[] { @"\" }, StringSplitOptions.None));
            int index = list.IndexOf("data");
            return list[index + 1];
        }

        private void extractDicoDriveStrings()
        {
            PMLoader loader = new PMLoader(this, ConsoleLog.INSTANCE);
            // Looks for *.xml files under the data folder and drops those that
            // FileExclusion.excludeFile rejects.
            LocalizationTools.FileGrabber grabber = new LocalizationTools.FileGrabber(Path.Combine(this.dtmRootDir, "data"), "*.xml", this.logger);
            grabber.FileExclusion = new Predicate<string>(FileExclusion.excludeFile);
            // One exception stops the remaining files and is shown once in a message box.
            try
            {
                foreach (string modelFile in grabber.grabFiles())
                {
                    loader.loadModel(modelFile);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString(), "error");
            }
        }

        public void ExtractLabelInfo()
        {
            // driveName must be copied before loadCfgFiles, because it selects which .cfg file is
            // read. CfgFile.initCfgFileList must already have run.
            CfgFile.driveName = this.driveName;
            if (CfgFile.loadCfgFiles())
            {
                this.extractDicoDriveStrings();
            }
        }

        private string retrieveAttModuleId(string original4SLPFile)
        {
            // Uses the same normalization as GetListOfProvider but looks the key up exactly, and
            // returns an empty string when the file has no module id.
            original4SLPFile = original4SLPFile.Replace(@".\", @"\").Replace(".4slp", "").ToLower();
            if (CfgFile.pmModuleIdMap.ContainsKey(original4SLPFile))
            {
                return CfgFile.pmModuleIdMap[original4SLPFile];
            }
            return "";
        }

        public void handleModel(IModel model_p, string fileName_p)
        {
            string moduleName = this.extractModuleName(fileName_p);
            // Replacing dtmRootDir with "." gives the ".\data\..." form used in the cfg files; for
            // example, with root "C:\dtm", "C:\dtm\data\ModA\m.xml" becomes ".\data\ModA\m.xml",
            // which normalizes to "\data\moda\m.xml".
            List<string> listOfProvider = CfgFile.pmProviderMap.GetListOfProvider(fileName_p.Replace(this.dtmRootDir, "."));
            if (listOfProvider.Count == 0)
            {
                // The file is recorded under its relative path, and no strings are extracted from
                // it.
                StatTrad.AddFileNoProviderID(fileName_p.Replace(this.dtmRootDir, "."));
            }
            else
            {
                string moduleId = this.retrieveAttModuleId(fileName_p.Replace(this.dtmRootDir, "."));
                foreach (string provider in listOfProvider)
                {
                    // Order of the data given to the extractor: module name, provider, module id.
                    string[] paramData = new string[] { moduleName, provider, moduleId };
                    LocalizationTools.AttributesExtractor extractor = new LocalizationTools.AttributesExtractor(ConsoleLog.INSTANCE, paramData);
                    extractor.setAttributeFilter(this);
                    extractor.setParamFilter(this);
                    extractor.extractAttributesFromModel(model_p);
                    // One row per extracted string and provider, so a file with two providers
                    // yields each string twice. FileName keeps the absolute path.
                    foreach (StringData data in extractor.stringDatas)
                    {
                        CSVElement item = new CSVElement();
                        item.FileName = fileName_p;
                        item.Module = moduleName;
                        item.Provider = provider;
                        item.Path = data.Id;
                        item.Default = data.OrgValue;
                        item.Comment = data.Comment;
                        this.Labels.Add(item);
                    }
                }
            }
        }
    }
}
