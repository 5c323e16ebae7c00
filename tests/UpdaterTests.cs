/*
 * Runs the updater with one argument to check its usage text. It then runs it with an application
 * name that is not running, the shell and a command, and polls for up to five seconds until the
 * shell has written "ok" to a temporary file.
 */
using System.IO;
using Xunit;

namespace Tests
{
    public class UpdaterTests
    {
        [Fact]
        public void PrintsUsageOrStartsTheInstaller()
        {
            Assert.Contains("updater AppExecutable UpdateInstaller", ProgramRunner.Run("Updater", "only-one").output);

            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            ProgramRunner.Run("Updater", "no-such-app-running", "/bin/sh", "-c \"echo ok > " + file + "\"");
            for (var i = 0; i < 50 && !(File.Exists(file) && new FileInfo(file).Length > 0); i++)
                System.Threading.Thread.Sleep(100);
            Assert.Equal("ok", File.ReadAllText(file).Trim());
            File.Delete(file);
        }
    }
}
