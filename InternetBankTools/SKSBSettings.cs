using System;

namespace InternetBankTools
{
	// Настройки СКСБ, хранимые в реестре
	internal static class SKSBSettings
	{
		// Имя файла ключа
		public static string KeyStorage
		{
			// Read from the registry on each access; "" when missing.
			get { return SKSBRegistry.GetKeyValue("KeyStorage"); }
		}

		public static readonly SKSBLogSettings SKSBLog = new SKSBLogSettings();
		public static readonly SKSBFunLogSettings SKSBFunLog = new SKSBFunLogSettings();
	}
}
