/*
 * Brings the user's SKSJ settings up to date before the bank opens and, for a shared setup,
 * records the user's applet store in a machine-wide Profiles.txt. Synchronize runs first, so a
 * failure there skips the profile step. Any exception from either step is traced with its stack,
 * shown to the user in an error box and returned as false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using InternetBankTools;
using InternetBankTools.Properties;

namespace InternetBankLauncher
{
    // Подготовка настроек пользователя перед открытием Интернет-банка
    static class InternetBankSetup
    {
        public static bool Run(bool isSharedSetup)
        {
            try
            {
                SKSJSettings.Synchronize();
                if (isSharedSetup)
                    addProfile(SKSJSettings.GetAppletStorePath());
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                Trace.TraceError(ex.StackTrace);
                MessageBox.Show(Resources.InternetBankSetupErrorStr, Resources.ErrorStr, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        // Записать хранилище SKSJ пользователя в Profiles.txt, по которому деинсталляция очищает его папку .sksj
        private static void addProfile(string appletStorePath)
        {
            string fileProfiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LORLETIA\\InternetBank\\Profiles.txt");
            // CreateDirectory does nothing when the folder already exists, so this is harmless on
            // every run after the first.
            Directory.CreateDirectory(Path.GetDirectoryName(fileProfiles));
            // Keeps each store listed once: a path already present, compared ignoring case, is not
            // appended again, so repeated runs leave a single line.
            if (File.Exists(fileProfiles) && Array.Exists(File.ReadAllLines(fileProfiles), line => string.Equals(line, appletStorePath, StringComparison.OrdinalIgnoreCase)))
                return;
            File.AppendAllText(fileProfiles, appletStorePath + Environment.NewLine);
            Trace.TraceInformation("Profile added: " + appletStorePath);
        }
    }
}
