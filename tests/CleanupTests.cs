/*
 * Runs the uninstall cleanup action against folders created under the temp folder and checks what
 * it deletes and what it logs. The Session writes its log to standard output, so runCleanup
 * captures Console.Out and returns that text. The tests set process-wide environment variables,
 * which is why parallel test runs are turned off for the whole assembly.
 */
using System;
using System.IO;
using Cleanup;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InternetBankTests
{
    public class CleanupTests
    {
        static string runCleanup(out ActionResult result)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                result = CustomActions.MainCleanup(new Session());
            }
            finally
            {
                // Restored in finally so that a throwing action does not leave later test output
                // redirected into the StringWriter.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        static string newFile(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "x");
            return path;
        }

        [Fact]
        public void MainCleanupDeletesProgramFolderAndClearsSksj()
        {
            string root = ToolsTests.NewFolder();
            string home = Path.Combine(root, "home"), sksj = Path.Combine(home, ".sksj");
            // Points the program files variable at the test root so the action removes the test's
            // own program folder under pf.
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", Path.Combine(root, "pf"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, "AppData", "Roaming"));
            Directory.CreateDirectory(Path.Combine(home, "AppData", "Roaming"));
            // A read-only file inside a folder whose name starts with a dot checks that deletion
            // gets past both.
            File.SetAttributes(newFile(Path.Combine(root, "pf", "LORLETIA", "bin", ".hidden", "a.dll")), FileAttributes.ReadOnly);
            newFile(Path.Combine(sksj, "top.txt"));
            newFile(Path.Combine(sksj, ".applet", "config.xml"));
            newFile(Path.Combine(sksj, "cache", "sub", "deep", "c.bin"));
            Directory.CreateDirectory(Path.Combine(sksj, "logs", "old"));

            ActionResult result;
            runCleanup(out result);

            Assert.Equal(ActionResult.Success, result);
            // The program folder is removed entirely. In .sksj, all files and the cache folder are
            // removed, while .applet and the empty logs\old folder are kept.
            Assert.False(Directory.Exists(Path.Combine(root, "pf", "LORLETIA")));
            Assert.False(Directory.Exists(Path.Combine(sksj, "cache")));
            Assert.Empty(Directory.GetFiles(sksj, "*", SearchOption.AllDirectories));
            Assert.True(Directory.Exists(Path.Combine(sksj, ".applet")));
            Assert.True(Directory.Exists(Path.Combine(sksj, "logs", "old")));
            // Besides the session log, the action writes its own log file to the temp folder,
            // recording each deleted folder and file.
            string log = File.ReadAllText(Path.Combine(Path.GetTempPath(), "InternetBank_PrepairCleanup.log"));
            Assert.Contains("Удалена директория: " + Path.Combine(root, "pf", "LORLETIA"), log);
            Assert.Contains("Удалён файл: " + Path.Combine(sksj, "top.txt"), log);
        }

        [Fact]
        public void MainCleanupSucceedsAndLogsErrorWithoutProgramFiles()
        {
            // With the variable unset, the action still returns Success. The problem shows only in
            // the session log, which names Cleanup.DirectoriesList and path1, and the last line
            // still reports success.
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", null);

            ActionResult result;
            string sessionLog = runCleanup(out result);

            Assert.Equal(ActionResult.Success, result);
            Assert.Contains("Cleanup.DirectoriesList", sessionLog);
            Assert.Contains("path1", sessionLog);
            Assert.EndsWith("Custom Action executed was successful" + Environment.NewLine, sessionLog);
        }
    }
}
