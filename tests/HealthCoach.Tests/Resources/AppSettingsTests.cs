/*
 * Scans the C# sources under the repository's top-level folders whose names start with 0 for
 * literal AppSettings["key"] reads, and fails when any key read that way is missing from the
 * client's App.config appSettings section.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace HealthCoach.Tests.Resources
{
    // HealthCoach.exe.config (005's App.config, also this test project's config) must hold every
    // appSettings key that the parts' sources read.
    public class AppSettingsTests
    {
        /// <summary>
        /// CallerFilePath supplies this file's build-time path, and three levels up from its folder
        /// is the repository root, so the sources must be on disk when the test runs.
        /// </summary>
        private static string Root([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", ".."));
        }

        [Fact]
        public void ConfigHoldsEveryAppSettingThePartsRead()
        {
            string root = Root();
            var read = Directory.GetDirectories(root, "0*")
                .SelectMany(d => Directory.GetFiles(d, "*.cs", SearchOption.AllDirectories))
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"AppSettings\[\s*""([^""]+)""\s*\]").Cast<Match>())
                .Select(m => m.Groups[1].Value)
                .Distinct();
            var config = XDocument.Load(Path.Combine(root, "005_BelrilinHealthCoachClient", "src", "App.config"));
            var keys = config.Root.Element("appSettings").Elements("add").Select(e => (string)e.Attribute("key"));

            Assert.Empty(read.Except(keys).OrderBy(k => k));
        }
    }
}
