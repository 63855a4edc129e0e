using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Belrilin.HealthCoach.Core.Enums;
using Xunit;

namespace HealthCoach.Tests.Resources
{
    // Each culture dictionary of the client, read as XML, must hold every key the client's code
    // and XAML name, and the keys the code builds at run time from enum and device names.
    public class ResourceKeysTests
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static string ClientSources([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", "..", "..", "005_BelrilinHealthCoachClient", "src"));
        }

        private static IEnumerable<string> Files(string pattern)
        {
            return Directory.GetFiles(ClientSources(), pattern, SearchOption.AllDirectories);
        }

        private static IEnumerable<string> Matches(string pattern, string files)
        {
            return Files(files).SelectMany(f => Regex.Matches(File.ReadAllText(f), pattern).Cast<Match>().Select(m => m.Groups[1].Value));
        }

        private static IEnumerable<string> DefinedKeys(string file)
        {
            return XDocument.Load(file).Descendants().Select(e => (string)e.Attribute(Xaml + "Key")).Where(k => k != null);
        }

        private static bool IsCultureFile(string file)
        {
            return Regex.IsMatch(Path.GetFileName(file), @"^[a-z]{2}-[A-Z]{2}\.xaml$");
        }

        [Theory]
        [InlineData("en-US")]
        [InlineData("de-DE")]
        [InlineData("fr-FR")]
        [InlineData("it-IT")]
        [InlineData("es-ES")]
        public void CultureDictionaryHoldsEveryKeyTheClientReads(string culture)
        {
            var named = Matches(@"Resources\[\s*""([^""]+)""\s*\]", "*.cs")
                .Concat(Matches(@"FindResource\(\s*""([^""]+)""\s*\)", "*.cs"))
                .Concat(Matches(@"Resources\[\s*Core\.Enums\.ExcelExportPageName\.(\w+)\.ToString\(\)\s*\]", "*.cs"))
                .Concat(Matches(@"\{(?:Dynamic|Static)Resource\s+([^}\s,]+)\s*\}", "*.xaml"));
            // Device names are the Devices members but the glucose meters' mg/dL ones, whose rows have the mmol/L name.
            var built = Enum.GetNames(typeof(Devices)).Where(n => !n.EndsWith("_mgdL"))
                .Concat(Enum.GetNames(typeof(DeviceClassName)))
                .Concat(Enum.GetNames(typeof(GlucoseTimeBlocks)))
                .Concat(Enum.GetNames(typeof(TimePeriod)).Select(n => "PatientDetail_CHK_" + n));
            // Styles, converters, images and local resources live in the client's other XAML files.
            var elsewhere = Files("*.xaml").Where(f => !IsCultureFile(f)).SelectMany(DefinedKeys);
            var defined = new HashSet<string>(DefinedKeys(Path.Combine(ClientSources(), "Resources", culture + ".xaml")).Concat(elsewhere));

            Assert.Empty(named.Concat(built).Distinct().Where(k => !defined.Contains(k)).OrderBy(k => k));
        }
    }
}
