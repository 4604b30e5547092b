using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace CommonToolsIO.Tests
{
    /// <summary>
    /// Runs the ArchiveTool program's non-public static Main by reflection and checks its exit
    /// codes and its round trip. All files go under a fresh temporary folder, which Dispose
    /// deletes. One test archives a tree with "-a", unpacks it with "-u", and compares relative
    /// paths and bytes. The other expects -1 for a missing argument or missing input.
    /// </summary>
    public class ArchiveToolTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps runs from sharing a folder.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "ArchiveToolTests" + Guid.NewGuid().ToString("N"));

        private static int RunArchiveTool(params string[] args)
        {
            MethodInfo main = Assembly.Load("ArchiveTool").GetType("ArchiveTool.Program")
                .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // Main takes the argument array as its only parameter, and its result is read as an
            // int exit code.
            return (int)main.Invoke(null, new object[] { args });
        }

        [Fact]
        public void ArchiveThenUnarchiveGivesBackTheSameFiles()
        {
            string source = Path.Combine(root, "source");
            Directory.CreateDirectory(Path.Combine(source, "data", "sub"));
            File.WriteAllText(Path.Combine(source, "a.xml"), "<a/>");
            // Binary content, including 0 and 255, checks that bytes come back unchanged.
            File.WriteAllBytes(Path.Combine(source, "data", "sub", "b.bin"), new byte[] { 0, 1, 2, 255 });
            string archive = Path.Combine(root, "archive.zip");
            string target = Path.Combine(root, "target");

            Assert.Equal(0, RunArchiveTool("-a", source, archive));
            Assert.Equal(0, RunArchiveTool("-u", archive, target));

            // Paths are made relative to each root and sorted, so the listing order does not
            // matter.
            string[] expected = Directory.GetFiles(source, "*", SearchOption.AllDirectories).Select(f => f.Substring(source.Length)).OrderBy(f => f).ToArray();
            string[] actual = Directory.GetFiles(target, "*", SearchOption.AllDirectories).Select(f => f.Substring(target.Length)).OrderBy(f => f).ToArray();
            Assert.Equal(expected, actual);
            foreach (string file in expected)
                Assert.Equal(File.ReadAllBytes(source + file), File.ReadAllBytes(target + file));
        }

        [Fact]
        public void WrongArgumentsAndMissingInputsReturnMinusOne()
        {
            Assert.Equal(-1, RunArchiveTool("-a", root));
            Assert.Equal(-1, RunArchiveTool("-a", Path.Combine(root, "missing"), Path.Combine(root, "x.zip")));
            Assert.Equal(-1, RunArchiveTool("-u", Path.Combine(root, "missing.zip"), root));
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }
    }
}
