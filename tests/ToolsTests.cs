/*
 * Tests SKSJSettings.Synchronize, SKSBRegistry and the localized resources. Each settings test
 * starts with a new USERPROFILE in a fresh temp folder, so one test's config file cannot reach
 * another. NewFolder and NewUserProfile are also used by the launcher and cleanup tests.
 */
using System;
using System.Globalization;
using System.IO;
using InternetBankTools;
using InternetBankTools.Properties;
using Xunit;

namespace InternetBankTests
{
    public class ToolsTests
    {
        // A new empty folder in the temp folder
        internal static string NewFolder()
        {
            // A GUID name gives every call its own empty folder.
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        // A fresh USERPROFILE, with the applet store folder that SKSJSettings names or without it.
        internal static string NewUserProfile(bool withAppletStore)
        {
            string profile = NewFolder();
            // Set before the config path is asked for, so SKSJSettings places its files under this
            // profile.
            Environment.SetEnvironmentVariable("USERPROFILE", profile);
            if (withAppletStore)
                Directory.CreateDirectory(Path.GetDirectoryName(SKSJSettings.GetConfigFilename()));
            return profile;
        }

        [Fact]
        public void SynchronizeWritesSksbSettingsIntoConfigXml()
        {
            NewUserProfile(true);
            SKSBRegistry.SetKeyValue("KeyStorage", @"C:\keys\user.jks");
            // An Enabled value of "1" gives DEBUG and 255 in the config; "0" later gives empty
            // entries for both.
            SKSBRegistry.SetKeyValue(@"Log\Enabled", "1");
            SKSBRegistry.SetKeyValue(@"FunLog\Enabled", "1");

            SKSJSettings.Synchronize();

            string config = File.ReadAllText(SKSJSettings.GetConfigFilename());
            Assert.Contains(@"<entry key=""key.store"">C:\keys\user.jks</entry>", config);
            Assert.Contains(@"<entry key=""sks.log.level"">DEBUG</entry>", config);
            Assert.Contains(@"<entry key=""fun.log.level"">255</entry>", config);

            SKSBRegistry.SetKeyValue(@"Log\Enabled", "0");
            SKSBRegistry.SetKeyValue(@"FunLog\Enabled", "0");
            SKSJSettings.Synchronize();

            config = File.ReadAllText(SKSJSettings.GetConfigFilename());
            Assert.Contains(@"<entry key=""sks.log.level""></entry>", config);
            Assert.Contains(@"<entry key=""fun.log.level""></entry>", config);
        }

        [Fact]
        public void SynchronizeWithoutAppletStoreWritesNothing()
        {
            string profile = NewUserProfile(false);

            SKSJSettings.Synchronize();

            // Without the applet store folder, Synchronize creates nothing at all under the
            // profile.
            Assert.Empty(Directory.GetFileSystemEntries(profile));
        }

        [Fact]
        public void SksbRegistryReadsBackWhatIsSetAndEmptyForAbsentKeys()
        {
            SKSBRegistry.SetKeyValue(@"Test\Value", "42");

            Assert.Equal("42", SKSBRegistry.GetKeyValue(@"Test\Value"));
            // A value that is not present reads back as an empty string, not null.
            Assert.Equal("", SKSBRegistry.GetKeyValue(@"Test\Absent"));
        }

        [Fact]
        public void ResourcesFollowTheLanguage()
        {
            // The same resource key returns different text for cultures 1049 and 1033.
            Assert.Equal("Отмена", Resources.ResourceManager.GetString("MessageBoxCancelButton", CultureInfo.GetCultureInfo(1049)));
            Assert.Equal("Cancel", Resources.ResourceManager.GetString("MessageBoxCancelButton", CultureInfo.GetCultureInfo(1033)));
        }
    }
}
