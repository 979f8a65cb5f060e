/*
 * Appends timestamped lines to a log file in the temp folder through one lazily created shared
 * instance. Creating the instance writes a START section with user, OS and runtime details, and
 * Dispose, also run by the finalizer, writes a FINISH section. Every message goes through
 * WriteEvent to WriteLine, which opens the file in append mode, writes one line and closes it, so
 * no handle stays open between calls and write failures are swallowed. Error, Warning and Info
 * differ only in their prefix, and their format overloads run string.Format first.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Principal;

namespace Cleanup
{
    // Журнал выполнения
    // Ведет протокол выполнения и сообщений об ошибках.
    class IBTLogger : IDisposable
    {
        string LOG_DELIMITER_LINE = "******************************************";
        string LOG_DATETIME_FORMAT = "yyyy-MM-dd HH':'mm':'ss";
        string LOG_FILENAME = "InternetBank_PrepairCleanup.log";

        #region IBLogger singleton

        /// <summary>
        /// Private, so instances come only from InstanceLogger.
        /// </summary>
        private IBTLogger()
        {
            BeginSession();
        }

        /// <summary>
        /// Writes the FINISH section when the instance is collected, even if Dispose was never
        /// called explicitly.
        /// </summary>
        ~IBTLogger()
        {
            Dispose();
        }

        // Да, вы не ослышались!
        // Мы не делаем статический конструктор, потому что не можем сделать handler для ошибок, которые
        // в нем возникают. Избежать проблемы можно путем использования ленивого конструктора.
        static IBTLogger ibLogger;

        #endregion

        #region Logger Implementation

        /// <summary>
        /// Узнать полный путь к текущему файлу журнала.
        /// </summary>
        /// <returns>Путь к файлу журнала.</returns>
        public string GetLogFilePath()
        {
            // Falls back to the Personal folder if the temp path lookup is denied; other
            // exceptions propagate to the caller.
            string tempPath = "";
            try
            {
                tempPath = Path.GetTempPath();
            }
            catch (SecurityException)
            {
                tempPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            tempPath = Path.Combine(tempPath, LOG_FILENAME);

            return tempPath;
        }

        /// <summary>
        /// Получить текущую дату и время в отформатированном для журнала виде.
        /// </summary>
        public string GetCurrentTime()
        {
            return DateTime.Now.ToString(LOG_DATETIME_FORMAT);
        }

        #region GetUserDescription
        /// <summary>
        /// Преобразует данные объекта WindowsIdentity для программы установки в формат:
        /// "DOMAIN\USER" + информация учетных данных, типа "(authenticated, authenticationType = Negotiate)"
        /// </summary>
        /// <param name="userIdentity">WindowsIdentity объект</param>
        /// <returns>Строка с информацией о пользователе.</returns>
        private string GetUserDescription(WindowsIdentity userIdentity)
        {
            string params_ = "";

            if (userIdentity.IsAuthenticated)
                params_ += "authenticated, ";
            if (userIdentity.IsGuest)
                params_ += "guest, ";
            if (userIdentity.IsSystem)
                params_ += "system, ";
            if (userIdentity.IsAnonymous)
                params_ += "anonymous, ";
            if (!string.IsNullOrEmpty(userIdentity.AuthenticationType))
                params_ = params_ + "athenticationType=" + userIdentity.AuthenticationType + ", ";

            // Removes the trailing ", " left by the last flag. For example, an authenticated
            // Negotiate identity gives "Name, authenticated, athenticationType=Negotiate"; with no
            // flags and no type, only the name is returned.
            params_ = params_.TrimEnd(new char[] { ',', ' ' });

            if (!string.IsNullOrEmpty(params_))
                return userIdentity.Name + ", " + params_;
            else
                return userIdentity.Name;
        }

        /// <summary>
        /// Получает описание текущего пользователя. В случае возникновения ошибки возвращает сообщение ошибки.
        /// </summary>
        /// <returns>Описание пользователя или сообщение ошибки.</returns>
        public string GetCurrentUserDescription()
        {
            string userDescr = "";
            try
            {
                WindowsIdentity currentUserIdentity = WindowsIdentity.GetCurrent();

                userDescr = GetUserDescription(currentUserIdentity);
            }
            catch (Exception)
            {
                userDescr = "N/A";
            }

            return userDescr;
        }

        #endregion

        private void WriteLine(string message)
        {
            try
            {
                // Opening with append set to true creates the file if it is missing and adds to
                // its end; the file is closed after each line.
                using (StreamWriter sw = new StreamWriter(GetLogFilePath(), true))
                {
                    sw.WriteLine(message);
                }
            }
            catch (Exception)
            {
                // Поймано исключение - вероятнее всего не удалось создать файл
            }
        }

        private void WriteEvent(string eventPrefix, string message)
        {
            // Each line is the timestamp, then the prefix, then the message, separated by single
            // spaces.
            WriteLine(String.Format("{0} {1} {2}", GetCurrentTime(), eventPrefix, message));
        }

        /// <summary>
        /// A call with a single string binds to this overload, so braces in the text are written as
        /// they are; the params overload would pass them to string.Format.
        /// </summary>
        public void Error(string message)
        {
            WriteEvent("ERR", message);
        }

        public void Error(string messageFormat, params object[] arg)
        {
            Error(string.Format(messageFormat, arg));
        }

        public void Exception(Exception ex)
        {
            // Writes the message, a line break, then the exception type name followed directly by
            // the stack trace, all as one ERR event.
            Error("Ошибка: {0}{1}Дополнительная информация:{2}{3}",
                ex.Message,
                Environment.NewLine,
                ex.GetType().FullName,
                ex.StackTrace);
        }

        public void Exception(string message, Exception ex)
        {
            // Same layout as the other overload, with the caller's text placed before a colon.
            Error("{0}: {1}{2}Дополнительная информация:{3}{4}",
                message,
                ex.Message,
                Environment.NewLine,
                ex.GetType().FullName,
                ex.StackTrace);
        }

        public void Warning(string message)
        {
            WriteEvent("WARN", message);
        }

        public void Warning(string messageFormat, params object[] arg)
        {
            Warning(string.Format(messageFormat, arg));
        }

        public void Info(string message)
        {
            WriteEvent("INFO", message);
        }

        public void Info(string messageFormat, params object[] arg)
        {
            Info(string.Format(messageFormat, arg));
        }

        public void BeginAction(string actionName)
        {
            Info("ACTION BEGIN {0}", actionName);
        }

        public void EndAction(string actionName)
        {
            Info("ACTION END {0}", actionName);
        }

        private void WriteSection(string header)
        {
            // Produces a line break, then the delimiter, header, time and delimiter on one line,
            // then another line break; WriteLine adds the final newline.
            WriteLine(string.Format("{0}{1} {2} {3} {1}{0}", Environment.NewLine, LOG_DELIMITER_LINE, header, GetCurrentTime()));
        }

        private void BeginSession()
        {
            WriteSection("START");

            string userDescr = GetCurrentUserDescription();
            // Written right after START, so each session records who ran it and on which OS and
            // runtime.
            Info("User={0}, OS={1}, .NET Runtime={2}", userDescr, Environment.OSVersion.VersionString, Environment.Version);
        }
        public void EndSession()
        {
            WriteSection("FINISH");
        }

        public static IBTLogger InstanceLogger()
        {
            // The first call creates the instance, which writes the START section; later calls
            // return that same instance.
            if (ibLogger == null)
            {
                ibLogger = new IBTLogger();
                return ibLogger;
            }
            else
                return ibLogger;
        }

        public void Dispose()
        {
            // Only writes the FINISH section; the logger holds no open file, since each write
            // opens and closes it.
            EndSession();
        }

        #endregion
    }
}
