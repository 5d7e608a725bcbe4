using System.IO;
using Xunit;

namespace Tests
{
    public class ProcessRelayTests
    {
        [Fact]
        public void RelaysArgumentsAndHandsBackTheExitCode()
        {
            string output = System.IO.Path.GetTempFileName();
            // The argument with a space must arrive as one argument, $1, and the exit code is the
            // relayed program's own.
            Assert.Equal(3, Exe.Run("ProcessRelay.exe", "sh", "-c", "echo \\\"$1\\\" > \\\"$0\\\"; exit 3", output, "a b"));
            Assert.Equal("a b", File.ReadAllText(output).Trim());
        }

        [Fact]
        public void ErrorPathsGiveTheirCodes()
        {
            Assert.Equal(-10001 & 0xff, Exe.Run("ProcessRelay.exe"));
            Assert.Equal(-10000 & 0xff, Exe.Run("ProcessRelay.exe", "/nonexistent/program"));
        }
    }
}
