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
            Assert.Throws<InvalidDataException>(() => Program.Install(dir + ".md", dir));
            Assert.False(Directory.Exists(dir));
            File.Delete(dir + ".md");
        }
    }
}
