/*
 * Manages a per-name process-ID file in a subfolder of a special folder chosen by a table entry,
 * creating that subfolder on first use. WritePidFile records the current process, and
 * GetRunningProcessId reads the ID back and checks that the process exists. The DeletePidFile
 * overloads remove the file, one of them after killing a given process and waiting. File and
 * process errors are swallowed throughout.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Launcher
{
    internal sealed class FileHelper
    {
        public FileHelper()
        {

        }

        internal static void KillCurrentProcess()
        {
            Process.GetCurrentProcess().Kill();
        }
        internal static void DeletePidFile(string name)
        {
            string path = GetPidFilePath(name);

            try
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// An unreadable or non-numeric PID file throws before the process is killed. In that case
        /// the catch leaves both the process and the file as they were.
        /// </summary>
        internal static void DeletePidFile(string name, int processId)
        {
            string path = GetPidFilePath(name);

            try
            {
                // The parsed value is discarded; this line only makes a missing or malformed file
                // jump to the catch before anything is killed.
                int.Parse(File.ReadAllText(path).Trim());
                Process process = Process.GetProcessById(processId);

                if (process != null)
                    process.Kill();

                // Waits the number of milliseconds in table entry 148 so the killed process can
                // exit before the file is removed.
                Thread.Sleep(IntConstants.Constant(148));

                if (File.Exists(path))
                    File.Delete(path);
            }
            catch (Exception)
            {

            }
        }

        internal static void WritePidFile(string name)
        {
            string path = GetPidFilePath(name);

            try
            {
                File.WriteAllText(path, Process.GetCurrentProcess().Id.ToString());
            }
            catch (Exception)
            {

            }
        }
        internal static int GetRunningProcessId(string name)
        {
            string path = GetPidFilePath(name);

            if (File.Exists(path))
            {
                try
                {
                    // Process.GetProcessById throws when no process has that ID. A stale file
                    // therefore falls through to the table fallback below instead of returning its
                    // ID.
                    int processId = int.Parse(File.ReadAllText(path).Trim());

                    if (Process.GetProcessById(processId) != null)
                        return processId;
                }
                catch (Exception)
                {

                }
            }

            // This fallback is returned when the file is absent, cannot be parsed or names no live
            // process.
            return IntConstants.Constant(152);
        }

        static string GetPidFilePath(string name)
        {
            // Yields <special folder>\<name>\<name><suffix>, where the suffix is the string at
            // StringTable offset 1392.
            return Path.Combine(GetDataDirectory(name), name + StringTable.GetString(1392));
        }
        static string GetDataDirectory(string name)
        {
            // The SpecialFolder value is cast from table entry 156.
            string directory = Path.Combine(Environment.GetFolderPath((Environment.SpecialFolder)IntConstants.Constant(156)), name);

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }
    }
}
