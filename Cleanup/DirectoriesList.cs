/*
 * Builds a list of existing directories for removal when the object is constructed. Candidates are
 * a fixed folder under Program Files, a folder in the user profile, and the parent folders of
 * paths listed in a shared profile file. The constructor first resolves the base paths, then fills
 * a draft list, and keeps only the entries that exist on disk, logging each check through the
 * shared logger. ListFolders exposes the result, and the static helper walks a directory tree and
 * returns all its subdirectories.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Cleanup
{
    public class DirectoriesList
    {
        private string pathToProgramFiles;
        private string pathNMhostUser;
        private string fileProfiles;
        /// <summary>
        /// Candidate paths in the order they were added; it may hold empty or missing paths, which
        /// the existence filter drops.
        /// </summary>
        private List<string> draftListFolders;
        private List<string> listFolders;
        public List<string> ListFolders { get { return listFolders; } }

        /// <summary>
        /// Per-instance reference to the process-wide logger; the first call to InstanceLogger also
        /// writes the log's START section.
        /// </summary>
        IBTLogger IBLogger = IBTLogger.InstanceLogger();

        public DirectoriesList()
        {
            // Order matters: fillListDirectories reads the paths that defineDefaultPath sets.
            defineDefaultPath();
            fillListDirectories();
        }

        /// <summary>
        /// Определение дефолтных путей до папок
        /// </summary>
        private void defineDefaultPath()
        {
            // On a 64-bit OS the 32-bit Program Files folder is used, which the ProgramFiles(x86)
            // variable points to.
            pathToProgramFiles = OSisX64() ? Environment.GetEnvironmentVariable("ProgramFiles(x86)") : Environment.GetEnvironmentVariable("ProgramFiles");
            // For major version 6 and up, ApplicationData sits two levels below the profile root
            // (AppData, then Roaming), so the parent is taken twice; on older versions one step up
            // is enough. The fixed folder name is then appended.
            pathNMhostUser = (Environment.OSVersion.Version.Major >= 6 ? (Path.Combine(Directory.GetParent(Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).FullName).FullName, ".sksj")) : (Path.Combine(Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)).FullName, ".sksj")));
            fileProfiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LORLETIA\\InternetBank\\Profiles.txt");

            if (Directory.Exists(pathNMhostUser))
            {
                // Clears the path when the folder's last segment differs from the expected name,
                // compared case-insensitively by upper-casing both sides; an empty path then fails
                // the existence check later.
                if (new DirectoryInfo(pathNMhostUser).Name.ToUpper() != ".sksj".ToUpper())
                    pathNMhostUser = string.Empty;
            }
        }

        /// <summary>
        /// Заполнение списка директорий для удаления        
        /// </summary>
        private void fillListDirectories()
        {
            listFolders = new List<string>();
            draftListFolders = new List<string>();            

            draftListFolders.Add(Path.Combine(pathToProgramFiles, "LORLETIA"));
            draftListFolders.Add(pathNMhostUser);

            // Must run before the filter so that profile-derived folders are checked too.
            getFoldersFromProfileFile();

            getCleanListFolders();
        }

        private void getCleanListFolders()
        {
            foreach (string folder in draftListFolders)
            {
                // Directory.Exists returns false for an empty string, so a cleared user path is
                // only logged as missing.
                if (Directory.Exists(folder))
                {
                    listFolders.Add(folder);
                    IBLogger.Info("Path " + folder + " is exist");
                }
                else
                {
                    IBLogger.Info("Path " + folder + " not exist");
                }
            }
        }

        private void getFoldersFromProfileFile()
        {
            if (File.Exists(fileProfiles))
            {
                IBLogger.Info("File Profiles.txt is exist");
                using (StreamReader sr = new StreamReader(new FileStream(fileProfiles, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    while (true)
                    {
                        string currentLine = sr.ReadLine();
                        if (currentLine == null)
                            break;

                        // An empty line ends reading; lines after it are not added.
                        if (currentLine == string.Empty)
                            return;

                        // Appending "..\" and normalizing gives the parent of the listed path:
                        // C:\A\B\file.txt becomes C:\A\B\, and C:\A\B becomes C:\A\. Relative
                        // lines resolve against the current directory.
                        draftListFolders.Add(Path.GetFullPath(Path.Combine(currentLine, "..\\")));
                    }
                }
            }
        }

        /// <summary>
        /// Рекурсивное получение списка всех директорий и их подкаталогов по заданному пути
        /// </summary>        
        public static List<DirectoryInfo> GetListSubFoldersFromPath(string path)
        {
            // A missing path yields an empty list rather than an error.
            List<DirectoryInfo> result = new List<DirectoryInfo>();
            if (Directory.Exists(path))
            {
                DirectoryInfo root = new DirectoryInfo(path);
                Stack<DirectoryInfo> stack = new Stack<DirectoryInfo>();
                stack.Push(root);

                // Iterative depth-first walk with an explicit stack. The root itself is never
                // added, only its descendants, in the order they are found. Errors from
                // GetDirectories, such as denied access, are not caught here.
                while (stack.Count > 0)
                {
                    var dir = stack.Pop();
                    foreach (var subDir in dir.GetDirectories())
                    {
                        stack.Push(subDir);
                        result.Add(subDir);
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Проверка на архритектуру ОС
        /// </summary>      
        private bool OSisX64()
        {
            // An 8-byte pointer means a 64-bit process, and PROCESSOR_ARCHITEW6432 is set for a
            // 32-bit process under WOW64, so either case means a 64-bit OS.
            return (8 == IntPtr.Size || (!String.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))));
        }
    }
}
