// Stand-in for MessageBoxManager, outside code that sets the captions of the buttons of Windows message boxes
// through a Windows hook; NuGet serves no such package, and Mono has no such hook. Under Mono a message box is
// a WinForms Form whose type is nested in MessageBox: Register adds a message filter that, for messages to such
// a form's windows, captions its buttons "OK", "Cancel", "Retry", "Ignore", "Yes" and "No" from these strings.
using System;
using System.Windows.Forms;

namespace InternetBankLauncher
{
    static class MessageBoxManager
    {
        public static string OK = "OK";
        public static string Cancel = "Cancel";
        public static string Retry = "Retry";
        public static string Ignore = "Ignore";
        public static string Yes = "Yes";
        public static string No = "No";

        public static void Register()
        {
            Application.AddMessageFilter(new CaptionFilter());
        }

        class CaptionFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                Control control = Control.FromHandle(m.HWnd);
                Form form = control == null ? null : control.FindForm();
                if (form != null && form.GetType().DeclaringType == typeof(MessageBox))
                {
                    foreach (Control button in form.Controls)
                    {
                        if (button is Button)
                            button.Text = caption(button.Text);
                    }
                }
                return false;
            }

            static string caption(string text)
            {
                switch (text)
                {
                    case "OK": return OK;
                    case "Cancel": return Cancel;
                    case "Retry": return Retry;
                    case "Ignore": return Ignore;
                    case "Yes": return Yes;
                    case "No": return No;
                    default: return text;
                }
            }
        }
    }
}
