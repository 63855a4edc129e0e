/*
 * Finds the path of the newest existing Belrilin.mdb by asking the registry. GetLatestDatabase
 * first reads a Database value under HKLM\Software\HealthCoach. Only when that key is absent does
 * it walk every subkey of HKLM\Software, collecting matching value names into the shared
 * databasePaths list. It then keeps the entries that exist as files and picks the one created
 * last. An empty string means nothing was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.IO;
using Belrilin.HealthCoach.Core.Entity;

namespace DataMigration
{
    public class DatabaseFileRepository
    {
        public string databaseName = "Belrilin.mdb";
        /// <summary>
        /// Shared accumulator for the recursive search; GetLatestDatabase replaces it with an empty
        /// list on each call, and the search methods add to it rather than building their own
        /// lists.
        /// </summary>
        List<string> databasePaths;

        public string GetLatestDatabase()
        {
            databasePaths = new List<string>();
            List<DatabaseFileInfo> databaseList = new List<DatabaseFileInfo>();
            string databasePath = string.Empty;
            RegistryKey configurationKey = Registry.LocalMachine.OpenSubKey(@"Software\HealthCoach", false);
            RegistryKey configurationKeyOld = Registry.LocalMachine.OpenSubKey(@"Software\HealthCoach", false);
            RegistryKey configurationKeys = null;

            if (configurationKey != null)
                configurationKeys = configurationKey;
            else if (configurationKeyOld != null)
                configurationKeys = configurationKeyOld;

            if (configurationKeys != null)
            {
                if (configurationKeys.ValueCount > 0)
                {
                    foreach (string keyValueName in configurationKeys.GetValueNames())
                    {

                        // The value's data is taken as the path only if that file exists;
                        // otherwise the result stays empty, and the full Software scan is not
                        // tried because the key was found.
                        if (keyValueName.ToString().Equals("Database", StringComparison.InvariantCultureIgnoreCase))
                            if (File.Exists(configurationKeys.GetValue(keyValueName).ToString()))
                                databasePath = configurationKeys.GetValue(keyValueName).ToString();
                    }
                }
            }
            else
            {
                // Fallback: scan the whole Software hive for value names containing databaseName.
                RegistryKey softwareKey = Registry.LocalMachine.OpenSubKey("Software\\", false);
                if (softwareKey != null)
                    databasePaths = Search_For_Registry_Keys(softwareKey, databaseName);

                if (databasePaths != null && databasePaths.Count > 0)
                    databaseList = GetDatabaseFileList(databasePaths);

                if (databaseList != null && databaseList.Count > 0)
                    databasePath = GetLatestDatabasePath(databaseList);
            }

            return databasePath;
        }

        /// <summary>
        /// Walks registryKey depth-first and returns the shared databasePaths list, so the field
        /// must already hold a list, since Search_For_Registry_Value adds to it without a null
        /// check. A subkey that fails to open or read throws inside the try and is skipped, so the
        /// scan continues. Keys with children and leaf keys both have their own values checked.
        /// </summary>
        public List<string> Search_For_Registry_Keys(RegistryKey registryKey, string searchValue)
        {
            if (registryKey.SubKeyCount > 0)
            {
                string[] subKeyNames = registryKey.GetSubKeyNames();
                foreach (string subKeyName in subKeyNames)
                {
                    try
                    {
                        if (registryKey.OpenSubKey(subKeyName).SubKeyCount > 0)
                        {
                            // The recursive call's return value is ignored because its matches are
                            // already added to the shared list.
                            Search_For_Registry_Keys(registryKey.OpenSubKey(subKeyName), searchValue);
                            Search_For_Registry_Value(registryKey.OpenSubKey(subKeyName), searchValue);
                        }
                        else
                        {
                            databasePaths = Search_For_Registry_Value(registryKey.OpenSubKey(subKeyName), searchValue);
                        }
                    }
                    catch (Exception) { }
                }
            }
            else
            {
                databasePaths = Search_For_Registry_Value(registryKey, searchValue);
            }
            return databasePaths;
        }

        /// <summary>
        /// Adds each value name, not its data, that contains searchValue, ignoring case; for
        /// example a value named D:\App\BELRILIN.MDB matches Belrilin.mdb. Duplicates are not
        /// removed.
        /// </summary>
        public List<string> Search_For_Registry_Value(RegistryKey subKey, string searchValue)
        {
            if (subKey.ValueCount > 0)
            {
                string[] subValueNames = subKey.GetValueNames();
                foreach (string subValueName in subValueNames)
                {
                    if (subValueName.ToLower().Contains(searchValue.ToLower()))
                    {
                        databasePaths.Add(subValueName);
                    }
                }
            }
            return databasePaths;
        }

        /// <summary>
        /// Keeps only paths that exist as files right now and records their creation and last-write
        /// times, so names that are not file paths drop out here.
        /// </summary>
        public List<DatabaseFileInfo> GetDatabaseFileList(List<string> databasePaths)
        {
            List<DatabaseFileInfo> databaseList = new List<DatabaseFileInfo>();
            DatabaseFileInfo databaseFileInfo;
            foreach (string databasePath in databasePaths)
            {
                if (File.Exists(databasePath))
                {
                    databaseFileInfo = new DatabaseFileInfo();
                    databaseFileInfo.DatabasePath = databasePath;
                    databaseFileInfo.CreatedDate = File.GetCreationTime(databasePath);
                    databaseFileInfo.ModifiedDate = File.GetLastWriteTime(databasePath);
                    databaseList.Add(databaseFileInfo);
                }
            }
            return databaseList;
        }

        public string GetLatestDatabasePath(List<DatabaseFileInfo> databaseList)
        {
            // Sorts by creation time, not modification time. The sort is stable, so on a tie the
            // earlier entry in the list wins. An empty list makes FirstOrDefault return null, and
            // the method then returns an empty string.
            var latestDatabaseFileInfo = databaseList.OrderByDescending(data => data.CreatedDate).ToList().FirstOrDefault();
            string databasePath = latestDatabaseFileInfo != null ? latestDatabaseFileInfo.DatabasePath.ToString().Trim() : string.Empty;
            return databasePath;
        }

    }
}
