using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;

namespace Cleanup
{
    /// <summary>
    /// Uninstall custom action that clears each folder in DirectoriesList.ListFolders.
    /// </summary>
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult MainCleanup(Session session)
        {
            session.Log("Begin custom action Cleanup");

            try
            {
                DirectoriesList directories = new DirectoriesList();

                foreach (string dir in directories.ListFolders)
                {
                    // Each folder has its own try, so one failing folder does not stop the rest.
                    // Its error goes to IBLogger, not to the installer log.
                    try
                    {
                        ClearDirectories(dir);
                    }
                    catch (Exception x)
                    {
                        IBLogger.Error("Ошибка очистки директории: \"" + dir + "\".\tErrorMessage: " + x.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                session.Log(ex.StackTrace);
                session.Log(ex.Message);
            }

            session.Log("Custom Action executed was successful");
            // Always reports success, so a failed cleanup never fails the installer action.
            return ActionResult.Success;
        }

        public static void ClearDirectories(string path)
        {            
            
            DirectoryInfo dir = new DirectoryInfo(path);
            // A folder named .sksj (in any letter case) is only partly cleared. Any other folder
            // is deleted whole.
            if (dir.Name.ToUpper() == ".sksj".ToUpper())
            {
                ClearSKSJNMHostFolder(path);                
                return;                
            }
            
            ForceDeleteDirectory(path);
        }

        static IBTLogger IBLogger = IBTLogger.InstanceLogger();

        public static void ForceDeleteDirectory(string path)
        {
            IBLogger.Info("Удаление директории: " + path);
            var root = new DirectoryInfo(path);

            // An explicit stack walks the whole tree without recursion.
            var stack = new Stack<DirectoryInfo>();
            stack.Push(root);

            while (stack.Count > 0)
            {
                var dir = stack.Pop();
                // Read-only entries make Delete(true) throw, so these attributes are cleared first
                // on every folder and file.
                dir.Attributes = dir.Attributes & ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.Archive );

                foreach (var subDir in dir.GetDirectories())
                {
                    stack.Push(subDir);
                }

                foreach (var file in dir.GetFiles())
                {
                    file.Attributes &= ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.Archive );
                }
            }

            root.Delete(true);

            IBLogger.Info("Удалена директория: " + path);
        }

        public static void ClearSKSJNMHostFolder(string path)
        {
            
            DirectoryInfo[] subDirs = new DirectoryInfo(path).GetDirectories();
            foreach (DirectoryInfo pathSubDir in subDirs)
            {
                // Names are compared case-insensitively. .applet and .sksj lose only their
                // top-level files, logs is kept, and every other subfolder is deleted whole.
                if (pathSubDir.Name.ToUpper() != ".applet".ToUpper() && pathSubDir.Name.ToUpper() != "logs".ToUpper() && pathSubDir.Name.ToUpper() != ".sksj".ToUpper())                
                {
                    ForceDeleteDirectory(pathSubDir.FullName);                    
                }
                else
                    if (pathSubDir.Name.ToUpper() == ".applet".ToUpper() || pathSubDir.Name.ToUpper() == ".sksj".ToUpper())
                    {
                        DeleteFiles(pathSubDir.FullName);                        
                    }


            }
            // Last, the files that sit directly in the .sksj folder itself.
            DeleteFiles(path);
        }        

        public static void DeleteFiles(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            // Only top-level files are deleted. A file that cannot be deleted throws and ends the
            // loop.
            foreach (var file in dir.GetFiles())
            {
                IBLogger.Info("Удаление файла: " + file.FullName);
                file.Attributes = file.Attributes & ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.Archive);
                file.Delete();
                IBLogger.Info("Удалён файл: " + file.FullName);
            }
        }
    }
}
