// Stand-in for Microsoft.Deployment.WindowsInstaller (WiX DTF), the API of Windows Installer that the
// uninstall custom action (Cleanup) is written against. The real Session is a handle into a running
// Windows Installer (msi.dll), which cannot be made or used here; this one holds just the members that
// the custom action uses, and writes each logged message as a line to standard output, as the
// installer's log would hold it.
using System;

namespace Microsoft.Deployment.WindowsInstaller
{
    /// <summary>
    /// Only Success is defined here; the real ActionResult also has Failure, UserExit and other
    /// values.
    /// </summary>
    public enum ActionResult
    {
        Success
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }

    public class Session
    {
        public void Log(string msg)
        {
            Console.WriteLine(msg);
        }
    }
}
