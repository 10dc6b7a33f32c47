/*
 * Keeps the app's saved state: EditState rebuilds an editing session from one delimited string,
 * and ApplicationSettings holds default beam parameters, display preferences, user, licence and
 * payment fields, and named color schemes. Settings pass through ToText/FromText and
 * Utility.DistortText/UnDistortText into a file in the documents folder, with a copy on external
 * storage. Load falls back to Restore, which reads that copy, and Restore falls back to Reset,
 * which rebuilds the defaults. Color schemes and notifications each have their own file, and the
 * notification methods re-read and rewrite that file whole on every call.
 */
namespace BeamAnalysisGlobal
{
	using Android.Graphics;
	using BeamAnalysisLibrary;
	using MatrixLibrary;
	using System;
	using System.Collections.Generic;
	using System.Linq;

    internal static partial class Database
    {
		//===================================================

        public partial class EditState
        {
            /// <summary>
            /// Rebuilds the session from a "¿"-separated list with fixed positions: 0 edit type as
            /// an integer, 1 beam name, 2 loadcase name, 3 serialized beam or empty, 4 selected
            /// tab, 5 changes flag, 6 to 9 selected span, support, loadcase and load indices, 10 to
            /// 14 the per-tab block flags, 15 analyzed flag, 16 zoom-all flag. The writer must use
            /// the same order. int.Parse and bool.Parse throw on text they cannot read.
            /// </summary>
            internal void FromString(string Source)
            {
                List<string> SourceData;

                SourceData = Utility.ListFromString(Source, "¿");
                // Cleared first so that an empty field 3 leaves the session with no beam instead
                // of the one it held before.
                EditParameters = null;
                EditType = (EditTabPagerAdapter.EditTypes)(int.Parse(SourceData[0]));
                EditBeamName = SourceData[1];
                EditLoadcaseName = SourceData[2];

                // A beam is built only when field 3 has text. It gets a new token from GetToken
                // over a random integer, plus the current count of ColorNames.
                if (!string.IsNullOrEmpty(SourceData[3]))
                    EditParameters = new Beam(GetToken(Utility.RandomInt()), SourceData[3], ColorNames.Count);

                SelectedTab = int.Parse(SourceData[4]);
                ChangesMade = bool.Parse(SourceData[5]);
                SelectedSpanIndex = int.Parse(SourceData[6]);
                SelectedSupportIndex = int.Parse(SourceData[7]);
                SelectedLoadcaseIndex = int.Parse(SourceData[8]);
                SelectedLoadIndex = int.Parse(SourceData[9]);
                BeamTabBlockFlag = int.Parse(SourceData[10]);
                SpanTabBlockFlag = int.Parse(SourceData[11]);
                SupportTabBlockFlag = int.Parse(SourceData[12]);
                LoadcaseTabBlockFlag = int.Parse(SourceData[13]);
                LoadTabBlockFlag = int.Parse(SourceData[14]);
                WasAnalyzed = bool.Parse(SourceData[15]);
                RequiresZoomAll = bool.Parse(SourceData[16]);

            }
        }

		public partial class ApplicationSettings
        {
            //--------------- NEW SETTINGS -------------------------------

            // Default Parameters
            public Beam.Types DefaultBeamType = Beam.Types.SimplySupported;
            public string DefaultBeamNamePrefix = "Beam";
            public decimal DefaultBeamBreadth = 300;
            public decimal DefaultBeamDepth = 600;
            public decimal DefaultUnitWeight = 24m;
            public decimal DefaultSpanLength = 5;
            public int DefaultNoOfSpans = 1;
            public Beam.LiveLoading.LiveLoads DefaultLiveLoadSelection;
            public decimal DefaultLiveLoadValue = 1;
            public decimal DefaultYoungsModulus = 200000000;
            public decimal DefaultMomentOfInertia = 0.0001m;
            public decimal DefaultCrossSectionalArea = 1;
            public MatrixSolver.MatrixSolutionMethods DefaultAnalysisMethod = MatrixSolver.MatrixSolutionMethods.GaussJordanElimination;
            public bool AutoGenerateLoadcases = true;

            // Default preferences
            public int Precision = 2;
            public UnitTypes Units = UnitTypes.Metric;
            public bool ShowSpanValuesInReports = true;
            public bool ShowLoadcaseTitleInDrawing;
            public bool AutoHideLoadcaseToggler = true;
            public int LoadcaseTogglerDelaySecs = 6;
            public float ExportScaleFactor = 2;
            public int ExportCurveQuality = 20;
            public bool DRAWING_INVERT_AXIS;
            public bool DRAWING_CURVED_DL_STYLE;
            public bool ShowViewerOptions = true;
            public bool ShowDeflectionAndSlope = true;
            public bool ShowTips = true;
            public int EditPanelPotriatHeight;
            public int EditPanelLandscapeHeight;

            // Diagram preferences
            public float DRAWING_DEFLECTION_SCALE = 0.25f;
            public bool DRAWING_SHOW_DEFLECTION = true;
            public bool DRAWING_SHOW_MAX_DEFLECTION = true;
            public bool DRAWING_SHOW_SUPPORT_RXNS = true;
            public bool DRAWING_AUTOSIZE = true;
            public float DRAWING_SUPPORT_SIZE = 1;
            public bool DRAWING_SHOW_BMD = true;
            public bool DRAWING_SHOW_SFD = true;
            public float DRAWING_PLOT_SIZE = 1.25f;
            public float DRAWING_PLOT_DROP = 2;
            public float DRAWING_PLOT_SPACING = 0.25f;
            public bool DRAWING_SHOW_NODES = true;
            public float DRAWING_NODE_SIZE = 0.1f;
            public float DRAWING_UDL_SIZE = 1;
            public float DRAWING_SPOTLOAD_SIZE = 1;
            public float DRAWING_TEXT_SIZE = 0.25f;
            public float DRAWING_TEXT_DROP = 0.5f;
            public bool DRAWING_SHOW_DIM = true;
            public float DRAWING_DIM_SIZE = 0.5f;
            public float DRAWING_DIM_DROP = 2.5f;
            public LoadDimensionStyles DRAWING_LOAD_DIMSTYLE = LoadDimensionStyles.All;

            // Enveloping Grid Settings
            public GridTypes GRID_TYPE = GridTypes.Both;
            public float GRID_XSPACING = 0.5f;
            public float GRID_YSPACING = 0.5f;

            // Matrix preferences
            public int MATRIX_ELEMENT_PRECISION = 3;
            public float MATRIX_CELL_SPACING = 1;
            public bool MATRIX_SHOW_BRACKETS = true;
            public bool MATRIX_SHOW_LABEL = true;
            public bool MATRIX_SHOW_TITLE = true;
            public bool MATRIX_HIGHLIGHT_NON_ZERO = true;

            // License settings
            public bool FreeTrialCampaignActive = true;

            /// <summary>
            /// DEFAULTCOLORSCHEME has the same text as the light scheme's name, so the light scheme
            /// is what deletion and failed color reads fall back to.
            /// </summary>
            public const string COLORSCHEME_LIGHT = "Light";
            public const string COLORSCHEME_DARK = "Dark";
            public const string DEFAULTCOLORSCHEME = "Light";
            private const string DEFAULT_BANK_NAME = "ZENITH BANK";
            private const string DEFAULT_ACCOUNT_NAME = "ALVANIX DEVELOPERS";
            private const string DEFAULT_ACCOUNT_NO = "0000000000";
            private const string DEFAULT_APP_PRICE = "₦1,500 (NGN)";
            /// <summary>
            /// Number of colors in each scheme. Every loop over a scheme's list runs this many
            /// times, and the color properties index the list by SchemeColors, so each list must
            /// hold this many entries in enum order.
            /// </summary>
            private const int SCHEMECOLORCOUNT = 8;

            // User details
            public string UserName = "";
            public string UserLocation = "";
            public string UserEmailAddress = "";
            public string UserVendorID = "";
            public string UserVendorName = "";
            public string UserVendorPrice = "";
            public string UserRegistrationDate = "";
            internal bool UserRegistrationUploaded;

            // Messages and popups
            public bool ShowStartupTip = true;
            public string InstallDate = "";

            /// <summary>
            /// The payment account fields start from the private constants above and are internal
            /// instance fields, so they can hold other values at run time.
            /// </summary>
            internal string BankName = DEFAULT_BANK_NAME;
            internal string AccountName = DEFAULT_ACCOUNT_NAME;
            internal string AccountNo = DEFAULT_ACCOUNT_NO;
            internal string PurchasePrice = DEFAULT_APP_PRICE;
            internal string AccountDetailsDownloadDate = "";
            internal DateTime LastTrialStatusCheckDate;
            internal int TrialCheckElapsedTime = 3600;
            public DateTime LastFreeTrialCampaignCheck;
            public bool IsUnlocked;
            public int UnlockMethod;
            public string LastConnectionDateOnDevice = "";
            public string LastConnectionDateOnServer = "";
            public string UnlockDate = "";
            internal bool PurchasePayloadUploaded;
            internal bool UploadFirstPingAsReport;
            internal bool FirstPingUploaded;
            public string TrialStartDate = "";
            public string TrialEndDate = "";
            internal int PaymentVerificationAttempts;
            internal bool PaymentDetailsUploaded;

            // Colors
            public string SelectedColorScheme = "";
            /// <summary>
            /// The field initializer fills this with the built-in schemes before the constructor
            /// runs. LoadColorSchemes then replaces it with the saved schemes.
            /// </summary>
            private Dictionary<string, List<string>> ColorSchemes = DefaultColorSchemes();

            //New color properties
            public Color BackgroundColor { get { return GetSchemeColor(SelectedColorScheme, SchemeColors.Background); } set { SetSchemeColor(SelectedColorScheme, SchemeColors.Background, value);  } }
            /// <summary>
            /// Each color property reads and writes the slot for its color in the selected scheme.
            /// SetSchemeColor ignores a write to a scheme name that does not exist. A read goes
            /// through GetSchemeColorData, which has its own fallbacks.
            /// </summary>
            public Color OutlineColor { get { return GetSchemeColor(SelectedColorScheme, SchemeColors.Outline); } set { SetSchemeColor(SelectedColorScheme, SchemeColors.Outline, value); } }
            public Color DimensionColor { get { return GetSchemeColor(SelectedColorScheme, SchemeColors.Dimension); } set { SetSchemeColor(SelectedColorScheme, SchemeColors.Dimension, value); } }
            public Color AxisColor { get { return GetSchemeColor(SelectedColorScheme, SchemeColors.Axis); } set { SetSchemeColor(SelectedColorScheme, SchemeColors.Axis, value); } }
            public Color GridColor { get { return GetSchemeColor(SelectedColorScheme, SchemeColors.Grid); } set { SetSchemeColor(SelectedColorScheme, SchemeColors.Grid, value); } }
            public Color LoadColor { get { return GetSchemeColor(SelectedColorScheme, SchemeColors.Load); } set { SetSchemeColor(SelectedColorScheme, SchemeColors.Load, value); } }
            public Color TextColor { get { return GetSchemeColor(SelectedColorScheme, SchemeColors.Text); } set { SetSchemeColor(SelectedColorScheme, SchemeColors.Text, value); } }
            public Color TextHighlightColor { get { return GetSchemeColor(SelectedColorScheme, SchemeColors.Highlight); } set { SetSchemeColor(SelectedColorScheme, SchemeColors.Highlight, value); } }


            //-----------------------------

            internal string PurchasePayload = "";
            internal string FirstPingPayload = "";
            internal string PaymentDetailsToken = "";
            internal string PaymentDetails = "";
            internal List<string> BroadcastTokens = new List<string>();
            internal string DisabledVersion = "";
            internal string ClipboardSaveData = "";
            internal double TotalLogDays;
            internal bool HasViewedDemo;

            /// <summary>
            /// Backing value for AppID, filled the first time AppID is read.
            /// </summary>
            private string AppIDData = "";
            private string PingTokenData = "";
            /// <summary>
            /// When no ID is stored, one is made with Database.CreateAppID and the whole settings
            /// object is saved at once. Later reads return the stored value without saving.
            /// </summary>
            public string AppID {
                get {
                    if (string.IsNullOrEmpty(AppIDData))
                    {
                        AppIDData = Database.CreateAppID();
                        Save();
                        return AppIDData;
                    }
                    else
                    {
                        return AppIDData;
                    }
                }
            }

            /// <summary>
            /// The folder part is built with Path.Combine, and the file name is joined on with a
            /// plain "/" string.
            /// </summary>
            private string SettingsBackupPath { get { return System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "data") + @"/user.backup"; } }
            /// <summary>
            /// The settings, color scheme and notification files all sit in the same MyDocuments
            /// special folder.
            /// </summary>
            private string SettingsFilePath { get { return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Settings.dat"); } }
            private string ColorSchemesFilePath { get { return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "ColorSchemes.dat"); } }
            private string NotificationsFilePath{ get { return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Messages.dat"); } }

            /// <summary>
            /// Writes the same distorted ToText output that Save writes, but to the backup path,
            /// and it does not write the color schemes.
            /// </summary>
            internal void Backup()
            {
                // Save user data to safe folder that can survive app re-installation.
                Utility.SaveDataFile(SettingsBackupPath, Utility.DistortText(ToText()));
            }
            /// <summary>
            /// Any failure, whether a missing file, unreadable text or a FromText parse error,
            /// turns into a Reset.
            /// </summary>
            internal void Restore()
            {
                try { FromText(Utility.UnDistortText(Utility.OpenDataFile(SettingsBackupPath))); }
                catch { Reset(); }
            }
            /// <summary>
            /// The temporary instance is built with LoadFile false, so it holds only field defaults
            /// and the loaded color schemes. Its values are copied in through ToText/FromText and
            /// then written to both the settings file and the backup.
            /// </summary>
            internal void Reset()
            {
                ApplicationSettings AppSettings = new ApplicationSettings(false);
                FromText(AppSettings.ToText());
                Save();
                Backup();
            }
            /// <summary>
            /// Writes the color scheme file first and the settings file second. Each write replaces
            /// the whole file.
            /// </summary>
            public void Save()
            {
                SaveColorSchemes();
                Utility.SaveDataFile(SettingsFilePath, Utility.DistortText(ToText()));
            }
            /// <summary>
            /// The recovery chain is Load, then Restore from the backup, then Reset to defaults.
            /// </summary>
            public void Load()
            {
                try
                {
                    FromText(Utility.UnDistortText(Utility.OpenDataFile(SettingsFilePath)));
                    // Reached only after FromText succeeds, so the shared clipboard gets the saved
                    // clipboard text only when the settings file parsed.
                    Database.ClipBoard = this.ClipboardSaveData;
                }
                catch  // In event of corrupt settings file 
                {
                    Restore();
                }

            }
            /// <summary>
            /// Returns true only when name, location and email are all non-empty. The vendor fields
            /// and registration date are not checked.
            /// </summary>
            public bool IsUserRegistered()
            {
                if (!string.IsNullOrEmpty(this.UserName) &&
                    !string.IsNullOrEmpty(this.UserLocation) &&
                    !string.IsNullOrEmpty(this.UserEmailAddress))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            
            /// <summary>
            /// The token is a six-character date prefix followed by a three-character random mixed
            /// key. The same token is returned all day. The first call on a new day makes a new one
            /// and saves the settings at once.
            /// </summary>
            public string DailyPingToken()
            {
                DateTime Date = DateTime.Now;
                // Two-digit year, then month and day padded to two digits. For example, month 3
                // and day 7 become "03" and "07".
                string CurrentToken = Date.Year.ToString().Substring(2) +
                        (Date.Month < 10 ? "0" + Date.Month.ToString() : Date.Month.ToString()) +
                        (Date.Day < 10 ? "0" + Date.Day.ToString() : Date.Day.ToString());

                // Only the first six characters, the date part, are compared with today's prefix.
                // The random suffix is ignored.
                if (string.IsNullOrEmpty(PingTokenData) || (!string.IsNullOrEmpty(PingTokenData) && PingTokenData.Substring(0, 6) != CurrentToken))
                {
                    PingTokenData = CurrentToken + Utility.CreateRandomKey(3, Utility.KeyTypes.Mixed);
                    Save();
                    return PingTokenData;
                }
                else
                {
                    return PingTokenData;
                }
            }

            /// <summary>
            /// Reads the notification file on every call and returns a new dictionary. An empty
            /// file gives an empty dictionary without undistorting. If parsing throws, the file is
            /// emptied and an empty dictionary is returned.
            /// </summary>
            public Dictionary<string, string> Notifications() {

                Dictionary<string, string> NotificationsData = new Dictionary<string, string>();

                try
                {
                    string FileContents = Utility.OpenDataFile(NotificationsFilePath);
                    if (!string.IsNullOrEmpty(FileContents))
                        NotificationsData = Utility.DictionaryFromString(Utility.UnDistortText(FileContents), "‡", "†");
                }
                catch  // In event of corrupt settings file 
                {
                    DeleteAllNotifications();
                }

                return NotificationsData;
            }
            /// <summary>
            /// A key counts as new only if it is not stored. With SaveToFile true it is stored with
            /// Message, so the next call for the same key returns false. With SaveToFile false it
            /// stays new. The message of a key that is already stored is never replaced.
            /// </summary>
            public bool IsNotificationNew(string Key, string Message, bool SaveToFile = true)
            {
                bool New = false;
                Dictionary<string, string> NotificationsData = null;

                NotificationsData = Notifications();
                if (!NotificationsData.ContainsKey(Key))
                {
                    New = true;
                    if (SaveToFile)
                    {
                        NotificationsData.Add(Key, Message);
                        SaveNotifications(NotificationsData);
                    }
                }

                return New;
            }
            /// <summary>
            /// The stored message is a "`"-separated list whose last element is the seen flag. That
            /// element is overwritten and the file rewritten. A key that is not stored does
            /// nothing.
            /// </summary>
            public void MarkNotificationAsSeen(string Key)
            {
                Dictionary<string, string> NotificationsData = Notifications();

                if (NotificationsData.ContainsKey(Key))
                {
                    List<string> MessageData = Utility.ListFromString(NotificationsData[Key], "`");
                    // bool.ToString gives "True".
                    MessageData[MessageData.Count - 1] = (true).ToString();
                    NotificationsData[Key] = Utility.ListToString(MessageData, "`");
                    SaveNotifications(NotificationsData);
                }
            }
            public void DeleteNotification(string Key)
            {
                Dictionary<string, string> NotificationsData = Notifications();

                if (NotificationsData.ContainsKey(Key))
                {
                    NotificationsData.Remove(Key);
                    SaveNotifications(NotificationsData);
                }
            }
            /// <summary>
            /// Writes an empty string without DistortText. Notifications treats empty content as no
            /// entries before trying to undistort it.
            /// </summary>
            public void DeleteAllNotifications()
            {
                Utility.SaveDataFile(NotificationsFilePath, "");
            }

            /// <summary>
            /// Serializes the whole dictionary with the same separators that Notifications reads
            /// and replaces the file. If that fails, the file is emptied.
            /// </summary>
            private void SaveNotifications(Dictionary<string, string> NotificationsData)
            {
                string MessageData = "";

                try
                {
                    // An empty dictionary is not serialized, so the file gets the distorted form
                    // of empty text.
                    if (NotificationsData.Count > 0)
                        MessageData = Utility.DictionaryToString(NotificationsData, "‡", "†");

                    Utility.SaveDataFile(NotificationsFilePath, Utility.DistortText(MessageData));
                }
                catch  // In event of corrupt settings file 
                {
                    DeleteAllNotifications();
                }

            }






            /// <summary>
            /// Units is cast to Units.Types by its numeric value, so the two enums must list their
            /// members in the same order. This overload uses the given precision instead of the
            /// saved one.
            /// </summary>
            public Units GetQuantityFormatter(int UsePrecision)
            {
                return new Units((Units.Types)this.Units, UsePrecision, true);
            }
            /// <summary>
            /// Same as above, but uses the saved Precision.
            /// </summary>
            public Units GetQuantityFormatter()
            {
                return new Units((Units.Types)this.Units, this.Precision, true);
            }

            /// <summary>
            /// A point load maps to kN and a moment to kNm. UDL and UVL both map to kN per metre.
            /// Any other load type gives None.
            /// </summary>
            public Units.Quantities LoadFormat(Beam.Load.Types Type)
            {
                Units.Quantities UnitFormat = BeamAnalysisGlobal.Units.Quantities.None;

                // Choose units according to type of load
                switch (Type)
                {
                    case Beam.Load.Types.PointLoad: UnitFormat = BeamAnalysisGlobal.Units.Quantities.kN; break;
                    case Beam.Load.Types.UDL: UnitFormat = BeamAnalysisGlobal.Units.Quantities.kNpm; break;
                    case Beam.Load.Types.Moment: UnitFormat = BeamAnalysisGlobal.Units.Quantities.kNm; break;
                    case Beam.Load.Types.UVL: UnitFormat = BeamAnalysisGlobal.Units.Quantities.kNpm; break;

                }
                return UnitFormat;
            }

            /// <summary>
            /// Integer form for callers that hold the load type as a number. It casts in, calls the
            /// enum overload and casts the result back.
            /// </summary>
            public int LoadFormat(int Type)
            {
                return (int)LoadFormat((Beam.Load.Types)Type);
            }

            /// <summary>
            /// Joins the stored strings of all colors of the selected scheme into one key, so two
            /// schemes with the same stored strings give the same key. Each read can also replace
            /// an invalid color with black, as GetSchemeColorData does.
            /// </summary>
            public string ColorKey()
            {
                string Key = "";

                for (int n = 0; n < SCHEMECOLORCOUNT; n++)
                    Key += GetSchemeColorData(SelectedColorScheme, (SchemeColors)n);
                
                return Key;
            }

            //--------------------------------- COLOR FUNCTIONS -------------------------------------------

            public static bool IsColorSchemeReadOnly(string CheckColorSchemeName) { return (CheckColorSchemeName.Trim().ToUpper() == DEFAULTCOLORSCHEME.ToUpper() || CheckColorSchemeName.Trim().ToUpper() == COLORSCHEME_DARK.ToUpper()); }
            /// <summary>
            /// "Valid" here means the name is not taken yet. The dictionary lookup is
            /// case-sensitive, while IsColorSchemeReadOnly trims the name and ignores case.
            /// </summary>
            public bool IsColorSchemeNameValid(string CheckSchemeName) { return !this.ColorSchemes.ContainsKey(CheckSchemeName); }
            public bool ColorSchemeExists(string CheckSchemeName) { return this.ColorSchemes.ContainsKey(CheckSchemeName); }
            /// <summary>
            /// Returns false and changes nothing if the name is taken. Otherwise it adds a new list
            /// holding each color string of the source scheme, and can select the new scheme and
            /// save the scheme file.
            /// </summary>
            public bool CreateNewColorScheme(string NewSchemeName = "Custom", bool DuplicateCurrent = true, bool SelectScheme = true, bool Save = false)
            {
                string DuplicateSchemeName;

                if (this.IsColorSchemeNameValid(NewSchemeName))
                {
                    // The current scheme is copied only if duplicating was asked for and it still
                    // exists. Otherwise the light scheme is the source.
                    DuplicateSchemeName = DuplicateCurrent && this.ColorSchemes.ContainsKey(this.SelectedColorScheme) ? this.SelectedColorScheme : DEFAULTCOLORSCHEME;
                    this.ColorSchemes.Add(NewSchemeName, new List<string>());
                    for (int n = 0; n < SCHEMECOLORCOUNT; n++)
                        this.ColorSchemes[NewSchemeName].Add(this.ColorSchemes[DuplicateSchemeName][n]);
                    if (SelectScheme)
                        this.SelectedColorScheme = NewSchemeName;
                    if (Save)
                        this.SaveColorSchemes();
                    return true;
                }
                else
                {
                    return false;
                }

            }
            /// <summary>
            /// Deleting the selected scheme switches the selection to the light scheme first, so
            /// the color properties keep pointing at a scheme that exists. An unknown name is
            /// ignored.
            /// </summary>
            public  void    DeleteColorScheme(string DeleteSchemeName, bool Save = true)
            {
                if (this.ColorSchemes.ContainsKey(DeleteSchemeName))
                {
                    if (this.SelectedColorScheme == DeleteSchemeName)
                        this.SelectedColorScheme = DEFAULTCOLORSCHEME;
                    this.ColorSchemes.Remove(DeleteSchemeName);
                    if (Save)
                        this.SaveColorSchemes();
                }
            }
            /// <summary>
            /// Returns a new list of the names, so changing it does not touch the stored schemes.
            /// </summary>
            public List<string> ColorSchemeNames()
            {
                return this.ColorSchemes.Keys.ToList<string>();
            }
            /// <summary>
            /// Parses the stored string for one color, after the checks and fallbacks in
            /// GetSchemeColorData.
            /// </summary>
            public Color GetSchemeColor(string SchemeName, SchemeColors Color)
            {
                return Utility.ColorFromString(GetSchemeColorData(SchemeName, Color));
            }
            /// <summary>
            /// An unknown scheme or an out-of-range slot is silently ignored. A change stays in
            /// memory until SaveColorSchemes runs.
            /// </summary>
            public void  SetSchemeColor(string SchemeName, SchemeColors ColorType, Color ColorValue)
            {
                try { this.ColorSchemes[SchemeName][(int)ColorType] = Utility.ColorToString(ColorValue); }
                catch { }
            }
            /// <summary>
            /// A stored color must be found in ColorLibrary. If it is not, the slot is rewritten in
            /// memory as black and black is returned. If the lookup throws, for example on a
            /// deleted scheme name, the light scheme's value is returned. With three schemes
            /// present and a missing name, the count check keeps them and returns the light
            /// scheme's color.
            /// </summary>
            public string GetSchemeColorData(string SchemeName, SchemeColors Color)
            {
                try
                {
                    string Data = this.ColorSchemes[SchemeName][(int)Color];
                    if (Utility.IndexOfColor(Utility.ColorFromString(Data), ColorLibrary)==-1)
                    {
                        Data = Utility.ColorToString(Color: Android.Graphics.Color.Black);
                        SetSchemeColorData(SchemeName, Color, Data);
                    }
                    return Data;
                }
                catch
                {
                    // The schemes are rebuilt only when they are missing or fewer than two are
                    // left, so that the light scheme read below exists.
                    if (this.ColorSchemes == null)
                        this.ColorSchemes = DefaultColorSchemes();
                    if (this.ColorSchemes.Count < 2)
                        this.ColorSchemes = DefaultColorSchemes();
                    return this.ColorSchemes[DEFAULTCOLORSCHEME][(int)Color];
                }
            }
            public void  SetSchemeColorData(string SchemeName, SchemeColors ColorType, string ColorData)
            {
                try { this.ColorSchemes[SchemeName][(int)ColorType] = ColorData; }
                catch { }
            }
            /// <summary>
            /// Builds the light and dark schemes. The switch over the loop index puts each color at
            /// the list position that matches its SchemeColors value, which is how the color
            /// properties index it.
            /// </summary>
            private static Dictionary<string, List<string>> DefaultColorSchemes()
            {
                string  Name;
                Dictionary<string, List<string>> Schemes = new Dictionary<string, List<string>>();

                // LIGHT COLOR SCHEME
                Name = DEFAULTCOLORSCHEME;
                Schemes.Add(Name, new List<string>());
                for (int n = 0; n < SCHEMECOLORCOUNT; n++)
                    switch ((SchemeColors)n)
                    {
                        case SchemeColors.Background: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.White)); break;
                        case SchemeColors.Outline: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.Black)); break;
                        case SchemeColors.Dimension: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.Gray)); break;
                        case SchemeColors.Axis: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.Gray)); break;
                        case SchemeColors.Grid: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.Gainsboro)); break;
                        case SchemeColors.Load: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.DarkGray)); break;
                        case SchemeColors.Text: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.DarkGray)); break;
                        case SchemeColors.Highlight: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.Red)); break;
                    }

                // DARK COLOR SCHEME
                Name = COLORSCHEME_DARK;
                Schemes.Add(Name, new List<string>());
                for (int n = 0; n < SCHEMECOLORCOUNT; n++)
                    switch ((SchemeColors)n)
                    {
                        case SchemeColors.Background: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.Black)); break;
                        case SchemeColors.Outline: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.White)); break;
                        case SchemeColors.Dimension: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.LightGray)); break;
                        case SchemeColors.Axis: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.DimGray)); break;
                        case SchemeColors.Grid: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.Black)); break;
                        case SchemeColors.Load: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.Gainsboro)); break;
                        case SchemeColors.Text: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.GhostWhite)); break;
                        case SchemeColors.Highlight: Schemes[Name].Add(Utility.ColorToString(Color: Android.Graphics.Color.Red)); break;
                    }

                return Schemes;
            }
            /// <summary>
            /// Each scheme's list is joined with "√", then the name-to-text dictionary is joined
            /// with the same separators used for notifications, distorted and written over the
            /// scheme file.
            /// </summary>
            private void SaveColorSchemes() 
            {
                Dictionary<string, string> DataDictionary = new Dictionary<string, string>();

                foreach (string Key in this.ColorSchemes.Keys)
                    DataDictionary.Add(Key, Utility.ListToString(this.ColorSchemes[Key], "√"));

                Utility.SaveDataFile(this.ColorSchemesFilePath, Utility.DistortText(Utility.DictionaryToString(DataDictionary, "‡", "†")));
            }
            /// <summary>
            /// Reads the format written by SaveColorSchemes into a new dictionary. If anything
            /// fails, including a missing file, the built-in schemes are used and written back to
            /// disk at once.
            /// </summary>
            private void LoadColorSchemes()
            {
                try
                {
                    Dictionary<string, string> DataDictionary = Utility.DictionaryFromString(Utility.UnDistortText(Utility.OpenDataFile(this.ColorSchemesFilePath)), "‡", "†");
                    this.ColorSchemes = new Dictionary<string, List<string>>();

                    foreach (string Key in DataDictionary.Keys)
                        this.ColorSchemes.Add(Key, Utility.ListFromString(DataDictionary[Key], "√"));
                }
                catch
                {
                    this.ColorSchemes = DefaultColorSchemes();
                    SaveColorSchemes();
                }
            }

			/// <summary>
			/// Color schemes load first, before settings. The settings file is read only when it
			/// exists and LoadFile is true. Reset relies on LoadFile false to get an instance with
			/// default values. The install date is stamped and saved only the first time a loaded
			/// file lacks it.
			/// </summary>
			public ApplicationSettings(bool LoadFile = true)
            {
                LoadColorSchemes();

                if (System.IO.File.Exists(this.SettingsFilePath))
                    if (LoadFile)
                    {
                        Load();

                        if (string.IsNullOrEmpty(this.InstallDate))
                        {
                            this.InstallDate = System.DateTime.Now.ToString();
                            Save();
                        }

                    }


            }
        }
	}
}
