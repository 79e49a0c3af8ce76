/*
 * Finds the launcher's folder and an install directory by reading a string value, named by table
 * entry 1997, from HKEY_LOCAL_MACHINE keys and checking the result on disk.
 * GetInstallPathFromRegistry first looks for a marker file in the process's current directory. If
 * the file is there, it writes that directory into the registry and reads it back; otherwise, or
 * when the check fails, it searches the launcher key list. GetInstallDirectory searches its own
 * key list and then falls back to GetInstallPathFromRegistry, trimming that path at its last
 * separator. Successful results are cached in static fields, but failures are not, so a failed
 * lookup is repeated in full on every call.
 */
using System;
using System.IO;

namespace Launcher
{
    internal sealed class InstallPathResolver
    {
        /// <summary>
        /// Keys searched in order by GetInstallPathFromRegistry. Its first entry is key 2012, which
        /// that method may also delete.
        /// </summary>
        private static readonly string[] launcherKeyPaths;

        /// <summary>
        /// Keys searched in order by GetInstallDirectory.
        /// </summary>
        private static readonly string[] installKeyPaths;

        /// <summary>
        /// Cached launcher path. Null or empty means unresolved, and the search code also sets it
        /// to null when a candidate fails.
        /// </summary>
        private static string cachedLauncherPath;

        private static string cachedInstallDirectory;

        /// <summary>
        /// Fills both key lists from the string table. The cache fields start empty, which
        /// IsNullOrEmpty treats as unresolved.
        /// </summary>
        static InstallPathResolver()
        {
            string[] launcherKeys = new string[IntConstants.Constant(464)];
            launcherKeys[IntConstants.Constant(468)] = StringTable.Get(2012);
            launcherKeys[IntConstants.Constant(472)] = StringTable.Get(2084);
            launcherKeys[IntConstants.Constant(476)] = StringTable.Get(2161);
            InstallPathResolver.launcherKeyPaths = launcherKeys;
            string[] installKeys = new string[IntConstants.Constant(480)];
            installKeys[IntConstants.Constant(484)] = StringTable.Get(2232);
            installKeys[IntConstants.Constant(488)] = StringTable.Get(2311);
            installKeys[IntConstants.Constant(492)] = StringTable.Get(2390);
            installKeys[IntConstants.Constant(496)] = StringTable.Get(2445);
            InstallPathResolver.installKeyPaths = installKeys;
            InstallPathResolver.cachedLauncherPath = string.Empty;
            InstallPathResolver.cachedInstallDirectory = string.Empty;
        }

        internal static string GetInstallPathFromRegistry()
        {
            // A cached path is returned without checking the disk again.
            if (!string.IsNullOrEmpty(InstallPathResolver.cachedLauncherPath))
            {
                return InstallPathResolver.cachedLauncherPath;
            }
            // The directory and file name are joined by plain concatenation, so any separator must
            // come from table string 1910.
            if (new FileInfo(Environment.CurrentDirectory + StringTable.Get(1910)).Exists)
            {
                // No registry call here catches exceptions; failures such as missing write rights
                // to HKEY_LOCAL_MACHINE reach the caller.
                Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(StringTable.Get(1929));
                if (registryKey == null)
                {
                    registryKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(StringTable.Get(1929));
                    // Each parent key is closed once its subkey is open.
                    using (Microsoft.Win32.RegistryKey parentKey = registryKey) registryKey = parentKey.CreateSubKey(StringTable.Get(1984));
                    // Every branch of this if/else writes the current directory, so the read at 69
                    // returns the value just stored.
                    registryKey.SetValue(StringTable.Get(1997), Environment.CurrentDirectory, (Microsoft.Win32.RegistryValueKind)IntConstants.Constant(428));
                }
                else
                {
                    registryKey.Close();
                    // The parent key exists. If key 2012 is also present, it is removed before the
                    // key path is created again.
                    registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(StringTable.Get(2012));
                    if (registryKey != null)
                    {
                        registryKey.Close();
                        Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(StringTable.Get(2012));
                        using (Microsoft.Win32.RegistryKey parentKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(StringTable.Get(1929))) registryKey = parentKey.CreateSubKey(StringTable.Get(1984));
                        registryKey.SetValue(StringTable.Get(1997), Environment.CurrentDirectory, (Microsoft.Win32.RegistryValueKind)IntConstants.Constant(432));
                    }
                    else
                    {
                        using (Microsoft.Win32.RegistryKey parentKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(StringTable.Get(1929))) registryKey = parentKey.CreateSubKey(StringTable.Get(1984));
                        registryKey.SetValue(StringTable.Get(1997), Environment.CurrentDirectory, (Microsoft.Win32.RegistryValueKind)IntConstants.Constant(436));
                    }
                }
                using (registryKey)
                {
                    InstallPathResolver.cachedLauncherPath = (string)registryKey.GetValue(StringTable.Get(1997));
                    // Even the freshly written path must pass the file check before it is cached
                    // and returned.
                    if (InstallPathResolver.ContainsLauncherExecutable(InstallPathResolver.cachedLauncherPath))
                    {
                        registryKey.Close();
                        return InstallPathResolver.cachedLauncherPath;
                    }
                    // Setting null here sends control into the key-list search below.
                    InstallPathResolver.cachedLauncherPath = null;
                }
            }
            // Convert.ToString(0) yields "0". The registry search runs while the cached path is
            // unresolved (null or empty) or that text.
            if (string.IsNullOrEmpty(InstallPathResolver.cachedLauncherPath) || InstallPathResolver.cachedLauncherPath.Equals(Convert.ToString(0x0)))
            {
                string[] keyPaths = InstallPathResolver.launcherKeyPaths;
                // The first key whose value points to a folder containing the checked file wins,
                // and the remaining keys are never opened.
                for (int i = IntConstants.Constant(440); i < keyPaths.Length; i += IntConstants.Constant(444))
                {
                    string keyPath = keyPaths[i];
                    Microsoft.Win32.RegistryKey registryKey2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath);
                    if (registryKey2 != null)
                    {
                        if (registryKey2 != null)
                        {
                            if (!registryKey2.Equals(Convert.ToString(0x0)))
                            {
                                using (registryKey2)
                                {
                                    InstallPathResolver.cachedLauncherPath = (string)registryKey2.GetValue(StringTable.Get(1997));
                                    if (InstallPathResolver.ContainsLauncherExecutable(InstallPathResolver.cachedLauncherPath))
                                    {
                                        registryKey2.Close();
                                        return InstallPathResolver.cachedLauncherPath;
                                    }
                                    InstallPathResolver.cachedLauncherPath = null;
                                }
                            }
                        }
                    }
                }
            }
            // Failure is reported as null, unlike GetInstallDirectory, which returns an empty
            // string.
            return null;
        }

        /// <summary>
        /// Concatenating with a null path gives just the file name, so a missing value makes this
        /// check the file relative to the current directory.
        /// </summary>
        private static bool ContainsLauncherExecutable(string path)
        {
            return new FileInfo(path + StringTable.Get(1910)).Exists;
        }

        /// <summary>
        /// Registry directories are tried first. The launcher path is used only when no listed key
        /// names an existing directory.
        /// </summary>
        internal static string GetInstallDirectory()
        {
            if (!string.IsNullOrEmpty(InstallPathResolver.cachedInstallDirectory))
            {
                return InstallPathResolver.cachedInstallDirectory;
            }
            string[] keyPaths = InstallPathResolver.installKeyPaths;
            for (int i = IntConstants.Constant(448); i < keyPaths.Length; i += IntConstants.Constant(452))
            {
                string keyPath = keyPaths[i];
                Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath);
                if (registryKey != null)
                {
                    using (registryKey)
                    {
                        // A missing value gives null, and Directory.Exists returns false for null,
                        // so that key is skipped.
                        string directory = (string)registryKey.GetValue(StringTable.Get(1997));
                        registryKey.Close();
                        if (Directory.Exists(directory))
                        {
                            InstallPathResolver.cachedInstallDirectory = directory;
                            return InstallPathResolver.cachedInstallDirectory;
                        }
                    }
                }
            }
            // This can run the whole write-and-search sequence of GetInstallPathFromRegistry,
            // including registry writes.
            string launcherPath = InstallPathResolver.GetInstallPathFromRegistry();
            if (string.IsNullOrEmpty(launcherPath))
            {
                return string.Empty;
            }
            int separatorIndex = launcherPath.LastIndexOf(StringTable.Get(2081));
            if (separatorIndex != IntConstants.Constant(456))
            {
                // Substring takes a start and a length, so separatorIndex acts as the length. For
                // example, with a start of 0 and a separator at index 7, the first 7 characters
                // are kept.
                string directory = launcherPath.Substring(IntConstants.Constant(460), separatorIndex);
                if (Directory.Exists(directory))
                {
                    InstallPathResolver.cachedInstallDirectory = directory;
                    return InstallPathResolver.cachedInstallDirectory;
                }
            }
            // The empty result is not cached, so the next call searches again.
            return string.Empty;
        }
    }
}
