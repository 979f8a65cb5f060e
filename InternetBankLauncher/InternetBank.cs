/*
 * Starts a browser program with the bank URL from the app settings as its argument and reports
 * whether it started as a bool, so callers never see an exception.
 */
using System;
using System.Configuration;
using System.Diagnostics;

namespace InternetBankLauncher
{
    // Открытие Интернет-банка в браузере
    static class InternetBank
    {
        public static string URL = ConfigurationManager.AppSettings.Get("URL");

        public static bool Open(Browser browser)
        {
            return Open(browser.Path);
        }

        public static bool Open(string browserPath)
        {
            try
            {
                Trace.TraceInformation(string.Format("Open {0} in {1}", URL, browserPath));
                Process.Start(browserPath, URL);
                return true;
            }
            catch (Exception ex)
            {
                // A failure to start, such as a missing program, is traced and returned as false,
                // which lets the caller keep its window open.
                Trace.TraceError(ex.Message);
                return false;
            }
        }
    }
}
