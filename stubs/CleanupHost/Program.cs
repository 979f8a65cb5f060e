// Stand-in for Windows Installer, the host that runs the custom action at uninstall: it makes a Session,
// calls CustomActions.MainCleanup with it, as the installer does, and prints the ActionResult.
using System;
using Microsoft.Deployment.WindowsInstaller;

namespace CleanupHost
{
    static class Program
    {
        static void Main()
        {
            Console.WriteLine(Cleanup.CustomActions.MainCleanup(new Session()));
        }
    }
}
