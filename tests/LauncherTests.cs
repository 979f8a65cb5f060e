/*
 * Tests the launcher against fake browsers: shell scripts that write their arguments to a file and
 * are registered where BrowserRegistry looks for them. The whole-launcher tests run the built
 * InternetBankLauncher.exe under mono as a child process with a fresh user profile. They then
 * check which script received which URL and what was logged or saved. The other tests call
 * CommandLineArguments, MainForm and InternetBankSetup directly inside the test process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using InternetBankLauncher;
using InternetBankTools;
using Microsoft.Win32;
using Xunit;

namespace InternetBankTests
{
    public class LauncherTests
    {
        // A browser program that writes its arguments to its own file, <program>.opened
        static string newBrowser(string name)
        {
            string program = Path.Combine(ToolsTests.NewFolder(), name);
            // The script writes to $0.tmp and then renames it to $0.opened, so waitOpened never
            // reads a half-written file.
            File.WriteAllText(program, "#!/bin/sh\necho \"$@\" > \"$0.tmp\" && mv \"$0.tmp\" \"$0.opened\"\n");
            // The script needs the execute bit before Process.Start can run it through its shebang
            // line.
            Process.Start("chmod", "+x \"" + program + "\"").WaitForExit();
            return program;
        }

        static string waitOpened(string program)
        {
            // Polls up to 100 times at 100 ms, about 10 s; if the file never appears, ReadAllText
            // throws and the test fails.
            for (int i = 0; i < 100 && !File.Exists(program + ".opened"); i++)
                Thread.Sleep(100);
            return File.ReadAllText(program + ".opened").Trim();
        }

        static void setRegistryValue(RegistryKey root, string keyName, string name, string value)
        {
            using (RegistryKey key = root.CreateSubKey(keyName))
            {
                // A null value deletes the entry, and false means no error if it is already
                // absent, so a test can start with no saved choice.
                if (value == null)
                    key.DeleteValue(name, false);
                else
                    key.SetValue(name, value);
                // Flushed so the launcher child process reads the new values.
                key.Flush();
            }
        }

        // Registers browsers alpha and beta, with beta the default browser, and saves savedChoice
        static string[] registerBrowsers(string savedChoice)
        {
            string[] programs = { newBrowser("alpha"), newBrowser("beta") };
            foreach (string program in programs)
                setRegistryValue(Registry.LocalMachine, @"SOFTWARE\Clients\StartMenuInternet\" + Path.GetFileName(program) + @"\shell\open\command", "", "\"" + program + "\" \"%1\"");
            // The unquoted "beta -- %1" exercises the branch that cuts at the first space.
            setRegistryValue(Registry.ClassesRoot, @"http\shell\open\command", "", programs[1] + " -- %1");
            setRegistryValue(Registry.CurrentUser, @"Software\LORLETIA\InternetBank", "Browser", savedChoice);
            return programs;
        }

        static void runLauncher(string arguments)
        {
            ToolsTests.NewUserProfile(false);
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InternetBankLauncher.exe") + "\" " + arguments);
            start.UseShellExecute = false;
            using (Process launcher = Process.Start(start))
            {
                // A launcher still running after 30 s, for example one waiting on a dialog, is
                // killed and the test fails instead of hanging.
                bool exited = launcher.WaitForExit(30000);
                if (!exited)
                    launcher.Kill();
                Assert.True(exited);
            }
        }

        [Fact]
        public void CommandLineArgumentsReadUrlAndFlagsIgnoringCase()
        {
            var arguments = new CommandLineArguments(new[] { "-URL", "https://bank.example/", "-ResetBrowser", "-SHARED" });

            // A trailing '#' is added to the given URL, and flags match in any case; -url with no
            // value after it leaves URL null.
            Assert.Equal("https://bank.example/#", arguments.URL);
            Assert.True(arguments.ResetBrowser);
            Assert.True(arguments.SharedSetup);
            Assert.Null(new CommandLineArguments(new[] { "-shared", "-url" }).URL);
        }

        [Fact]
        public void LauncherOpensUrlInSavedBrowserAndLogs()
        {
            // The saved "ALPHA" differs in case but still selects alpha, because name lookup
            // ignores case.
            string[] programs = registerBrowsers("ALPHA");

            runLauncher("-url https://other.example/page");

            // The -url argument replaces the configured URL and reaches only the saved browser,
            // alpha, not the default beta.
            Assert.Equal("https://other.example/page#", waitOpened(programs[0]));
            Assert.False(File.Exists(programs[1] + ".opened"));
            string log = File.ReadAllText(Path.Combine(Path.GetTempPath(), "InternetBank_Launcher.log"));
            Assert.Contains("InternetBank launcher started", log);
            Assert.Contains("LCID = 1049", log);
        }

        [Fact]
        public void LauncherOpensRegisteredDefaultBrowserAndSavesIt()
        {
            string[] programs = registerBrowsers(null);

            // With no saved choice and no arguments, the default http handler, beta, opens the
            // configured URL unchanged and its name is saved.
            runLauncher("");

            Assert.Equal("https://internetbank.lorletia.example/", waitOpened(programs[1]));
            Assert.False(File.Exists(programs[0] + ".opened"));
            Assert.Equal("beta", BrowserRegistry.GetInternetBankBrowser());
        }

        [Fact]
        public void MainFormOpensBankInClickedBrowserAndSavesIt()
        {
            var browsers = new List<Browser>();
            foreach (string name in new[] { "alpha", "beta" })
                browsers.Add(new Browser { Name = name, Path = newBrowser(name) });
            // The form opens whatever InternetBank.URL holds; the saved value is cleared so the
            // later assertion sees what the click saved.
            InternetBank.URL = "https://bank.example/#";
            setRegistryValue(Registry.CurrentUser, @"Software\LORLETIA\InternetBank", "Browser", null);

            using (var form = new MainForm(browsers))
            {
                form.Show();
                // Controls[0] is the flow panel, and its buttons follow list order, so index 1 is
                // beta.
                Button beta = (Button)form.Controls[0].Controls[1];
                Assert.Equal("beta", beta.Text);
                beta.PerformClick();
                // The form is hidden only if Close ran, which happens only when Open returned
                // true.
                Assert.False(form.Visible);
            }

            Assert.Equal("https://bank.example/#", waitOpened(browsers[1].Path));
            Assert.Equal("beta", BrowserRegistry.GetInternetBankBrowser());
        }

        [Fact]
        public void SharedSetupRecordsStoreOnceAndWritesConfig()
        {
            ToolsTests.NewUserProfile(true);
            string profiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LORLETIA\\InternetBank\\Profiles.txt");
            bool existed = File.Exists(profiles);
            try
            {
                // Two runs must leave the store listed once.
                Assert.True(InternetBankSetup.Run(true));
                Assert.True(InternetBankSetup.Run(true));

                Assert.Single(File.ReadAllLines(profiles), SKSJSettings.GetAppletStorePath());
                Assert.True(File.Exists(SKSJSettings.GetConfigFilename()));
            }
            finally
            {
                // Profiles.txt is shared machine-wide, so it is removed only if this test created
                // it.
                if (!existed)
                    File.Delete(profiles);
            }
        }
    }
}
