/*
 * Collects files under a root directory that match a search pattern. The search covers all
 * subdirectories and drops any file an exclusion predicate rejects. The constructor checks the
 * root first; FileExclusion, if wanted, must be set before grabFiles. FileExclusion.excludeFile is
 * a static predicate of the right shape for that property, and it records each file it rejects
 * through StatTrad.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Localization.Tools;

namespace LocalizationTools
{
	public class FileGrabber
	{
        protected string rootDir;
        private string filePattern;
        private Predicate<string> fileExclusion = null;
        protected ILog logger;

        /// <summary>
        /// Throws DirectoryNotFoundException before storing anything if the root is missing. The
        /// pattern goes to Directory.GetFiles as given.
        /// </summary>
        public FileGrabber(string rootDir_p, string filePattern_p, ILog logger_p)
        {
            this.logger = logger_p;
            if (!Directory.Exists(rootDir_p))
            {
                throw new DirectoryNotFoundException("Directory : " + rootDir_p + " is not valid.");
            }
            this.rootDir = rootDir_p;
            this.filePattern = filePattern_p;
        }

        /// <summary>
        /// Write-only. While unset, every matching file is kept; a subclass can override
        /// excludeFile instead.
        /// </summary>
        public Predicate<string> FileExclusion { set { fileExclusion = value; } }

        /// <summary>
        /// Builds a new list on each call, so repeated calls rescan the disk.
        /// </summary>
        public IList<string> grabFiles()        {
            IList<string> ret = new List<string>();
            grabFiles(rootDir, ret);
            return ret;
        }

        private void grabFiles(string dir_p, IList<string> list_p)        {
            // SearchOption.AllDirectories already returns matches from the whole tree in one call,
            // so each file passes through excludeFile once.
            string[] found = Directory.GetFiles(dir_p, filePattern, SearchOption.AllDirectories);
            foreach (string file in found)
            {
                if (!excludeFile(file))
                {
                    list_p.Add(file);
                    if (Directory.Exists(file))
                    {
                        grabFiles(file, list_p);
                    }

                }


            }

            List<string> fileAdded = new List<string>();
            fileAdded.AddRange(found);
            fileAdded.RemoveAll(excludeFile);
        }

        protected virtual bool excludeFile(string filePath_p)
        {

            if (fileExclusion == null)
            {
                return false;
            }
            return fileExclusion(filePath_p);


        }

	}

   public class FileExclusion
    {
        private static List<string> listLangDirectory = new List<string>();
        /// <summary>
        /// Set once InitListDirectory has run; excludeFile fills the list lazily on first use.
        /// </summary>
        private static bool listInitialised=false;

        /// <summary>
        /// Appends without clearing, so each direct call adds the entries again.
        /// </summary>
        public static void InitListDirectory()
        {
          listLangDirectory.Add("\\lang\\");
          listLangDirectory.Add("\\fr\\");
          listLangDirectory.Add("\\en\\");
          listLangDirectory.Add("\\es\\");
          listLangDirectory.Add("\\de\\");
          listLangDirectory.Add("\\it\\");
          listLangDirectory.Add("\\zh-chs\\");
          listLangDirectory.Add("\\zh\\");

          listInitialised =true;
        }

        public static bool excludeFile(string filePath_p)
        {
          
            if (!listInitialised)
                InitListDirectory();

            // Tested before lowercasing, so this match is case-sensitive, and such files are not
            // recorded in StatTrad.
            if (filePath_p.Contains("ATV71_"))
                return true;

            // From here on matching ignores case, and StatTrad records the lowercased path. For
            // example, C:\App\FR\a.txt contains \fr\ and is excluded.
            filePath_p = filePath_p.ToLower();

            foreach(string directory in listLangDirectory){
                if(filePath_p.Contains(directory))
                {
                    StatTrad.AddFileExclu(filePath_p);
                    return true;
                }
            }

            // Plain substring tests on the whole path, so a folder named "charts" also excludes
            // every file beneath it.
            if ( (filePath_p.Contains("syncfusion")) || (filePath_p.Contains("gp_nano3")) || (filePath_p.Contains("chart")) || (filePath_p.Contains("democommon"))
                || filePath_p.EndsWith(".xsd")
                ){
                StatTrad.AddFileExclu(filePath_p);
                return true;
            }            
         return false;

        }



    }
	
}
