/*
 * Finds the path of the database file by searching the Windows registry under HKEY_LOCAL_MACHINE.
 * GetLatestDatabase first reads the values of Software\HealthCoach, treating each value's data as
 * a file path. Only if that key is absent does it walk Software recursively, collecting value
 * names that contain the database file name. It then keeps the names that exist as files and picks
 * the one with the newest creation time. The search methods append to the shared databasePaths
 * list, so GetLatestDatabase must initialise it before they run. An empty string is returned when
 * nothing is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;

namespace Belrilin.HealthCoach.Data
{
    public class DatabaseFileRepository
    {

        #region Local Variables
        /// <summary>
        /// Variable to assign PreviousDatabase FileName
        /// </summary>
        public string databaseName = "Belrilin.mdb";

        /// <summary>
        /// Variable to hold the list of Previous Database file Paths
        /// </summary>
        private List<string> databasePaths;
        #endregion

        #region Methods
        /// <summary>
        /// Method to assign latest Database path
        /// </summary>
        /// <returns>string</returns>
        public string GetLatestDatabase()
        {
            // Resetting the shared list here stops paths from an earlier call from accumulating.
            // It also gives the search methods a non-null list to Add to.
            databasePaths = new List<string>();
            List<DatabaseFileInfo> databaseList = new List<DatabaseFileInfo>();
            string currentDatabaseFilePath = string.Empty;
            RegistryKey registryKeys = Registry.LocalMachine.OpenSubKey(@"Software\HealthCoach", false);
            if (registryKeys != null)
            {
                if (registryKeys.ValueCount > 0)
                {
                    // The loop never breaks, so the last value, in GetValueNames order, whose data
                    // names an existing file wins.
                    foreach (string valueName in registryKeys.GetValueNames())
                    {
                        if (File.Exists(registryKeys.GetValue(valueName).ToString()))
                        {
                            currentDatabaseFilePath = registryKeys.GetValue(valueName).ToString();
                        }
                    }
                }
            }
            else
            {
                // This fallback runs only when the HealthCoach key is missing. If the key exists
                // but none of its values points to a file, the method returns an empty string
                // without searching further.
                RegistryKey localMachine = Registry.LocalMachine.OpenSubKey(@"Software\", false);
                if (localMachine != null)
                    databasePaths = Search_For_Registry_Keys(localMachine, databaseName);
                if (databasePaths != null && databasePaths.Count > 0)
                    databaseList = GetDatabaseFileList(databasePaths);
                if (databaseList != null && databaseList.Count > 0)
                    currentDatabaseFilePath = GetLatestDatabasePath(databaseList);
            }
            return currentDatabaseFilePath;
        }

        /// <summary>
        /// Method to assign value of the search key stored in registry 
        /// </summary>
        /// <param name="registryKey"></param>
        /// <param name="searchValue"></param>
        /// <returns></returns>
        public List<string> Search_For_Registry_Keys(RegistryKey registryKey, string searchValue)
        {
            // Depth-first walk: for each subkey, its values are scanned and then its own subkeys.
            // Any exception while opening or reading one subkey, such as a null from OpenSubKey or
            // denied access, is swallowed and the walk moves to the next one. The recursive call's
            // return value is ignored, but its matches still land in the shared list.
            if (registryKey.SubKeyCount > 0)
            {
                foreach (string subKeyName in registryKey.GetSubKeyNames())
                {
                    try
                    {
                        if (registryKey.OpenSubKey(subKeyName).SubKeyCount > 0)
                        {
                            databasePaths = Search_For_Registry_Value(registryKey.OpenSubKey(subKeyName), searchValue);
                            Search_For_Registry_Keys(registryKey.OpenSubKey(subKeyName), searchValue);
                        }
                        else
                        {
                            databasePaths = Search_For_Registry_Value(registryKey.OpenSubKey(subKeyName), searchValue);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else { databasePaths = Search_For_Registry_Value(registryKey, searchValue); }
            return databasePaths;
        }

        /// <summary>
        /// Get data of file path from registry if contains value
        /// </summary>
        /// <param name="subKey"></param>
        /// <param name="searchValue"></param>
        public List<string> Search_For_Registry_Value(RegistryKey subKey, string searchValue)
        {
            if (subKey.ValueCount > 0)
            {
                foreach (string valueName in subKey.GetValueNames())
                {
                    // Matches on the value name, not the value data, case-insensitively. Only
                    // names that are full file paths survive the later File.Exists check.
                    if (valueName.ToLower().Contains(searchValue.ToLower()))
                    {
                        databasePaths.Add(valueName);
                    }
                }
            }
            return databasePaths;
        }

        /// <summary>
        /// Method to get the list of file details(Path, created and modified date) using its path
        /// </summary>
        /// <param name="databasePaths"></param>
        /// <returns></returns>
        public List<DatabaseFileInfo> GetDatabaseFileList(List<string> databasePaths)
        {
            // Paths that do not exist on disk are dropped, and duplicates are kept. The returned
            // list can be empty.
            List<DatabaseFileInfo> databaseList = new List<DatabaseFileInfo>();
            DatabaseFileInfo databaseFileInfo;
            foreach (string path in databasePaths)
            {
                if (File.Exists(path))
                {
                    databaseFileInfo = new DatabaseFileInfo();
                    databaseFileInfo.DatabasePath = path;
                    databaseFileInfo.CreatedDate = File.GetCreationTime(path);
                    databaseFileInfo.ModifiedDate = File.GetLastWriteTime(path);
                    databaseList.Add(databaseFileInfo);
                }
            }
            return databaseList;
        }

        /// <summary>
        /// Method to assign Latest path of Database file.
        /// </summary>
        /// <param name="databaseList"></param>
        /// <returns></returns>
        public string GetLatestDatabasePath(List<DatabaseFileInfo> databaseList)
        {
            string filePath = string.Empty;
            // Sorts by creation time, newest first, and takes the head. With equal times the
            // earlier list entry wins because the sort is stable. An empty list would make
            // FirstOrDefault return null and throw here, which is why GetLatestDatabase only calls
            // this when the count is above zero.
            filePath = databaseList.OrderByDescending(data => data.CreatedDate).ToList().FirstOrDefault().DatabasePath.ToString();
            return filePath;
        }
        #endregion
    }
}
