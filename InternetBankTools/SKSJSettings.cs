using System;
using System.IO;
using System.Text;
using Ionic.Zip;
using System.Xml;
using Cleanup;

namespace InternetBankTools
{
	// Класс, реализующий доступ к настройкам СКСЖ через файл
	internal class SKSJSettings
	{
		static IBTLogger IBLogger = IBTLogger.InstanceLogger();

		#region Работа с файлом параметров
		// Получить путь к папке скрытых файлов
		public static string GetAppletStorePath()
		{
			// If USERPROFILE is unset, Path.Combine gets null and throws ArgumentNullException.
			return Path.Combine(Environment.GetEnvironmentVariable("USERPROFILE"), @".sksj\.applet");
		}

		// Получить путь к папке журнала
		public static string GetLogPath()
		{
			return Path.Combine(GetAppletStorePath(), "logs");
		}
		// Получить путь к XML файлу конфигурации СКСЖ
		public static string GetConfigFilename()
		{
			return Path.Combine(GetAppletStorePath(), "config.xml");
		}
		#endregion

		#region Синхронизация настроек
		// Синхронизировать настройки СКСЖ и настройки СКСБ
		public static void Synchronize()
		{
			// сохранить новые параметры
			IBLogger.Info("ACTION Синхронизация настроек SKSJ с настройками SKSB");
			string sksjFileName = GetConfigFilename();
			IBLogger.Info(string.Format("Файл конфигурации SKSJ=\"{0}\"", sksjFileName));
			// Writes only when the .applet folder exists. Otherwise it just warns, and no config
			// is written.
			if (Directory.Exists(Path.GetDirectoryName(sksjFileName)))
			{
				XmlWriter writer = null;
				try
				{
					// Создаём параметры сохранения файла
					XmlWriterSettings settings = new XmlWriterSettings();
					settings.OmitXmlDeclaration = false;
					settings.ConformanceLevel = ConformanceLevel.Document;
					settings.Indent = true;
					settings.IndentChars = "  ";
					settings.Encoding = Encoding.UTF8;
					settings.NewLineChars = "\r\n";
					// The existing config.xml is overwritten whole; earlier entries are not kept.
					writer = XmlWriter.Create(sksjFileName, settings);
					// Начинаем писать данные в файл
					writer.WriteDocType("properties", null, "http://java.sun.com/dtd/properties.dtd", null);
					writer.WriteStartElement("properties");
					writer.WriteStartElement("comment");
					writer.WriteString("JDSE Client configuration");
					writer.WriteEndElement();
					// Имя файла ключа
					writer.WriteStartElement("entry");
					writer.WriteAttributeString("key", "key.store");
					writer.WriteString(SKSBSettings.KeyStorage);
					writer.WriteEndElement();
					// Вкл/выкл журнала СКСБ
					writer.WriteStartElement("entry");
					writer.WriteAttributeString("key", "sks.log.level");
					// An enabled SKSB log gives DEBUG. A disabled one writes an empty entry rather
					// than omitting it.
					writer.WriteString(SKSBSettings.SKSBLog.Enabled ? "DEBUG" : "");
					writer.WriteEndElement();
					// Вкл/выкл журнала ФУН
					writer.WriteStartElement("entry");
					writer.WriteAttributeString("key", "fun.log.level");
					// When enabled, the FunLog level comes from the registry, defaulting to 255.
					writer.WriteString(SKSBSettings.SKSBFunLog.Enabled ? SKSBSettings.SKSBFunLog.LogLevel : "");
					writer.WriteEndElement();
					// Закончить запись в XML файл
					writer.WriteEndDocument();
				}
				finally
				{
					// Releases the file even if a registry read throws midway. The exception still
					// reaches InternetBankSetup.Run.
					if (writer != null)
						writer.Close();
				}
			}
			else
				IBLogger.Warning(string.Format("Отсутствует каталог \"{0}\"", Path.GetDirectoryName(sksjFileName)));
			IBLogger.Info("ACTION Синхронизация настроек SKSJ с настройками SKSB завершена");
		}
		#endregion
	}
}
