/*
 * Finds the browsers registered under the machine's StartMenuInternet key and the program each one
 * opens. It also reads the system's default http handler and stores, per user, the name of the
 * browser chosen for the bank. The list is read from the registry once, on the first use of
 * Instance, and then stays fixed for the process. Lookups by name or by path search that list and
 * ignore case. getCommandProgram takes each program path out of a shell open command string.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace InternetBankLauncher
{
    // Браузеры, зарегистрированные в Windows, и браузер, выбранный для Интернет-банка
    class BrowserRegistry
    {
        private const string browsersKeyName = @"SOFTWARE\Clients\StartMenuInternet";
        private const string internetBankKeyName = @"Software\LORLETIA\InternetBank";

        private static BrowserRegistry instance;
        public static BrowserRegistry Instance
        {
            get
            {
                // Created on the first get, so browsers registered after that are not seen until
                // the process restarts.
                if (instance == null)
                    instance = new BrowserRegistry();
                return instance;
            }
        }

        public List<Browser> BrowserList { get; private set; }

        private BrowserRegistry()
        {
            BrowserList = new List<Browser>();
            using (RegistryKey browsersKey = Registry.LocalMachine.OpenSubKey(browsersKeyName))
            {
                // If the key is missing, BrowserList stays empty rather than null, so callers can
                // still enumerate it.
                if (browsersKey == null)
                    return;
                foreach (string name in browsersKey.GetSubKeyNames())
                {
                    string path = getCommandProgram(browsersKey, name + @"\shell\open\command");
                    // Browsers whose open command is missing or empty are left out of the list.
                    if (!string.IsNullOrEmpty(path))
                        BrowserList.Add(new Browser { Name = name, Path = path });
                }
            }
        }

        public Browser GetBrowserByName(string name)
        {
            // Returns null when no browser matches; if names repeat, the first match wins.
            return BrowserList.Find(browser => string.Equals(browser.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public Browser GetBrowserByPath(string path)
        {
            return BrowserList.Find(browser => string.Equals(browser.Path, path, StringComparison.OrdinalIgnoreCase));
        }

        public static string GetDefaultBrowserPath()
        {
            return getCommandProgram(Registry.ClassesRoot, @"http\shell\open\command");
        }

        public static string GetInternetBankBrowser()
        {
            // Returns null when the user's key or its Browser value is missing, or when the value
            // is not a string.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(internetBankKeyName))
                return key == null ? null : key.GetValue("Browser") as string;
        }

        public static void SetInternetBankBrowser(string name)
        {
            // CreateSubKey opens the key or creates it, so the first save works on a clean
            // profile.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(internetBankKeyName))
                key.SetValue("Browser", name);
        }

        // Программа команды: её первая часть в кавычках, а без кавычек первое слово
        private static string getCommandProgram(RegistryKey parentKey, string commandKeyName)
        {
            string command;
            using (RegistryKey commandKey = parentKey.OpenSubKey(commandKeyName))
                command = commandKey == null ? null : commandKey.GetValue("") as string;
            if (string.IsNullOrEmpty(command))
                return null;

            command = command.Trim();
            // Quoted form: "\"C:\b\x.exe\" \"%1\"" gives C:\b\x.exe; with no closing quote,
            // everything after the opening quote is returned.
            if (command.StartsWith("\""))
            {
                int end = command.IndexOf('"', 1);
                return end < 0 ? command.Substring(1) : command.Substring(1, end - 1);
            }
            // Unquoted form: "C:\b\x.exe -- %1" gives C:\b\x.exe; a command with no space comes
            // back whole.
            int space = command.IndexOf(' ');
            return space < 0 ? command : command.Substring(0, space);
        }
    }
}
