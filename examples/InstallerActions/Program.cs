// The installer's part of an install: its custom actions hand 002 the paths and the setup
// language they know, in these three calls.
using System;

namespace InstallerActions
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 6)
            {
                Console.Error.WriteLine(@"usage: InstallerActions <folder>\Database\Belrilin.mdb <template> <true|false> <application folder>\ <old installation folder> <setup language LCID>");
                return 1;
            }
            DataMigration.DataMigration.DoDataMigration(args[0] + "*" + args[1] + "*" + args[2]);
            DataMigration.DataMigration.changeConfiguration(args[3] + "*" + args[4]);
            new DataMigration.InitializeSettingsTable().InitializeSettingsTableBySetupLanguage(args[5]);
            return 0;
        }
    }
}
