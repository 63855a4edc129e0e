/*
 * Tests two installer actions. SetupLanguageTests put their own template, preset with Swedish
 * values, into the fixed common-data location. They check that a known language code writes that
 * language's date, time, unit and language settings with version 1.3, and that an unknown code
 * only appends to the log. ChangeConfigurationTests copy this assembly's config as the new program
 * config. They check that a saved Configuration.xml from the old folder overrides only keys the
 * new config already has.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using DataMigration;
using Xunit;

namespace HealthCoach.Tests.Migration
{
    // InitializeSettingsTableBySetupLanguage writes the template at its fixed place,
    // CommonApplicationData\HealthCoach\Database\Belrilin.mdb (/usr/share under Mono): each test
    // puts a fresh one there, and a file that was there before is put back afterwards.
    public class SetupLanguageTests : IDisposable
    {
        private const string Query = "select DateFormat, TimeFormat, MetricFormat, Vesrion, [Language] from Settings";
        private static readonly string template = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "HealthCoach", "Database", "Belrilin.mdb");
        private static readonly string log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HealthCoach", "Logs", "Settings initialization.txt");
        /// <summary>
        /// A unique name beside the template, so that a file already there can be set aside and put
        /// back.
        /// </summary>
        private readonly string saved = template + "." + Guid.NewGuid().ToString("N");

        public SetupLanguageTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(template));
            if (File.Exists(template))
                File.Move(template, saved);
            // The preset values differ from every expected result, so a write that didn't happen
            // would show up.
            DataMigrationTests.NewDatabase(template, "UPDATE Settings SET DateFormat = 'yyyy-MM-dd', [Language] = 'sv-SE';");
        }

        public void Dispose()
        {
            File.Delete(template);
            if (File.Exists(saved))
                File.Move(saved, template);
        }

        [Theory]
        [InlineData("1033", "MM/dd/yyyy 12-hours Imperial 1.3 en-US")]
        [InlineData("1031", "dd.MM.yyyy 24-hours Metric 1.3 de-DE")]
        [InlineData("3082", "dd/MM/yyyy 24-hours Metric 1.3 es-ES")]
        public void SetupLanguage_GivesTheTemplateItsSettings(string lcid, string settings)
        {
            new InitializeSettingsTable().InitializeSettingsTableBySetupLanguage(lcid);

            Assert.Equal(settings, DataMigrationTests.Rows(template, Query).Single());
        }

        [Theory]
        [InlineData("abc")]
        [InlineData("999999")]
        [InlineData("9")] // "en", a language without a region
        public void UnknownLanguageCode_IsLoggedAndTheSettingsStay(string lcid)
        {
            string before = DataMigrationTests.Rows(template, Query).Single();
            // Only what the call appends is checked, so entries from earlier runs don't matter.
            long logged = File.Exists(log) ? new FileInfo(log).Length : 0;

            new InitializeSettingsTable().InitializeSettingsTableBySetupLanguage(lcid);

            Assert.Equal(before, DataMigrationTests.Rows(template, Query).Single());
            // Each new entry opens with a line of equals signs.
            Assert.StartsWith("=====", File.ReadAllText(log).Substring((int)logged));
        }
    }

    public class ChangeConfigurationTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "config-" + Guid.NewGuid().ToString("N"));

        public ChangeConfigurationTests() => Directory.CreateDirectory(Path.Combine(dir, "old", "Configuration"));

        public void Dispose() => Directory.Delete(dir, true);

        [Theory]
        [InlineData(true, "2500")]
        [InlineData(false, "1000")]
        public void SavedValues_ReplaceTheMatchingKeysOfTheNewConfig(bool saved, string timeout)
        {
            string config = Path.Combine(dir, "HealthCoach.exe.config");
            // The test assembly's own config supplies the keys, including a reply timeout of 1000
            // ms.
            File.Copy(typeof(ChangeConfigurationTests).Assembly.Location + ".config", config);
            if (saved)
                File.WriteAllText(Path.Combine(dir, "old", "Configuration", "Configuration.xml"),
                    "<configuration><appSettings><add key=\"ResponseTimeoutInMilliSeconds\" value=\"2500\" /><add key=\"NoSuchKey\" value=\"x\" /></appSettings></configuration>");

            // The argument is the new program folder and the old install folder, joined by a star.
            global::DataMigration.DataMigration.changeConfiguration(dir + "/*" + Path.Combine(dir, "old"));

            var settings = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = config }, ConfigurationUserLevel.None).AppSettings.Settings;
            Assert.Equal(timeout, settings["ResponseTimeoutInMilliSeconds"].Value);
            // A key the new config lacks is not added, and Version is set to 1.3 whether or not
            // anything was saved.
            Assert.Null(settings["NoSuchKey"]);
            Assert.Equal("1.3", settings["Version"].Value);
        }
    }
}
