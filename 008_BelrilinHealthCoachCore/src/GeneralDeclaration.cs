/*
 * Holds application-wide state as public static fields on one class: culture names, log file
 * names, time-of-day and meal windows, glucose target strings, value limits, font sizes, file
 * paths and a connection string template, plus selections and cached lists that other code reads
 * and overwrites. The static initializers run once, top to bottom, the first time any static
 * member is touched. A missing or malformed required setting therefore fails then with a
 * TypeInitializationException, and every later access to the class fails the same way for the rest
 * of the process. Values taken from the clock, the disk or the thread culture are fixed at that
 * first access. Nothing here guards concurrent access to the shared fields or lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Belrilin.HealthCoach.Core.Entity;
using System.Globalization;
using System.Configuration;
using Microsoft.Win32;
using System.Drawing.Printing;

namespace Belrilin.HealthCoach.Core
{
    /// <summary>
    /// Every member but one is static and shared, so a value written through any code path is what
    /// every other reader sees next.
    /// </summary>
    public class GeneralDeclaration
    {
        #region General
        public static string germanCulture = "de-DE";
        public static string englishCulture = "en-US";
        /// <summary>
        /// CurrentAppCulture and CurrentAppCultureInfo are separate fields that both start as
        /// en-US; nothing here keeps them in step, so code that changes one has to set the other
        /// itself.
        /// </summary>
        public static string CurrentAppCulture = "en-US";
        public static string frenchCulture = "fr-FR";
        public static string italianCulture = "it-IT";
        public static string spanishCulture = "es-ES";
        /// <summary>
        /// Created with useUserOverride set to false, so a user's regional overrides for en-US are
        /// ignored and formatting with these objects uses the culture's default settings.
        /// </summary>
        public static CultureInfo CurrentAppCultureInfo = new CultureInfo("en-US", false);
        public static CultureInfo englishCultureInfo = new System.Globalization.CultureInfo("en-US", false);
        /// <summary>
        /// UserMachineCultureInfo and startupCultureInfo have no initializer and stay null until
        /// code elsewhere assigns them.
        /// </summary>
        public static CultureInfo UserMachineCultureInfo;
        public static CultureInfo startupCultureInfo;
        public static Settings settings = new Settings();
        public static string dataTransferErrorLogFileName = "DataTransferErrorLog.txt";
        public static string applicationErrorLogFileName = "ApplicationErrorLog.txt";
        public static string excelErrorLogFileName = "ExcelExportLog.txt";
        /// <summary>
        /// These read the RegistryName keys, while the driver file names further down come from the
        /// BMDriverName and GLDriverName keys, so a driver's registry name and its file name are
        /// configured separately. AppSettings gives null for an absent key, and these lines do not
        /// dereference it, so a missing key leaves the field null instead of failing type
        /// initialization.
        /// </summary>
        public static string BMDriverName = ConfigurationManager.AppSettings["BMDriverRegistryName"];
        public static string GLDriverName = ConfigurationManager.AppSettings["GLDriverRegistryName"];
        /// <summary>
        /// One StringBuilder shared by every caller; text appended anywhere accumulates here until
        /// other code reads or clears it.
        /// </summary>
        public static StringBuilder logContent = new StringBuilder();
        public static bool quitApplicationFromMainForm = true;
        /// <summary>
        /// The day is split into four inclusive windows at minute precision: morning 05:00 to
        /// 09:00, day time 09:01 to 17:59, evening 18:00 to 20:00 and night 20:01 to 04:59. Each
        /// end sits one minute before the next start, so a time with seconds past an end, such as
        /// 09:00:30, lies after morning's end and before day time's start.
        /// </summary>
        public static TimeSpan morningStartTime = new TimeSpan(5, 0, 0);
        public static TimeSpan morningEndTime = new TimeSpan(9, 0, 0);
        public static TimeSpan dayTimeStartTime = new TimeSpan(9, 1, 0);
        public static TimeSpan dayTimeEndTime = new TimeSpan(17, 59, 0);
        public static TimeSpan eveningStartTime = new TimeSpan(18, 0, 0);
        public static TimeSpan eveningEndTime = new TimeSpan(20, 0, 0);
        public static TimeSpan nightStartTime = new TimeSpan(20, 1, 0);
        /// <summary>
        /// Night wraps past midnight: its end (04:59) is less than its start (20:01), so a single
        /// start &lt;= t &lt;= end test never matches. A time such as 23:00 or 03:00 only falls in
        /// night when the range is checked as two pieces, 20:01 up to midnight and midnight up to
        /// 04:59.
        /// </summary>
        public static TimeSpan nightEndTime = new TimeSpan(4, 59, 0);
        public static bool IsSelectUser = false;
        /// <summary>
        /// The per-language home page fields follow the same null-on-missing rule as the driver
        /// names, since their values are not dereferenced here.
        /// </summary>
        public static string homePageURL = ConfigurationManager.AppSettings["HomePageURL"];
        public static string homePageGermanURL = ConfigurationManager.AppSettings["HomePageGermanURL"];
        public static string homePageFrenchURL = ConfigurationManager.AppSettings["HomePageFrenchURL"];
        public static string homePageItalianURL = ConfigurationManager.AppSettings["HomePageItalianURL"];
        public static string homePageSpanishURL = ConfigurationManager.AppSettings["HomePageSpanishURL"];
        public static string homePageMedicalURL = string.Empty;
        public static string homePageMedicalGermanURL = string.Empty;
        /// <summary>
        /// String concatenation treats a null operand as empty, so with Version missing the result
        /// is just UpdateUrl, and with both keys missing it is an empty string, not null.
        /// </summary>
        public static string updateURL = ConfigurationManager.AppSettings["UpdateUrl"] + ConfigurationManager.AppSettings["Version"];
        public static string operationManualName = ConfigurationManager.AppSettings["OperationManual"];
        public static string quickStartGuide = ConfigurationManager.AppSettings["QuickStartGuide"];
        public static int RequestTimeout = 5000;
        public static string desktopIcon = "Desktop.ico";
        public static string bpdriverFileName = ConfigurationManager.AppSettings["BMDriverName"];
        public static string gldriverFileName = ConfigurationManager.AppSettings["GLDriverName"];

        #endregion

        #region Member Variables
        /// <summary>
        /// The only instance field: it is reached through a GeneralDeclaration object, so each
        /// instance carries its own flag, unlike everything else in the class.
        /// </summary>
        public bool loadUserDeviceSetting = false;
        /// <summary>
        /// A Patient is created at type initialization, so this reference is non-null until code
        /// assigns null, and edits made through it are seen by all readers.
        /// </summary>
        public static Patient currentPatientDetails = new Patient();
        public static Guid currentUserApplicationID = new Guid();
        public static string showStressLevel = string.Empty;
        public static int iDays = 7;
        public static int chartVisibilityDays = 1400;
        public static string dateSearchCriteria = string.Empty;
        public static bool blnLayoutUpdate = true;

        /// <summary>
        /// The image paths begin with a forward slash and use backslashes as separators; a file
        /// name is appended directly, so deviceImagePath + "x.png" gives "/Images\Devices\x.png".
        /// </summary>
        public static string defaultImagePath = "/Images\\";
        public static Enums.DeviceClassName currentSelectedDeviceClass;
        public static string deviceImagePath = "/Images\\Devices\\";
        public static Enums.TabControlCatagory currentSelectedTabCategory;
        public static bool alreadySavedPassword = false;
        /// <summary>
        /// Equal to typeof(TextBlock).FullName, so it can be compared with a control's
        /// GetType().FullName.
        /// </summary>
        public static string TEXTBLOCK_FULLNAME = "System.Windows.Controls.TextBlock";
        public static string CHANGES_DISCARD = string.Empty;
        #region Breakfast Time
        /// <summary>
        /// Each meal window comes from a setting of hours, minutes and seconds separated by commas:
        /// "6,30,0" splits into three parts and the next line builds 06:30:00 from them. The array
        /// must stay above its TimeSpan because initializers run in textual order; moved below, the
        /// TimeSpan would index a null array. A missing key throws on ToString, fewer than three
        /// parts throws IndexOutOfRangeException and a non-numeric part throws FormatException,
        /// each failing type initialization.
        /// </summary>
        public static string[] lstPreBreakfastStartTime = ConfigurationManager.AppSettings["PreBreakfastStartTime"].ToString().Split(',');
        /// <summary>
        /// Parts after the third are ignored, and the TimeSpan constructor accepts values beyond a
        /// clock face, so "25,0,0" yields one day and one hour rather than an error.
        /// </summary>
        public static TimeSpan PreBreakfastStartTime = new TimeSpan(Convert.ToInt32(lstPreBreakfastStartTime[0]), Convert.ToInt32(lstPreBreakfastStartTime[1]), Convert.ToInt32(lstPreBreakfastStartTime[2]));
        public static string[] lstPreBreakfastEndTime = ConfigurationManager.AppSettings["PreBreakfastEndTime"].ToString().Split(',');
        public static TimeSpan PreBreakfastEndTime = new TimeSpan(Convert.ToInt32(lstPreBreakfastEndTime[0]), Convert.ToInt32(lstPreBreakfastEndTime[1]), Convert.ToInt32(lstPreBreakfastEndTime[2]));
        public static string[] lstPostBreakfastStartTime = ConfigurationManager.AppSettings["PostBreakfastStartTime"].ToString().Split(',');
        public static TimeSpan PostBreakfastStartTime = new TimeSpan(Convert.ToInt32(lstPostBreakfastStartTime[0]), Convert.ToInt32(lstPostBreakfastStartTime[1]), Convert.ToInt32(lstPostBreakfastStartTime[2]));
        public static string[] lstPostBreakfastEndTime = ConfigurationManager.AppSettings["PostBreakfastEndTime"].ToString().Split(',');
        public static TimeSpan PostBreakfastEndTime = new TimeSpan(Convert.ToInt32(lstPostBreakfastEndTime[0]), Convert.ToInt32(lstPostBreakfastEndTime[1]), Convert.ToInt32(lstPostBreakfastEndTime[2]));
        #endregion

        #region Lunch Time
        /// <summary>
        /// The lunch, dinner and bed time pairs use the same parse pattern, ordering rule and
        /// failure cases as the breakfast pairs.
        /// </summary>
        public static string[] lstPreLunchStartTime = ConfigurationManager.AppSettings["PreLunchStartTime"].ToString().Split(',');
        public static TimeSpan PreLunchStartTime = new TimeSpan(Convert.ToInt32(lstPreLunchStartTime[0]), Convert.ToInt32(lstPreLunchStartTime[1]), Convert.ToInt32(lstPreLunchStartTime[2]));
        public static string[] lstPreLunchEndTime = ConfigurationManager.AppSettings["PreLunchEndTime"].ToString().Split(',');
        public static TimeSpan PreLunchEndTime = new TimeSpan(Convert.ToInt32(lstPreLunchEndTime[0]), Convert.ToInt32(lstPreLunchEndTime[1]), Convert.ToInt32(lstPreLunchEndTime[2]));
        public static string[] lstPostLunchStartTime = ConfigurationManager.AppSettings["PostLunchStartTime"].ToString().Split(',');
        public static TimeSpan PostLunchStartTime = new TimeSpan(Convert.ToInt32(lstPostLunchStartTime[0]), Convert.ToInt32(lstPostLunchStartTime[1]), Convert.ToInt32(lstPostLunchStartTime[2]));
        public static string[] lstPostLunchEndTime = ConfigurationManager.AppSettings["PostLunchEndTime"].ToString().Split(',');
        public static TimeSpan PostLunchEndTime = new TimeSpan(Convert.ToInt32(lstPostLunchEndTime[0]), Convert.ToInt32(lstPostLunchEndTime[1]), Convert.ToInt32(lstPostLunchEndTime[2]));
        #endregion

        #region Dinner Time
        public static string[] lstPreDinnerStartTime = ConfigurationManager.AppSettings["PreDinnerStartTime"].ToString().Split(',');
        public static TimeSpan PreDinnerStartTime = new TimeSpan(Convert.ToInt32(lstPreDinnerStartTime[0]), Convert.ToInt32(lstPreDinnerStartTime[1]), Convert.ToInt32(lstPreDinnerStartTime[2]));
        public static string[] lstPreDinnerEndTime = ConfigurationManager.AppSettings["PreDinnerEndTime"].ToString().Split(',');
        public static TimeSpan PreDinnerEndTime = new TimeSpan(Convert.ToInt32(lstPreDinnerEndTime[0]), Convert.ToInt32(lstPreDinnerEndTime[1]), Convert.ToInt32(lstPreDinnerEndTime[2]));
        public static string[] lstPostDinnerStartTime = ConfigurationManager.AppSettings["PostDinnerStartTime"].ToString().Split(',');
        public static TimeSpan PostDinnerStartTime = new TimeSpan(Convert.ToInt32(lstPostDinnerStartTime[0]), Convert.ToInt32(lstPostDinnerStartTime[1]), Convert.ToInt32(lstPostDinnerStartTime[2]));
        public static string[] lstPostDinnerEndTime = ConfigurationManager.AppSettings["PostDinnerEndTime"].ToString().Split(',');
        public static TimeSpan PostDinnerEndTime = new TimeSpan(Convert.ToInt32(lstPostDinnerEndTime[0]), Convert.ToInt32(lstPostDinnerEndTime[1]), Convert.ToInt32(lstPostDinnerEndTime[2]));
        #endregion

        #region Bed Time
        public static string[] lstBedTimeStartTime = ConfigurationManager.AppSettings["BedTimeStartTime"].ToString().Split(',');
        public static TimeSpan BedTimeStartTime = new TimeSpan(Convert.ToInt32(lstBedTimeStartTime[0]), Convert.ToInt32(lstBedTimeStartTime[1]), Convert.ToInt32(lstBedTimeStartTime[2]));
        public static string[] lstBedTimeEndTime = ConfigurationManager.AppSettings["BedTimeEndTime"].ToString().Split(',');
        public static TimeSpan BedTimeEndTime = new TimeSpan(Convert.ToInt32(lstBedTimeEndTime[0]), Convert.ToInt32(lstBedTimeEndTime[1]), Convert.ToInt32(lstBedTimeEndTime[2]));
        #endregion

        /// <summary>
        /// The glucose thresholds stay as raw setting strings, so any numeric parsing and its
        /// culture handling happen where they are read; ToString here only turns a missing key into
        /// a failure at type initialization.
        /// </summary>
        public static string mgdlAboveTarget = ConfigurationManager.AppSettings["mgdlAboveTarget"].ToString();
        public static string mgdlWithinTargetStart = ConfigurationManager.AppSettings["mgdlWithinTargetStart"].ToString();
        public static string mgdlWithinTargetEnd = ConfigurationManager.AppSettings["mgdlWithinTargetEnd"].ToString();
        public static string mgdlBelowTarget = ConfigurationManager.AppSettings["mgdlBelowTarget"].ToString();

        /// <summary>
        /// The mmol/L thresholds are separate settings, not derived from the mg/dL ones, so the two
        /// sets have to be kept consistent in configuration.
        /// </summary>
        public static string mmolAboveTarget = ConfigurationManager.AppSettings["mmolAboveTarget"].ToString();
        public static string mmolWithinTargetStart = ConfigurationManager.AppSettings["mmolWithinTargetStart"].ToString();
        public static string mmolWithinTargetEnd = ConfigurationManager.AppSettings["mmolWithinTargetEnd"].ToString();
        public static string mmolBelowTarget = ConfigurationManager.AppSettings["mmolBelowTarget"].ToString();

        /// <summary>
        /// Starts empty; readers see "" rather than either unit until code elsewhere sets it.
        /// </summary>
        public static string GlucoseMeasurementUnit = "";
        public static CurrentPage currentSelectedPage = new CurrentPage();
        /// <summary>
        /// Starts at -1, which no list position can have, so it can mark that no patient row is
        /// selected yet.
        /// </summary>
        public static int currentPatientSelectedIndex = -1;
        public static string DefaultUserImagePath = "/Images\\icon_profile_hover.png";
        public static string defaultDeviceImagePath = "/Images\\icon_nodevice_sel.png";
        public static string defaultSettingsImagePath = "/Images\\icon_Settings.png";
        public static string defaultSettingsHoverImagePath = "/Images\\icon_settings_hover.png";
        public static List<UserDevices> AllUserDevices = new List<UserDevices>();
        public static List<UserDevices> UserDevicesForCurrentUser = new List<UserDevices>();
        public static List<DeviceClasses> allDeviceClasses = new List<DeviceClasses>();
        public static List<Devices> AllDevices = new List<Devices>();
        /// <summary>
        /// patientList starts null, unlike the device lists above, which start empty; iterating it
        /// before assignment throws NullReferenceException.
        /// </summary>
        public static List<Patient> patientList;
        public static Enums.DeviceClassName CurrentSelectedDeviceClassName;
        public static int currentSelectedTabIndex;
        /// <summary>
        /// new DateTime() is DateTime.MinValue, so an unset range starts at the earliest
        /// representable moment.
        /// </summary>
        public static DateTime FromDate = new DateTime();
        public static DateTime ToDate = new DateTime();
        public static bool isDeviceComboSelectionChange = false;
        public static bool isDeviceCheckboxChangeChange = false;
        public static bool isGridSelectionChange = false;
        public static int currentSelectedPatientId;
        public static int ExcelVersion = 11;
        public static bool UserClickedUserAddImage = false;
        /// <summary>
        /// TestMode has to be present: ToString on a missing key throws before the helper ever sees
        /// the value.
        /// </summary>
        public static bool testMode = HelperMethods.ConvertToBoolean(ConfigurationManager.AppSettings["TestMode"].ToString());
        public static bool IsRecordInsertedOrUpdated = false;
        public static bool IsPatientSelectionChanged = false;
        /// <summary>
        /// These slot lists and the glucose, duration and activity settings fields below have no
        /// initializer and are null until filled elsewhere.
        /// </summary>
        public static List<Enums.GlucoseTimeBlocks> glucoseSearchTimeSlots;
        public static List<Enums.TimePeriod> bloodPresureSearchTimeSlots;
        public static Enums.SettingsComboItems currentSelectedSettingsItem;
        public static string password = "<DATABASE_PASSWORD>";
        public static List<GlucoseSettings> GlucoseSettingsForAllUsers;
        public static GlucoseSettings GlucoseSettingForCurrentUser;
        public static List<DeviceClassDurationSettings> DurationSettingsForAllUsers;
        public static List<DeviceClassDurationSettings> DurationSettingsForCurrentUser;

        public static string minimumTime12Hours = "(00:00 AM)";
        public static string minimumTime24Hours = "(00:00)";
        public static string maximumTime12Hours = "(11:59 PM)";
        public static string maximumTime24Hours = "(23:59)";

        public static Dictionary<Enums.WeightType, List<double>> idealWeightDictionary;

        public static string GlucoseSugarLevelLow = string.Empty;
        public static string GlucoseSugarLevelHigh = string.Empty;
        public static string InvalidAgeForUsers = string.Empty;
        public static string InvalidHeightForUsers = string.Empty;
        public static bool IsValueChanged = false;
        public static string ImageToolTipForSavedData = string.Empty;
        public static string ImageToolTipForViewDetails = string.Empty;
        public static string dataTransferPort = string.Empty;
        public static string MedicineNameToCheck = string.Empty;
        public static List<Medication> medicationsForAllUsers = new List<Medication>();
        public static List<MeasurementMedicationRef> measurementMedicationRefForAllUsers = new List<MeasurementMedicationRef>();
        public static List<Medication> masterMedicationsForCurrentUser = new List<Medication>();
        public static List<MeasurementMedicationRef> measurementMedicationRefForCurrentUser = new List<MeasurementMedicationRef>();
        public static List<LookupDetails> allLookupDetailsData = new List<LookupDetails>();
        public static List<LookupMaster> allLookupMasterData = new List<LookupMaster>();
        public static List<LookupDetails> lstLookupDetails = new List<LookupDetails>();
        public static string ToolTipForManuallyAdded = string.Empty;
        public static string ToolTipForManuallyUpdated = string.Empty;
        /// <summary>
        /// Both pairs describe the same range: dividing by about 18, the usual mg/dL per mmol/L
        /// factor for glucose, turns 630 into 35 and 20 into about 1.1. The mmol limits are
        /// decimal, so 1.1m is held exactly.
        /// </summary>
        public static int glucoseMgDlMaxValue = 630;
        public static int glucoseMgDlMinValue = 20;
        public static decimal glucoseMmolMaxValue = 35;
        public static decimal glucoseMmolMinValue = 1.1m;
        public static string DisplayStringForMorning = string.Empty;
        public static string DisplayStringForDayTime = string.Empty;
        public static string DisplayStringForEvening = string.Empty;
        public static string DisplayStringForNight = string.Empty;
        public static string Grade1Legend = string.Empty;
        public static string Grade2Legend = string.Empty;
        public static string Grade3Legend = string.Empty;
        public static string HighNormalLegend = string.Empty;
        public static string NormalLegend = string.Empty;
        public static string OptimalLegend = string.Empty;

        /// <summary>
        /// lastOnlineStorage starts at a named member, while onlineStorageForCurrentUser starts at
        /// default(Enums.OnlineStorage), the value zero, until assigned.
        /// </summary>
        public static Enums.OnlineStorage lastOnlineStorage = Enums.OnlineStorage.HealthVault;
        public static Enums.OnlineStorage onlineStorageForCurrentUser;
        public static Enums.DateSearchCriteria currentDateSearchCriteria = Enums.DateSearchCriteria.Week;
        /// <summary>
        /// The range dictionaries, like idealWeightDictionary above, are null until built
        /// elsewhere; indexing one before that throws NullReferenceException.
        /// </summary>
        public static Dictionary<Enums.WaterRange, List<decimal>> WaterRangeDictionary;
        public static Dictionary<Enums.MuscleRange, List<int>> MuscleRangeDictionary;
        public static Dictionary<Enums.WHR, List<double>> WHRRangeDictionary;
        public static bool applicationStartUp = true;
        public static Dictionary<Enums.BMI, List<double>> BMIRangeDictionary;

        public static string applicationTitle = ConfigurationManager.AppSettings["ApplicationTitle"].ToString();
        public static string version = ConfigurationManager.AppSettings["Version"];
        public static object FontSizeSmall1 = Convert.ToDouble(ConfigurationManager.AppSettings["FontSmall1"]);
        public static object FontSizeMedium1 = Convert.ToDouble(ConfigurationManager.AppSettings["FontMedium1"]);
        public static object FontSizeBig1 = Convert.ToDouble(ConfigurationManager.AppSettings["FontBig1"]);
        public static object FontSizeSmall2 = Convert.ToDouble(ConfigurationManager.AppSettings["FontSmall2"]);
        public static object FontSizeMedium2 = Convert.ToDouble(ConfigurationManager.AppSettings["FontMedium2"]);
        public static object FontSizeBig2 = Convert.ToDouble(ConfigurationManager.AppSettings["FontBig2"]);
        public static object FontSizeSmall3 = Convert.ToDouble(ConfigurationManager.AppSettings["FontSmall3"]);
        public static object FontSizeMedium3 = Convert.ToDouble(ConfigurationManager.AppSettings["FontMedium3"]);
        public static object FontSizeBig3 = Convert.ToDouble(ConfigurationManager.AppSettings["FontBig3"]);
        /// <summary>
        /// Unlike the font keys, the splash screen keys call ToString, so a missing one fails type
        /// initialization.
        /// </summary>
        public static string germanSplashScreen = ConfigurationManager.AppSettings["GermanSplashScreen"].ToString();
        public static string englishSplashScreen = ConfigurationManager.AppSettings["EnglishSplashScreen"].ToString();

        /// <summary>
        /// A missing key gives 0 here as with the font sizes, which makes pastDate the moment of
        /// first access.
        /// </summary>
        public static double daysValidationForPastDays = Convert.ToDouble(ConfigurationManager.AppSettings["DaysValidationForPastDays"]);
        /// <summary>
        /// Computed once from DateTime.Now at type initialization and never refreshed, so the
        /// boundary does not move during a long session. With the setting at 30 and first access at
        /// noon, pastDate is noon 30 days earlier, time of day included. It relies on
        /// daysValidationForPastDays being declared above it.
        /// </summary>
        public static DateTime pastDate = DateTime.Now.AddDays(daysValidationForPastDays * -1);

        public static UserDevices selectedDataTransferDevice;
        public static bool IsRestIndicatorShow = false;
        public static bool IsUpperLowerShow = false;

        /// <summary>
        /// These step and stride values are defaults set in code, not read from configuration.
        /// </summary>
        public static int TargetSteps = 10000;
        public static int RunStride = 75;
        public static int WalkStride = 55;

        public static List<ASSettings> ASSettingsForAllUsers;
        public static ASSettings ASSettingForCurrentUser;
        /// <summary>
        /// The device measurement list starts empty, while the two settings fields above it start
        /// null.
        /// </summary>
        public static List<ASMeasurements> ASMeasurementsFromDevice = new List<ASMeasurements>();

        public static List<HVRequiredFields> HVPatientDetails = new List<HVRequiredFields>();
        public static HVOnlineStorage onlineStorage = new HVOnlineStorage();

        #region Database Connection String

        /// <summary>
        /// The data source holds a |LocalAppData| token and the password is a {0} format slot;
        /// neither is filled here, so the text cannot be handed to OLE DB as written.
        /// </summary>
        public static string ConnectionString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=|LocalAppData|Database\Belrilin.mdb;Persist Security Info=True; Jet OLEDB:Database Password={0}";

        #endregion

        #region Application Data paths
        /// <summary>
        /// If the database already sits next to the executable in a Database folder, the startup
        /// folder is used. Otherwise the per-user local application data folder plus HealthCoach is
        /// used. Both results end with a backslash, so "Database\\Belrilin.mdb" can be appended
        /// directly.
        /// </summary>
        public static string LocalApplicationDataPath = (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "\\Database\\Belrilin.mdb")) ? (System.Windows.Forms.Application.StartupPath + "\\") : new System.IO.DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)).FullName + "\\HealthCoach\\";
        /// <summary>
        /// Tests the same file as LocalApplicationDataPath, so both fields either equal the startup
        /// folder or end in HealthCoach under their own special folder, this one machine-wide
        /// rather than per user. The check runs once at type initialization, so a database copied
        /// in later is only seen after the process restarts.
        /// </summary>
        public static string CommonApplicationDataPath = (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "\\Database\\Belrilin.mdb")) ? (System.Windows.Forms.Application.StartupPath + "\\") : new System.IO.DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)).FullName + "\\HealthCoach\\";

        #endregion
        #endregion
    }
}
