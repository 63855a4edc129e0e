/*
 * Runs the install-time steps. DoDataMigration picks the old database from the registry, or else
 * the live path, and copies the template into a Temp copy. It optionally exports the old data into
 * that copy, then calls ReplaceDatabase. changeConfiguration copies setting values from a
 * Configuration.xml into HealthCoach.exe.config by matching keys.
 */
using System;
using System.Data;
using System.IO;
using System.Data.OleDb;
using Microsoft.Win32;
using System.Threading;

namespace DataMigration
{
    public class DataMigration
    {
        /// <summary>
        /// Expects "livePath*templatePath*flag" split on '*'; fewer than three parts throws, and
        /// every failure is passed on to the caller.
        /// </summary>
        public static void DoDataMigration(string installationPath)
        {
            try
            {
                DataMigrationRepository dataMigrationRepository = new DataMigrationRepository();
                string[] installationPaths = installationPath.Split('*');


                // The third part is the migration flag; only the exact lowercase string "true"
                // triggers the export below.
                string databaseMigration = installationPaths[2];
                DatabaseFileRepository databaseFileRepository = new DatabaseFileRepository();
                // An empty result from the registry search falls back to the live database path,
                // so the old and live paths can name the same file.
                string oldDatabasePath = databaseFileRepository.GetLatestDatabase();
                if (oldDatabasePath.Trim().Equals(string.Empty))
                    oldDatabasePath = installationPaths[0];
                // The working copy goes under Temp\ beside Database\; if the path does not contain
                // "Database\Belrilin.mdb", newDatabasePath equals the live path.
                string newDatabasePath = installationPaths[0].Replace(@"Database\Belrilin.mdb", @"Temp\Belrilin.mdb");
                if (!Directory.Exists(installationPaths[0].Replace(@"Database\Belrilin.mdb", @"Temp\")))
                    Directory.CreateDirectory(installationPaths[0].Replace(@"Database\Belrilin.mdb", @"Temp\"));
                // Copy without overwrite throws IOException if a Temp copy remains from an earlier
                // run, and the catch passes it on.
                File.Copy(installationPaths[1], newDatabasePath);
                if (databaseMigration == "true")
                    dataMigrationRepository.ExportAccessData(Thread.CurrentThread.CurrentCulture, oldDatabasePath, installationPaths[0], newDatabasePath, "DataMigrationMode");
                // Runs whether or not the export ran.
                dataMigrationRepository.ReplaceDatabase(installationPaths[0], newDatabasePath, oldDatabasePath);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Input is "appDir*newDir". appDir is joined directly to the file name, so it needs a
        /// trailing separator.
        /// </summary>
        public static void changeConfiguration(string installationPath)
        {
            DataSet appSettings = new DataSet();
            DataSet s1 = new DataSet();
            string[] installationPaths = installationPath.Split('*');
            string newPath = installationPaths[1];
            string appConfigurationPath = installationPaths[0] + "HealthCoach.exe.config";
            if (Directory.Exists(newPath + "\\Configuration\\"))
            {

                string configFilePath = newPath + "\\Configuration\\Configuration.xml";
                if (File.Exists(configFilePath))
                {
                    appSettings.ReadXml(configFilePath);
                    s1.ReadXml(appConfigurationPath);
                    // DataSet.ReadXml turns each add element's key and value attributes into a row
                    // of table "add". For every key in Configuration.xml, the matching row in the
                    // app config gets its value. Keys found only in Configuration.xml are not
                    // added, and the comparison is case-sensitive.
                    for (int i = 0; i < appSettings.Tables["add"].Rows.Count; i++)
                    {
                        for (int j = 0; j < s1.Tables["add"].Rows.Count; j++)
                            if (appSettings.Tables["add"].Rows[i]["key"].ToString().CompareTo(s1.Tables["add"].Rows[j]["key"].ToString()) == 0)
                                s1.Tables["add"].Rows[j]["value"] = appSettings.Tables["add"].Rows[i]["value"].ToString();
                    }
                    // Written back only when Configuration.xml exists; WriteXml rewrites the whole
                    // file from the DataSet's contents.
                    s1.WriteXml(appConfigurationPath);
                }
            }
        }
    }
}
