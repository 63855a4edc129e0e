using System;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Data;

namespace Belrilin.HealthCoach.Service
{
    /// <summary>
    /// Settings Service
    /// </summary>
    public class SettingsService
    {
        /// <summary>
        /// Method to Select General Setting
        /// </summary>
        /// <returns>Object of Setting</returns>
        public Settings SelectSettings()
        {
            // Each call creates its own repository, so this service holds no state between calls.
            SettingsRepository settingsRepository = new SettingsRepository();
            return settingsRepository.SelectSettings();

        }

        /// <summary>
        /// This is to get the application version.
        /// </summary>
        /// <returns>version </returns>
        public string GetApplicationVersion()
        {
            SettingsRepository settingsRepository = new SettingsRepository();
            return settingsRepository.GetApplicationVersion();
        }

        /// <summary>
        /// Service Method to Update Settings
        /// </summary>
        /// <returns>Result of the update</returns>
        public int UpdateSettings(Settings settings)
        {
            SettingsRepository settingsRepository = new SettingsRepository();
            return settingsRepository.UpdateSettings(settings);
        }

        /// <summary>
        /// Service method to SelectHealthVaultURLs based on region selected.
        /// </summary>
        /// <returns>Object of HVOnlineStorage</returns>
        public HVOnlineStorage GetHealthVaultURLsOfSelectedRegion()
        {
            SettingsRepository settingsRepository = new SettingsRepository();
            // The insert of a new patient relies on this returning an object, and reads both of
            // its addresses to decide whether the region's addresses are written.
            return settingsRepository.GetHealthVaultURLsOfSelectedRegion();
        }
    }
}
