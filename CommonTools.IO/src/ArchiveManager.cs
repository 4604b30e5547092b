using Ionic.Zip;

namespace CommonTools.IO
{
    /// <summary>
    /// Packs a folder into a zip archive and extracts an archive into a folder.
    /// </summary>
    public static class ArchiveManager
    {
        /// <summary>
        /// Writes every file under sourceFolder into archiveFile, with paths relative to the folder.
        /// </summary>
        public static void Archive(string sourceFolder, string archiveFile)
        {
            using (ZipFile zipFile = new ZipFile())
            {
                zipFile.AddDirectory(sourceFolder);
                zipFile.Save(archiveFile);
            }
        }

        /// <summary>
        /// Extracts every entry of archiveFile under targetFolder, replacing files already there.
        /// </summary>
        public static void Unarchive(string archiveFile, string targetFolder)
        {
            using (ZipFile zipFile = ZipFile.Read(archiveFile))
            {
                zipFile.ExtractAll(targetFolder, ExtractExistingFileAction.OverwriteSilently);
            }
        }
    }
}
