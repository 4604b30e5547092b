/*
 * Drives the localization steps for one data directory: label lists come from PMHandler with a
 * monitoring attribute filter, DLLs are gathered by FileGrabber with an exclusion predicate, and
 * SlpGenerator combines both. updateAndAddLabels runs these as one chain and passes the list from
 * updateLabels on to the PS3DB step and to SlpGenerator.Update, so labels must be loaded first.
 * generateSisuProject builds a new project instead. It registers languages, assembly sources and
 * text sources before writing the destination file, and it reports failures through a message box
 * and the logger rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Localization.Tools.PS3DB;
using Localization.Tools.PM;
using LocalizationTools;
using Localization.Tools.Filter;



namespace Localization.Dtm.Controller
{
    class Controller
    {

        /// <summary>
        /// Returns whatever SlpGenerator.Update returns. Nothing here catches exceptions, so a
        /// failure in any step reaches the caller.
        /// </summary>
        public bool updateAndAddLabels(string dataDir_p, string sisuProject, ILog logger_p)
        {
            //--------Update Label
            IList<string> slpList = updateLabels(dataDir_p, logger_p);

            //-------Update the Ps3ConfigDataBase.
            updatePs3DB(dataDir_p, logger_p, slpList);

            IList<string> dllFileList = GetDllFiles(dataDir_p, logger_p);

            SlpGenerator slpGenerator = new SlpGenerator(logger_p);
            return slpGenerator.Update(dataDir_p, sisuProject, slpList, dllFileList);

        }

        //----C# process---
        public void updatePs3DB(string dataDir_p, ILog logger_p, IList<string> slpList)
        {
            Localization.Tools.PS3DB.PS3DBReaderWriter slpManagement = new PS3DBReaderWriter(logger_p, dataDir_p);
            slpManagement.Generate4SLP(slpList);
        }

        //----C# process---
        public IList<string> updateLabels(string dataDir_p, ILog logger_p)
        {
            PMHandler pMHandler = new PMHandler(dataDir_p, logger_p);
            // The filter is set before loadModels so that it is in place while the models are
            // read.
            pMHandler.setAttributeFilter(new MonitoringAttributeFilter(logger_p));
            return pMHandler.loadModels();
        }

        //---C# process---
        public IList<string> GetDllFiles(string dataDir_p,ILog logger_p)
        {
            FileGrabber fileGrabber = new FileGrabber(dataDir_p, "*.dll", null);
            // Each path matching the .dll pattern under the directory is passed through
            // FileExclusion.excludeFile before the list is returned.
            fileGrabber.FileExclusion = new Predicate<string>(FileExclusion.excludeFile);
            return fileGrabber.grabFiles();
        }


        //----Generate Sisu Project -------
        public bool generateSisuProject(string dtmDataDir_p, string slpDestFile_p, ILog logger_p)
        {
            try
            {
                SlpGenerator slpGenerator = new SlpGenerator(logger_p);

                slpGenerator.addLang("en");
                slpGenerator.addLang("fr");
                slpGenerator.addLang("de");
                slpGenerator.addLang("es");
                slpGenerator.addLang("it");
                slpGenerator.addLang("zh");

                IList<string> dllFileList = GetDllFiles(dtmDataDir_p, logger_p);

                foreach (string fileName in dllFileList)
                {
                    // Each DLL is registered as either a .NET or a native assembly source,
                    // depending on IsDotNetAssembly.
                    if (slpGenerator.IsDotNetAssembly(fileName))
                    {
                        slpGenerator.addDotNetAssemblySource(dtmDataDir_p, fileName);
                    }
                    else
                    {
                        slpGenerator.addCAssemblySource(dtmDataDir_p, fileName);
                    }
                }

                foreach (string modelTextFile in updateLabels(dtmDataDir_p, logger_p))
                {
                    slpGenerator.addTextSource(dtmDataDir_p, modelTextFile);
                }
                // Reached only after every language and source has been added. If anything above
                // throws, the matching catch returns false instead.
                slpGenerator.generate(slpDestFile_p);
            }
            catch (System.IO.DirectoryNotFoundException dirNotFoundEx)
            {
                MessageBox.Show(dirNotFoundEx.Message, "Error");
                logger_p.Log(dirNotFoundEx.Message);
                return false;
            }
            catch (System.Exception sExc)
            {

                // Any other exception shows this fixed message, while the logger receives the
                // exception's own text.
                MessageBox.Show("It is not possible to start DTMLocalisationTool from network !", "Error");
                logger_p.Log(sExc.Message);
                return false;
            }
            return true;
        }

    }
}
