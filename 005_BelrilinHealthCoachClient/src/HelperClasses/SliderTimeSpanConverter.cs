using Belrilin.HealthCoach.Core;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Turns a time slider value (minutes since midnight) into the time text of the user's time
    /// format.
    /// </summary>
    public class SliderTimeSpanConverter
    {
        public string ConvertToTimeString(double sliderValue)
        {
            return System.DateTime.Today.Add(HelperMethods.GetTimeSpanFromSliderValues(sliderValue)).ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo);
        }
    }
}
