/*
 * Holds one row of display and unit preferences as plain properties over private backing fields,
 * with no validation. Unset values keep the type defaults: null strings, false and 0.
 */
using System;

namespace DataMigration
{
    public class Settings
    {
        #region properties

        private int _SettingID;
        public int SettingID
        {
            get { return _SettingID; }
            set { _SettingID = value; }
        }

        private string _DateFormat;
        public string DateFormat
        {
            get { return _DateFormat; }
            set { _DateFormat = value; }
        }

        private string _TimeFormat;
        public string TimeFormat
        {
            get { return _TimeFormat; }
            set { _TimeFormat = value; }
        }

        /// <summary>
        /// Is24Hours and TimeFormat describe the same choice. InitializeSettingsTable sets both
        /// together, but nothing in this class keeps them in step.
        /// </summary>
        private bool _Is24Hours;
        public bool Is24Hours
        {
            get { return _Is24Hours; }
            set { _Is24Hours = value; }
        }

        private string _MetricFormat;
        public string MetricFormat
        {
            get { return _MetricFormat; }
            set { _MetricFormat = value; }
        }

        private string _Language;
        public string Language
        {
            get
            {
                return _Language;
            }
            set
            {
                _Language = value;
            }
        }

        /// <summary>
        /// UpdateSettings writes neither this flag nor SettingID nor Is24Hours, so none of them
        /// reaches the stored row through that method.
        /// </summary>
        private bool _IsAutomaticUpdateCheck;
        public bool IsAutomaticUpdateCheck
        {
            get { return _IsAutomaticUpdateCheck; }
            set { _IsAutomaticUpdateCheck = value; }
        }
        

        /// <summary>
        /// UpdateSettings stores this value in the column named Vesrion.
        /// </summary>
        private string _Version;
        public string Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        #endregion
    }
}
