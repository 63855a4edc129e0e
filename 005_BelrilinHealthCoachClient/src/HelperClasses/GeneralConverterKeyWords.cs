namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Keywords the XAML passes as ConverterParameter to tell the common converter which
    /// conversion to apply.
    /// </summary>
    public static class GeneralConverterKeyWords
    {
        public const string GlucoseModuleColorConverter = "GlucoseModuleColorConverter";
    }
}
