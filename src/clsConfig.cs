/*
 * Holds the program's per-user settings on top of ApplicationSettingsBase. Each property reads and
 * writes one named entry through the base indexer, and its default is given as text in
 * DefaultSettingValue, which the settings system converts to the property's type. Text settings
 * are stored and returned as ToString results. The database password goes through clsCrypto on the
 * way in and out. Bools, ints, enums, points and sizes are unboxed by cast. Changes stay in memory
 * until Save, which first re-assigns every text value and then hands off to the base save.
 */
namespace Raltato
{
    /// <summary>
    /// Each property passes its own name as the indexer key, so that string must match the property
    /// name exactly; otherwise the base class cannot find the setting and throws. UserScopedSetting
    /// makes every value here stored per user rather than shared across the machine.
    /// </summary>
    public class clsConfig : System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Members carry explicit numbers, so a saved integer maps back to the same member even if
        /// the list is reordered. No setting in this class stores a rounding mode.
        /// </summary>
        public enum RoundingModes
        {
            NoRounding = 0,
            RoundProjects = 1,
            RoundProjectsAndTasks = 2
        }

        /// <summary>
        /// Values are fixed explicitly, as in RoundingModes, so stored integers keep their meaning.
        /// </summary>
        public enum RoundingDirections
        {
            Up = 0,
            Down = 1,
            Nearest = 2
        }

        /// <summary>
        /// Under Mono, saving writes a text setting that still holds its default as empty text, so
        /// each one is assigned again first and its value is written.
        /// </summary>
        public override void Save()
        {
            // Only the values inside the collection change, not which entries it holds, so the
            // foreach stays valid while entries are re-assigned.
            foreach (System.Configuration.SettingsPropertyValue value in this.PropertyValues)
            {
                // Only text values are re-assigned, and bools, ints, enums, points and sizes reach
                // base.Save untouched. A null value fails the is test and is skipped.
                if (value.PropertyValue is string)
                {
                    // Setting through the indexer marks the entry as changed and no longer on its
                    // default, and it raises SettingChanging. The base save then treats the entry
                    // as modified even when the text equals its default.
                    this[value.Name] = value.PropertyValue;
                }
            }
            // This must run after the loop so that the re-assigned text values are the ones
            // persisted.
            base.Save();
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("")]
        public string LicenseName
        {
            // The untouched default comes back as an empty string. ToString is called on the
            // stored object, so a stored null throws here.
            get { return this["LicenseName"].ToString(); }
            // Assigning null throws from value.ToString(), so pass empty text to clear the name.
            // Every text setter below behaves the same way.
            set { this["LicenseName"] = value.ToString(); }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("")]
        public string LicenseKey
        {
            get { return this["LicenseKey"].ToString(); }
            set { this["LicenseKey"] = value.ToString(); }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("True")]
        public bool FirstRun
        {
            // The settings system converts the default text True to a bool before this unboxing
            // cast. A stored object of any other type throws InvalidCastException.
            get { return (bool)this["FirstRun"]; }
            set { this["FirstRun"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0")]
        public clsDatabase.DatabaseTypes DatabaseType
        {
            // The default 0 yields the DatabaseTypes member whose value is 0. The cast only
            // succeeds if the stored object is already that enum type.
            get { return (clsDatabase.DatabaseTypes)this["DatabaseType"]; }
            set { this["DatabaseType"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("")]
        public string DatabaseServer
        {
            get { return this["DatabaseServer"].ToString(); }
            set { this["DatabaseServer"] = value.ToString(); }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0")]
        public clsDatabase.SecurityModes DatabaseSecurity
        {
            get { return (clsDatabase.SecurityModes)this["DatabaseSecurity"]; }
            set { this["DatabaseSecurity"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("")]
        public string DatabaseLogin
        {
            get { return this["DatabaseLogin"].ToString(); }
            set { this["DatabaseLogin"] = value.ToString(); }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("")]
        public string DatabasePassword
        {
            // The store holds whatever clsCrypto.Encrypt returned, and every read runs
            // clsCrypto.Decrypt. That includes the first read of the default empty text, which was
            // never passed through Encrypt.
            get { return clsCrypto.Decrypt(this["DatabasePassword"].ToString()); }
            // Encryption happens at assignment, so Save writes the encrypted text rather than the
            // value passed in.
            set { this["DatabasePassword"] = clsCrypto.Encrypt(value.ToString()); }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("False")]
        public bool LoadOnWindowsStartup
        {
            // Only the choice is stored; nothing in this class reads or changes any startup
            // registration.
            get { return (bool)this["LoadOnWindowsStartup"]; }
            set { this["LoadOnWindowsStartup"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("True")]
        public bool ShowSplashScreen
        {
            get { return (bool)this["ShowSplashScreen"]; }
            set { this["ShowSplashScreen"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("False")]
        public bool MinimizeOnStartup
        {
            get { return (bool)this["MinimizeOnStartup"]; }
            set { this["MinimizeOnStartup"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0,0")]
        public System.Drawing.Point ProjectListLocation
        {
            // The default text 0,0 becomes Point(0,0) through the Point type converter. The Size
            // settings use the same two-number form for width and height.
            get { return (System.Drawing.Point)this["ProjectListLocation"]; }
            set { this["ProjectListLocation"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0,0")]
        public System.Drawing.Size ProjectListSize
        {
            get { return (System.Drawing.Size)this["ProjectListSize"]; }
            set { this["ProjectListSize"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0")]
        public int ProjectsColumnWidth
        {
            // Zero is the default width, stored as is with no minimum applied here.
            get { return (int)this["ProjectsColumnWidth"]; }
            set { this["ProjectsColumnWidth"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("HH:MM:SS")]
        public string TimeFormat
        {
            // The format is held as plain text, and the default HH:MM:SS is stored verbatim
            // without validation.
            get { return this["TimeFormat"].ToString(); }
            set { this["TimeFormat"] = value.ToString(); }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("Total time")]
        public string StatusBarText
        {
            get { return this["StatusBarText"].ToString(); }
            set { this["StatusBarText"] = value.ToString(); }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("Current project")]
        public string ToolTipText
        {
            get { return this["ToolTipText"].ToString(); }
            set { this["ToolTipText"] = value.ToString(); }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("False")]
        public bool SortProjectsAlphabetically
        {
            get { return (bool)this["SortProjectsAlphabetically"]; }
            set { this["SortProjectsAlphabetically"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("False")]
        public bool LockProjectOrder
        {
            get { return (bool)this["LockProjectOrder"]; }
            set { this["LockProjectOrder"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("True")]
        public bool ShowStatusBar
        {
            get { return (bool)this["ShowStatusBar"]; }
            set { this["ShowStatusBar"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("True")]
        public bool ShowToolBar
        {
            get { return (bool)this["ShowToolBar"]; }
            set { this["ShowToolBar"] = value; }
        }

        /// <summary>
        /// The defaults number the buttons 1 to 8 in declaration order, with Task and Note given as
        /// -5 and -8. Only the integers are stored, and nothing here checks for duplicates or
        /// range.
        /// </summary>
        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("1")]
        public int StartButtonPosition
        {
            get { return (int)this["StartButtonPosition"]; }
            set { this["StartButtonPosition"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("2")]
        public int PauseButtonPosition
        {
            get { return (int)this["PauseButtonPosition"]; }
            set { this["PauseButtonPosition"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("3")]
        public int StopButtonPosition
        {
            get { return (int)this["StopButtonPosition"]; }
            set { this["StopButtonPosition"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("4")]
        public int ProjectButtonPosition
        {
            get { return (int)this["ProjectButtonPosition"]; }
            set { this["ProjectButtonPosition"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("-5")]
        public int TaskButtonPosition
        {
            get { return (int)this["TaskButtonPosition"]; }
            set { this["TaskButtonPosition"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("6")]
        public int CalendarButtonPosition
        {
            get { return (int)this["CalendarButtonPosition"]; }
            set { this["CalendarButtonPosition"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("7")]
        public int HistoryButtonPosition
        {
            get { return (int)this["HistoryButtonPosition"]; }
            set { this["HistoryButtonPosition"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("-8")]
        public int NoteButtonPosition
        {
            get { return (int)this["NoteButtonPosition"]; }
            set { this["NoteButtonPosition"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0,0")]
        public System.Drawing.Point HistoryWindowLocation
        {
            get { return (System.Drawing.Point)this["HistoryWindowLocation"]; }
            set { this["HistoryWindowLocation"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0,0")]
        public System.Drawing.Size HistoryWindowSize
        {
            get { return (System.Drawing.Size)this["HistoryWindowSize"]; }
            set { this["HistoryWindowSize"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("4")]
        public int HistoryView
        {
            // The setting is stored as a plain int with no enum type applied, so any integer can
            // be saved.
            get { return (int)this["HistoryView"]; }
            set { this["HistoryView"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("True")]
        public bool HistoryShowNotes
        {
            get { return (bool)this["HistoryShowNotes"]; }
            set { this["HistoryShowNotes"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("True")]
        public bool HistoryShowProjectsPanel
        {
            get { return (bool)this["HistoryShowProjectsPanel"]; }
            set { this["HistoryShowProjectsPanel"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("False")]
        public bool HistoryShowBlockProperties
        {
            get { return (bool)this["HistoryShowBlockProperties"]; }
            set { this["HistoryShowBlockProperties"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("200")]
        public int HistorySplitterPosition
        {
            // The splitter position and the zoom level below both default to 200, and neither is
            // range-checked here.
            get { return (int)this["HistorySplitterPosition"]; }
            set { this["HistorySplitterPosition"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("200")]
        public int HistoryZoomLevel
        {
            get { return (int)this["HistoryZoomLevel"]; }
            set { this["HistoryZoomLevel"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0,0")]
        public System.Drawing.Point ReportWindowLocation
        {
            get { return (System.Drawing.Point)this["ReportWindowLocation"]; }
            set { this["ReportWindowLocation"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0,0")]
        public System.Drawing.Size ReportWindowSize
        {
            get { return (System.Drawing.Size)this["ReportWindowSize"]; }
            set { this["ReportWindowSize"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0,0")]
        public System.Drawing.Point CalendarWindowLocation
        {
            get { return (System.Drawing.Point)this["CalendarWindowLocation"]; }
            set { this["CalendarWindowLocation"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0,0")]
        public System.Drawing.Size CalendarWindowSize
        {
            get { return (System.Drawing.Size)this["CalendarWindowSize"]; }
            set { this["CalendarWindowSize"] = value; }
        }

        [System.Configuration.UserScopedSetting(), System.Configuration.DefaultSettingValue("0")]
        public int CalendarProjectsColumnWidth
        {
            // Like ProjectsColumnWidth, this defaults to 0 and is stored unchecked.
            get { return (int)this["CalendarProjectsColumnWidth"]; }
            set { this["CalendarProjectsColumnWidth"] = value; }
        }
    }
}
