/*
 * Entry point that sets up file tracing and the UI language, runs setup, then picks a browser to
 * open the bank in. A stored browser choice wins unless -resetBrowser is given; if no stored
 * choice matched, the system default browser is tried next. Otherwise the number of registered
 * browsers decides between opening the default path directly, using the only one, or showing a
 * selection form. Any exception ends the run after its message and stack trace are logged.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using InternetBankTools.Properties;

namespace InternetBankLauncher
{
    static class Program
    {
        /// <summary>
        /// Culture used when the LCID setting is missing, unparsable or unknown; 1033 is the
        /// standard identifier for en-US.
        /// </summary>
        private const int defaultLCID = 1033;
        private static void Main(string[] args)
        {
            try
            {
                Trace.Listeners.Add(new TraceListener(Path.Combine(Path.GetTempPath(), "InternetBank_Launcher.log")));
                Trace.TraceInformation("InternetBank launcher started");
                setAppLanguage();

                var arguments = new CommandLineArguments(args);

                // A false result from setup stops the launcher before any browser is chosen.
                if (!InternetBankSetup.Run(arguments.SharedSetup))
                    return;
            
                if (!string.IsNullOrEmpty(arguments.URL))
                    InternetBank.URL = arguments.URL;

                var browserName = BrowserRegistry.GetInternetBankBrowser();
                Trace.TraceInformation("InternetBank browser: " + browserName);

                var browser = BrowserRegistry.Instance.GetBrowserByName(browserName);
                if (browser != null && !arguments.ResetBrowser)
                {
                    openInternetBank(browser, true);
                    return;
                }

                var defaultBrowserPath = BrowserRegistry.GetDefaultBrowserPath();
                Trace.TraceInformation("Default browser path:" + defaultBrowserPath);

                var defaultBrowser = BrowserRegistry.Instance.GetBrowserByPath(defaultBrowserPath);

                // The browser is non-null here only when -resetBrowser was given, so the default
                // browser is used only when no stored choice matched and no reset was requested.
                if (browser == null && defaultBrowser != null && !arguments.ResetBrowser)
                {
                    openInternetBank(defaultBrowser, true);
                    return;
                }
            
                var browsers = BrowserRegistry.Instance.BrowserList;

                switch (browsers.Count)
                {
                    // With no registered browsers the default browser path is opened directly, and
                    // no choice is saved.
                    case 0:
                        InternetBank.Open(defaultBrowserPath);
                        break;
                    case 1:
                        openInternetBank(browsers[0], true);
                        break;
                    // With several browsers the user picks one in MainForm, which receives the
                    // whole list.
                    default:
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        Application.Run(new MainForm(browsers));
                        break;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                Trace.TraceError(ex.StackTrace);
                // Flushes so the logged error reaches the file before Main returns.
                Trace.Flush();
            }
        }

        private static void openInternetBank(Browser browser, bool saveChoice)
        {
            // The choice is saved only after opening succeeds, so a failed launch does not replace
            // the stored browser.
            if (!InternetBank.Open(browser))
                return;
            if (saveChoice)
                BrowserRegistry.SetInternetBankBrowser(browser.Name);
        }

        private static void setAppLanguage()
        {
            try
            {
                // int.Parse throws on a missing or non-numeric setting, and GetCultureInfo throws
                // on an unknown id; both cases fall back to defaultLCID.
                int lcid = int.Parse(ConfigurationManager.AppSettings.Get("LCID"));
                Trace.TraceInformation(string.Format("LCID = {0}", lcid));

                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(lcid);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(defaultLCID);
            }

            // Captions are read from Resources after CurrentUICulture is set, so they resolve in
            // the chosen language before Register is called.
            MessageBoxManager.OK = Resources.MessageBoxOkButton;
            MessageBoxManager.Cancel = Resources.MessageBoxCancelButton;
            MessageBoxManager.Retry = Resources.MessageBoxRetryButton;
            MessageBoxManager.Ignore = Resources.MessageBoxIgnoreButton;
            MessageBoxManager.Yes = Resources.MessageBoxYesButton;
            MessageBoxManager.No = Resources.MessageBoxNoButton;

            MessageBoxManager.Register();
        }
    }
}
