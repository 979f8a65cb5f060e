/*
 * Reads and writes per-user string settings kept as the default, unnamed value of subkeys under
 * one fixed registry path. SKSBRegistry turns a subkey name into that path and closes every key it
 * opens in a finally block. Each derived log-settings constructor sets baseKeyName, and Enabled
 * and LogLevel then read the Enabled and Level subkeys beneath it.
 */
using System;
using Microsoft.Win32;

namespace InternetBankTools
{
    // Класс, реализующий доступ к настройкам СКСБ через реестр
    public class SKSBRegistry
    {
        // Получить путь в подключа настроек по имени подключа
        private static string GetSubKeyPath(string subKey)
        {
            return string.Format(@"Software\LORLETIA\SKSB\{0}", subKey);
        }

        public static string GetKeyValue(string subKey)
        {
            // OpenSubKey gives null for a missing key, so a missing key and a missing value both
            // end in "".
            RegistryKey key = Registry.CurrentUser.OpenSubKey(GetSubKeyPath(subKey));
            try
            {
                if (key != null)
                {
                    Object keyValue = key.GetValue("");
                    if (keyValue != null)
                        return keyValue.ToString();
                }
                return "";
            }
            finally
            {
                if (key != null)
                    key.Close();
            }
        }

        public static void SetKeyValue(string subKey, string newValue)
        {
            // CreateSubKey opens the key if it exists and creates it otherwise, so no existence
            // check is needed.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(GetSubKeyPath(subKey));
            try
            {
                key.SetValue("", newValue);
            }
            finally
            {
                key.Close();
            }
        }
    }

	#region Настройки логов
	// Базовый класс настроек журнала: подключи <baseKeyName>\Enabled и <baseKeyName>\Level
	internal abstract class SKSBRegistryLogSettings
	{
		protected string baseKeyName;

		public virtual string GetDefaultLogLevel()
		{
			return "";
		}

		public bool Enabled
		{
			// Only the exact string "1" enables the log, so a missing or different value gives
			// false.
			get { return SKSBRegistry.GetKeyValue(baseKeyName + @"\Enabled") == "1"; }
		}

		public string LogLevel
		{
			get
			{
				string level = SKSBRegistry.GetKeyValue(baseKeyName + @"\Level");
				// An empty value counts as unset, so FunLog without a Level value reports "255"
				// and Log reports "".
				return level == "" ? GetDefaultLogLevel() : level;
			}
		}
	}

	// Класс настройки журнала
	internal sealed class SKSBLogSettings : SKSBRegistryLogSettings
	{
		public SKSBLogSettings() : base()
		{
			// Enabled and LogLevel build their paths from baseKeyName, so it has to be set here.
			this.baseKeyName = "Log";
		}
	}

	// Класс настройки журнала системных сообщений
	internal sealed class SKSBFunLogSettings : SKSBRegistryLogSettings
	{
		public SKSBFunLogSettings() : base()
		{
			this.baseKeyName = "FunLog";
		}

		public override string GetDefaultLogLevel()
		{
			return "255";
		}
	}
	#endregion
}
