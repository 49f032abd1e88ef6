/*
 * Exercises Program's install and uninstall steps against throwaway folders under the temp path.
 */
using System.IO;
using Xunit;

namespace PulsemanSetup.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void InstallRefusesAnotherRom()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            File.WriteAllText(dir + ".md", "abc");
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Program.Sha1(dir + ".md"));
            // The file holds "abc", whose hash is pinned above, and Install must reject it with
            // InvalidDataException without creating the folder.
            Assert.Throws<InvalidDataException>(() => Program.Install(dir + ".md", dir));
            Assert.False(Directory.Exists(dir));
            File.Delete(dir + ".md");
        }

        [Fact]
        public void UninstallKeepsOtherFiles()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            foreach (var file in new[] { "Pulseman.md", "Desinstalar.exe", "otro" })
            {
                File.WriteAllText(Path.Combine(dir, file), "");
            }
            // Only the two installed names are removed, and the unknown file keeps the folder
            // alive.
            Program.Uninstall(dir);
            Assert.Equal(new[] { Path.Combine(dir, "otro") }, Directory.GetFileSystemEntries(dir));
            File.Delete(Path.Combine(dir, "otro"));
            // Once the folder is empty, a second Uninstall removes it.
            Program.Uninstall(dir);
            Assert.False(Directory.Exists(dir));
        }
    }
}
