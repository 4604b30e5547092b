/*
 * Command-line entry point that dispatches on the first of exactly three arguments: -a calls
 * ArchiveManager.Archive and -u calls ArchiveManager.Unarchive, after checking that args[1] exists
 * as a directory or a file respectively. Any other flag or argument count prints usage. The exit
 * code is 0 on success and -1 otherwise.
 */
namespace ArchiveTool
{
	using CommonTools.IO;
	using System;
	using System.IO;
	
	class Program
	{
		static int Main(string[] args)
		{
			string operation = null;
			int returnVal = 0;
   
			// Setting "?" sends any wrong argument count to the usage branch, so args[0] is never
			// read when args is empty.
			if (args.Length != 3) {
                operation="?";
                } else {
                    operation = args[0];
                }

			if (operation == "-a") {
				if (Directory.Exists(args[1])) {
					try {
						ArchiveManager.Archive(args[1],args[2]);
						returnVal = 0;
					}
				catch(Exception) {
					returnVal = -1;
					}
				}
				else {
					Console.WriteLine("Directory "+args[1]+" does not exists (or is not a directory)");
					returnVal = -1;
				}
			}			
			else
		   if (operation == "-u") {
				if (File.Exists(args[1])) {
					try{
						ArchiveManager.Unarchive(args[1], args[2]);
						returnVal = 0;
						}
					
					catch(SystemException) {
					returnVal = -1;
					}
				}
				else {
					Console.WriteLine("File "+args[1]+" does not exists (or is not a file)");
					returnVal = -1;
				}
			}
			else {
			Console.WriteLine(	
"ArchiveTool"+"\n"+
"  Usage: ArchiveTool operation"+"\n"+
"Operation Options: (only one permitted)"+"\n"+
"  -u archivefile targetdir : Extract files from Archive"+"\n"+
"  -a archivefile sourcedir : Create Archive file"+"\n"
		);
			returnVal = -1;
		}
		return returnVal;
    }
    }
}
