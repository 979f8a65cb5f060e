using System;

namespace InternetBankLauncher
{
    // Браузер: имя, под которым он зарегистрирован, и путь к его программе
    class Browser
    {
        /// <summary>
        /// Name is the registry subkey name. Path is the program taken from its open command.
        /// </summary>
        public string Name { get; set; }
        public string Path { get; set; }
    }
}
