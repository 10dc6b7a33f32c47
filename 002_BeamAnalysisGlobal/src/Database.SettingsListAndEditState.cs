using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.OS;
using Android.Widget;
using Android.Gms.Ads;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Android.Content;
using BeamAnalysisLibrary;
using Clans.Fab;

namespace BeamAnalysisGlobal
{
    /// <summary>
    /// This module defines the global properties of the BeamAnalysis application
    /// including application/user file locations, stock units, system database 
    /// and user records.
    /// </summary>
    static partial class Database
    {
        /// <summary>
        /// Builds every preference entry keyed by Setting.Key, so two entries with the same title
        /// would make Dictionary.Add throw. Converter is handed back so callers can parse edited
        /// values with the same unit formatter used to display them here.
        /// </summary>
        private static Dictionary<string, Utility.Setting> CompileAppSettings(out Units Converter, bool LoadDefaults = false)
        {
            // Current selected application settings
            ApplicationSettings Settings = null;
            Utility.Setting Setting = default(Utility.Setting);
            Dictionary<string, Utility.Setting> AllSettings = new Dictionary<string, Utility.Setting>();

            // Use application defaults if LoadDefaults is true
            if (LoadDefaults)
            {
                // Passing false builds a fresh settings object that is independent of the live
                // Database.Settings, so defaults can be shown without changing what the user
                // currently has.
                Settings = new ApplicationSettings(false);
            }
            else
            {
                // Use current application settings fed by user
                Settings = Database.Settings;
            }

            // Get a reference to teh quantity converter
            Converter = Settings.GetQuantityFormatter();

            // Get all available color scheme names in the color library and include build-in output styles
            List<string> ColorSchemeNames = Settings.ColorSchemeNames();
            // The order of each option list must follow the numeric order of the enum or flag it
            // displays, because entries are looked up by casting the setting to int and using that
            // as the list index.
            List<string> LoadDimensionStyle = new List<string>(new string[] { "None", "Point Only", "Moment Only", "UDL Only", "Point/Moment", "All" });
            // Index 0 is straight lines and index 1 is arches, matching DRAWING_CURVED_DL_STYLE
            // false or true further down.
            List<string> EDLStyle = new List<string>(new string[] { "Lines", "Arches" });
            List<string> UnitSystems = new List<string>(new string[] { "None", "Metric", "Imperial" });
            List<string> GridStyle = new List<string>(new string[] { "None", "Horizontal", "Vertical", "Both" });
            List<string> BeamType = new List<string>(new string[] { "Custom", "Simply-Supported", "Cantilever", "Propped Cantilever", "Fixed-Ended", "Continuous" });
            // The strings in this list are matched by their text against DefaultNoOfSpans, so they
            // must stay plain integers with no units.
            List<string> Spans = new List<string>(new string[] { "1", "2", "3", "4", "5" });
            // Analysis method values start at 1, which is why the lookups below subtract 1 before
            // indexing into this list.
            List<string> AnalysisMethods = new List<string>(new string[] { "Gaussian Elimination", "Cholesky Square-Root", "Gauss-Jordan", "Inverse Method" });

            // Retrieve live load types from live load class and also append a custom category
            List<string> LiveLoadTypes = Database.Project.CurrentBeam.LiveLoad.LiveLoadTypes(true, Converter.Format, 5);
            // The selected index equals the number of decimal places, so Precision 2 selects
            // "0.00". The stored precision therefore has to stay between 0 and 5.
            List<string> Precisions = new List<string>(new string[] { "0", "0.0", "0.00", "0.000", "0.0000", "0.00000" });
            // These labels must match the text LoadCaseHideDelay builds below, because the
            // selected entry is found by comparing strings.
            List<string> SwitchDelays = new List<string>(new string[] { "6 seconds", "10 seconds", "15 seconds", "30 seconds", "1 minute", "5 minutes" });
            // Turns the stored number of seconds into a label from SwitchDelays. For example, 15
            // gives "15 seconds", 60 gives "1 minute" and 300 gives "5 minutes". A value that has
            // no matching label, such as 90 which gives "1 minutes", falls back to index 0 in the
            // IndexOf call below.
            string LoadCaseHideDelay = (Settings.LoadcaseTogglerDelaySecs < 60) ? Settings.LoadcaseTogglerDelaySecs + " seconds" : (Settings.LoadcaseTogglerDelaySecs == 60) ? "1 minute" : (Settings.LoadcaseTogglerDelaySecs / 60) + " minutes";

            // Add general options
            Setting = new Utility.Setting(Utility.Setting.Category.General, "Precision", Settings.Precision.ToString(), "General precision setting for quantities such as dimensions, load values, forces etc.", Precisions, Settings.Precision);
            // Each Setting is added right after it is built. Reusing the same variable is fine
            // because every entry is a newly constructed object.
            AllSettings.Add(Setting.Key, Setting);
            // Units is cast directly to an index, so None, Metric and Imperial must stay in the
            // order of the enum values.
            Setting = new Utility.Setting(Utility.Setting.Category.General, "Units", UnitSystems[(int)Settings.Units], "Choose system of units used in expressing quantities.", UnitSystems, (int)Settings.Units);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.General, "Auto-Hide Loadcase Switcher", Utility.BooleanToYesNo(Settings.AutoHideLoadcaseToggler), "Automatically hide the loadcase switcher button or show button permanently.", Settings.AutoHideLoadcaseToggler);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.General, "Loadcase Switcher Delay", LoadCaseHideDelay, "Time interval before hiding the loadcase switcher button.", SwitchDelays, Utility.IndexOf(LoadCaseHideDelay, SwitchDelays, 0, true));
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.General, "Show Loadcase Title", Utility.BooleanToYesNo(Settings.ShowLoadcaseTitleInDrawing), "Show current loadcase title beneath diagrams.", Settings.ShowLoadcaseTitleInDrawing);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.General, "Include Span Values", Utility.BooleanToYesNo(Settings.ShowSpanValuesInReports), "Add critical moment and shear values for each beam span in analysis reports.", Settings.ShowSpanValuesInReports);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.General, "Include Deflection and Slope", Utility.BooleanToYesNo(Settings.ShowDeflectionAndSlope), "Add max. deflection and end slope values for beam/span(s) in analysis reports.", Settings.ShowDeflectionAndSlope);
            AllSettings.Add(Setting.Key, Setting);
            // This is the only general entry whose display value is empty and whose title comes
            // from Choose. An index that falls outside the list returns "" rather than throwing.
            Setting = new Utility.Setting(Utility.Setting.Category.General, "Analysis Method", "", Utility.Choose((int)Settings.DefaultAnalysisMethod - 1, AnalysisMethods, ""), AnalysisMethods, (int)Settings.DefaultAnalysisMethod - 1);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.General, "Show Tips", Utility.BooleanToYesNo(Settings.ShowTips), "Enable or disable quick app usage tips.", Settings.ShowTips);
            AllSettings.Add(Setting.Key, Setting);

            // Add drawing options
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Auto-Resize Drawing", Utility.BooleanToYesNo(Settings.DRAWING_AUTOSIZE), "Adjust drawing sizes automatically (for supports, loads etc) according to beam span lengths.", Settings.DRAWING_AUTOSIZE);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Show B.M.D", Utility.BooleanToYesNo(Settings.DRAWING_SHOW_BMD), "Show or hide bending moment diagrams from beam drawings.", Settings.DRAWING_SHOW_BMD);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Show S.F.D", Utility.BooleanToYesNo(Settings.DRAWING_SHOW_SFD), "Show or hide shear force diagrams from beam drawings.", Settings.DRAWING_SHOW_SFD);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Invert Axis", Utility.BooleanToYesNo(Settings.DRAWING_INVERT_AXIS), "Reverse the positive and negative sides of bending moment and shear force diagrams.", Settings.DRAWING_INVERT_AXIS);
            AllSettings.Add(Setting.Key, Setting);
            // The numeric entries take a minimum, a maximum, the current value and the number of
            // decimal places. The slider range here is 0.25 to 2.5.
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Plot Size", Utility.FormatNumber((decimal)Settings.DRAWING_PLOT_SIZE, 2), "Scale factor used in sizing bending moment and shear force diagrams.", 0.25F, 2.5F, Settings.DRAWING_PLOT_SIZE, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Plot Gap", Utility.FormatNumber((decimal)Settings.DRAWING_PLOT_DROP, 2), "Factor used in adjusting the space between diagrams.", 0.5F, 5, Settings.DRAWING_PLOT_DROP, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Plot Spacing", Utility.FormatNumber((decimal)Settings.DRAWING_PLOT_SPACING, 2), "Plot point interval that determines the smoothness of the bending moment and shear force diagrams.", 0.1F, 1, Settings.DRAWING_PLOT_SPACING, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Plot Deflected Shape", Utility.BooleanToYesNo(Settings.DRAWING_SHOW_DEFLECTION), "Plot the deflected shape for analyzed loadcases within the beam drawing.", Settings.DRAWING_SHOW_DEFLECTION);
            AllSettings.Add(Setting.Key, Setting);
            // Deflection scale is stored as one tenth of the displayed value, so a stored 0.5
            // appears as 5.0 on a 1 to 10 range. Code that reads this entry back has to divide by
            // 10.
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Deflection Magnification", Utility.FormatNumber((decimal)Settings.DRAWING_DEFLECTION_SCALE * 10, 1), "Factor used in exaggerating deflection so it can be clearly seen.", 1, 10, Settings.DRAWING_DEFLECTION_SCALE * 10, 1);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Show Max. Deflection", Utility.BooleanToYesNo(Settings.DRAWING_SHOW_MAX_DEFLECTION), "Show or hide max. span deflection within the plot of the deflected beam shape.", Settings.DRAWING_SHOW_MAX_DEFLECTION);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Show Support Reactions", Utility.BooleanToYesNo(Settings.DRAWING_SHOW_SUPPORT_RXNS), "Show or hide support reaction values beneath support(s) in the beam drawing.", Settings.DRAWING_SHOW_SUPPORT_RXNS);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Show Nodes", Utility.BooleanToYesNo(Settings.DRAWING_SHOW_NODES), "Show or hide points on the beam that was sectioned during stiffness matrix analysis.", Settings.DRAWING_SHOW_NODES);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Node Size", Utility.FormatNumber((decimal)Settings.DRAWING_NODE_SIZE, 2), "Factor used in sizing section nodes drawn on the beam.", 0.02F, 0.25F, Settings.DRAWING_NODE_SIZE, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Support Size", Utility.FormatNumber((decimal)Settings.DRAWING_SUPPORT_SIZE, 2), "Factor used in adjusting the size of beam supports.", 0.1F, 2, Settings.DRAWING_SUPPORT_SIZE, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "UDL/UVL Size", Utility.FormatNumber((decimal)Settings.DRAWING_UDL_SIZE, 2), "Scale factor used in sizing uniformly distributed and Uniformly varying loads.", 0.25F, 2, Settings.DRAWING_UDL_SIZE, 2);
            AllSettings.Add(Setting.Key, Setting);
            // The boolean is mapped to an index: true selects "Arches" and false selects "Lines".
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "UDL/UVL Style", EDLStyle[Settings.DRAWING_CURVED_DL_STYLE ? 1 : 0], "Specifies the style used in drawing uniformly distributed and uniformly varying loads.", EDLStyle, Settings.DRAWING_CURVED_DL_STYLE ? 1 : 0);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Spot Load Size", Utility.FormatNumber((decimal)Settings.DRAWING_SPOTLOAD_SIZE, 2), "Scale factor used in sizing of point and moment loads.", 0.25F, 2, Settings.DRAWING_SPOTLOAD_SIZE, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Show Dimensions", Utility.BooleanToYesNo(Settings.DRAWING_SHOW_DIM), "Show or hide dimensions in beam drawings.", Settings.DRAWING_SHOW_DIM);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Dimension Size", Utility.FormatNumber((decimal)Settings.DRAWING_DIM_SIZE, 2), "Scale factor used in adjusting the size of dimension lines in beam drawings.", 0.1F, 1, Settings.DRAWING_DIM_SIZE, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Dimension Drop", Utility.FormatNumber((decimal)Settings.DRAWING_DIM_DROP, 2), "Factor used in adjusting the spacing between dimension lines and text.", 0.2F, 5, Settings.DRAWING_DIM_DROP, 2);
            AllSettings.Add(Setting.Key, Setting);
            // If the stored style enum falls outside the six entries in LoadDimensionStyle,
            // indexing here throws.
            Setting = new Utility.Setting(Utility.Setting.Category.Diagrams, "Load Dimension Style", LoadDimensionStyle[(int)Settings.DRAWING_LOAD_DIMSTYLE], "Specifies what load dimensions to draw.", LoadDimensionStyle, (int)Settings.DRAWING_LOAD_DIMSTYLE);
            AllSettings.Add(Setting.Key, Setting);

            // Add grid lines options
            Setting = new Utility.Setting(Utility.Setting.Category.GridLines, "Grid Type", GridStyle[(int)Settings.GRID_TYPE], "Type of grid lines to display. Choose None to hide grid lines.", GridStyle, (int)Settings.GRID_TYPE);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.GridLines, "Grid X Spacing", Utility.FormatNumber((decimal)Settings.GRID_XSPACING, 2), "Specfies the spacing between vertical grid lines drawn along the X-axis.", 0.1F, 10, Settings.GRID_XSPACING, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.GridLines, "Grid Y Spacing", Utility.FormatNumber((decimal)Settings.GRID_YSPACING, 2), "Specifies the spacing between horizontal grid lines drawn along the Y-axis.", 0.1F, 10, Settings.GRID_YSPACING, 2);
            AllSettings.Add(Setting.Key, Setting);
            // Colour entries carry only a colour value and a description, with no list of options.
            Setting = new Utility.Setting(Utility.Setting.Category.GridLines, "Grid Color", Settings.GridColor, "Color used in drawing grid lines.");
            AllSettings.Add(Setting.Key, Setting);

            // Add color scheme options
            Setting = new Utility.Setting(Utility.Setting.Category.Colors, "Color Scheme", "Specifies the collection of colors using in plotting diagrams and matrices.", ColorSchemeNames, new List<string>(new string[] { "Light", "Dark" }), Utility.IndexOf(Settings.SelectedColorScheme, ColorSchemeNames, 0, true), "<Create New>");
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Colors, "Background Color", Settings.BackgroundColor, "Color used for the background of diagrams and matrices.");
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Colors, "Outline Color", Settings.OutlineColor, "Color used in drawing beam spans and supports.");
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Colors, "Dimension Color", Settings.DimensionColor, "Color used for drawing dimension lines.");
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Colors, "Axis Color", Settings.AxisColor, "Color used for drawing axis lines of the bending moment and shear force diagrams.");
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Colors, "Load Color", Settings.LoadColor, "Color used in drawing beam loads i.e. point, moment and uniformly-distributed loads.");
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Colors, "Text Color", Settings.TextColor, "Color used in rendering text. The text shown in B.M.D and S.F.D inherit the colors of the corresponding loadcase.");
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Colors, "Text Highlight Color", Settings.TextHighlightColor, "Color used in highlighting text such as non-zero cells in matrices.");
            AllSettings.Add(Setting.Key, Setting);

            // Add matrix options
            Setting = new Utility.Setting(Utility.Setting.Category.Matrices, "Element Precision", Settings.MATRIX_ELEMENT_PRECISION.ToString(), "Precision setting for matrix elements.", Precisions, Settings.MATRIX_ELEMENT_PRECISION);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Matrices, "Cell Spacing", Utility.FormatNumber((decimal)Settings.MATRIX_CELL_SPACING, 2), "Factor used in adjusting the spacing of matrix elements.", 0.1F, 10, Settings.MATRIX_CELL_SPACING, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Matrices, "Show Brackets", Utility.BooleanToYesNo(Settings.MATRIX_SHOW_BRACKETS), "Show or hide brackets on the sides of matrices.", Settings.MATRIX_SHOW_BRACKETS);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Matrices, "Show Labels", Utility.BooleanToYesNo(Settings.MATRIX_SHOW_LABEL), "Show or hide labels used to identify the matrix.", Settings.MATRIX_SHOW_LABEL);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Matrices, "Show Title", Utility.BooleanToYesNo(Settings.MATRIX_SHOW_TITLE), "Show or hide the full matrix name.", Settings.MATRIX_SHOW_TITLE);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.Matrices, "Highlight Non-Zero Elements", Utility.BooleanToYesNo(Settings.MATRIX_HIGHLIGHT_NON_ZERO), "Highlight non-zero matrix elements in Red.", Settings.MATRIX_HIGHLIGHT_NON_ZERO);
            AllSettings.Add(Setting.Key, Setting);

            // Add drawing export
            Setting = new Utility.Setting(Utility.Setting.Category.Export, "Export Scaling", Utility.FormatNumber((decimal)Settings.ExportScaleFactor, 2), "Scale factor used in scaling the image size of exported graphics (drawings and matrices).", 1, 5, Settings.ExportScaleFactor, 2);
            AllSettings.Add(Setting.Key, Setting);
            // Curve quality is a whole number with 0 decimals, limited to the range 10 to 50.
            Setting = new Utility.Setting(Utility.Setting.Category.Export, "Export Curve Quality", Settings.ExportCurveQuality.ToString(), "Factor used in adjusting the smoothness of curves (circles and arcs) in exported graphics.", 10, 50, Settings.ExportCurveQuality, 0);
            AllSettings.Add(Setting.Key, Setting);

            // Add default beam definition options
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Beam Type", "", Utility.Choose((int)Settings.DefaultBeamType, BeamType, ""), BeamType, (int)Settings.DefaultBeamType);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Beam Name", Settings.DefaultBeamNamePrefix, "Default name applied to newly added beams.", Utility.Setting.TextType.PlainText, 2);
            AllSettings.Add(Setting.Key, Setting);
            // Stored defaults are kept in base units. Each one is converted to the active unit
            // system for display and has its unit symbol appended after a space, so parsing the
            // value back means removing that suffix first.
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Beam Breadth", Utility.FormatNumber(Converter.Convert(Settings.DefaultBeamBreadth, Units.Quantities.mm), Settings.Precision) + " " + Converter.Symbol(Units.Quantities.mm), "Default cross-section breadth value applied to newly added beams.", Utility.Setting.TextType.DecimalNumber, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Beam Depth", Utility.FormatNumber(Converter.Convert(Settings.DefaultBeamDepth, Units.Quantities.mm), Settings.Precision) + " " + Converter.Symbol(Units.Quantities.mm), "Default cross-section depth value applied to newly added beams.", Utility.Setting.TextType.DecimalNumber, 2);
            AllSettings.Add(Setting.Key, Setting);
            // The unit weight is a weight per volume: it is converted using the kNpCum quantity,
            // and its symbol comes from the same quantity.
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Unit Weight", Utility.FormatNumber(Converter.Convert(Settings.DefaultUnitWeight, Units.Quantities.kNpCum), Settings.Precision) + " " + Converter.Symbol(Units.Quantities.kNpCum), "Default unit weight value applied to newly added beams.", Utility.Setting.TextType.DecimalNumber, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Span Length", Utility.FormatNumber(Converter.Convert(Settings.DefaultSpanLength, Units.Quantities.m), Settings.Precision) + " " + Converter.Symbol(Units.Quantities.m), "Default length value applied to the spans of newly added beams.", Utility.Setting.TextType.DecimalNumber, 2);
            AllSettings.Add(Setting.Key, Setting);
            // The fallback here is -1 rather than 0, so a span count outside 1 to 5 leaves nothing
            // selected instead of selecting the first entry.
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Number of Spans", Settings.DefaultNoOfSpans.ToString(), "Default number of spans applied to newly added beams.", Spans, Utility.IndexOf(Settings.DefaultNoOfSpans.ToString(), Spans, -1, true));
            AllSettings.Add(Setting.Key, Setting);
            // The live load title and index come from the current beam's live load object, so
            // Project.CurrentBeam must already exist before this method runs.
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Live Load Category", "", Database.Project.CurrentBeam.LiveLoad.LiveLoadTitle(Settings.DefaultLiveLoadSelection), LiveLoadTypes, Database.Project.CurrentBeam.LiveLoad.SelectionToIndex(Settings.DefaultLiveLoadSelection));
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Live Load Value", Utility.FormatNumber(Converter.Convert(Settings.DefaultLiveLoadValue, Units.Quantities.kNpm), Settings.Precision) + " " + Converter.Symbol(Units.Quantities.kNpm), "Custom live load value applied to newly added beams if live load category is set to Custom.", Utility.Setting.TextType.DecimalNumber, 2);
            AllSettings.Add(Setting.Key, Setting);
            // Very large or very small moduli are shown as an exponent using the same 1000000 and
            // 0.01 limits. Otherwise the value is formatted at the general precision. The exponent
            // test is done on the stored value, while the formatting is done on the converted
            // value.
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Young's Modulus of Elasticity (E)", (Utility.RequiresExponent(Settings.DefaultYoungsModulus, 2, 1000000, 0.01M) ? Utility.NumberToExponent(Converter.Convert(Settings.DefaultYoungsModulus, Units.Quantities.E), -1, 1000000, 0.01M) : Utility.FormatNumber(Converter.Convert(Settings.DefaultYoungsModulus, Units.Quantities.E), Settings.Precision)) + " " + Converter.Symbol(Units.Quantities.E), "Default Young's Modulus of Elasticity (E) material property.", Utility.Setting.TextType.DecimalNumber, 2);
            AllSettings.Add(Setting.Key, Setting);
            // Uses the same rule for choosing between exponent and plain format as the modulus
            // above.
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Second Moment of Area (I)", (Utility.RequiresExponent(Settings.DefaultMomentOfInertia, 2, 1000000, 0.01M) ? Utility.NumberToExponent(Converter.Convert(Settings.DefaultMomentOfInertia, Units.Quantities.I), -1, 1000000, 0.01M) : Utility.FormatNumber(Converter.Convert(Settings.DefaultMomentOfInertia, Units.Quantities.I), Settings.Precision)) + " " + Converter.Symbol(Units.Quantities.I), "Default Second Moment of Area (I) material property.", Utility.Setting.TextType.DecimalNumber, 2);
            AllSettings.Add(Setting.Key, Setting);
            Setting = new Utility.Setting(Utility.Setting.Category.DefaultBeam, "Auto-Generate Loadcases", Utility.BooleanToYesNo(Settings.AutoGenerateLoadcases), "Generate load cases automatically for beams according to BS 8110 standards.", Settings.AutoGenerateLoadcases);
            AllSettings.Add(Setting.Key, Setting);

            // Return collection of settings ready to read/write
            return AllSettings;
        }

        #region Properties and Constants
        public static readonly string AppVersion = "SB 1.2.0";                  // Global product version
        public static readonly string CompanyName = "Example Software®";        // Company name
        public static readonly string CompanyEmail = "support@company.example";  // Company email contact
        public static readonly string CompanySupportLine = "+10000000000";       // Support phone contact
        public static readonly string ProductName = "Simple Beams";                // Global product name
        public static readonly string ProductDescription = "Structural Analysis of Beam Structures"; // Product description
        #endregion

        #region Fields
        // Global references to user interface components/controls
        public static HomeScreen Home = null;                         // Reference to the main interface on the main activity
        public static FrameLayout UpSlidingPanel = null;              // Reference to the drop down analysis summary panel
        public static DrawerLayout SlidingMenu = null;                // Reference to the slide-in side menu
        public static FloatingActionMenu ActionButton = null;         // Reference to the floating action button activated menu
        public static FloatingActionButton ProgressButton = null;     // Reference to floating progress button
        public static FloatingActionButton LoadcaseToggleButton = null; // Reference to floating button used to show/hide loadcase switcher
        public static ViewPager Tabs = null;                          // Reference to the tab layout on the main activity
        public static ViewPager EditTabs = null;                      // Reference to the editor panels within the edit fragment
        public static ViewPager ViewerTabs = null;                    // Reference to the tab panels within the viewer fragment
        public static ContentFragment ContentHostFragment = null;     // Reference to the main content viewer (content fragment)
        public static LinearLayout EditTabAddButton = null;           // Reference to the add button layout on the edit tabs
        public static LinearLayout EditTabApplyButton = null;         // Reference to the apply button layout on the edit tabs
        public static LinearLayout EditTabDeleteButton = null;        // Reference to the delete button layout on the edit tabs
        public static LinearLayout AdPanel = null;                    // Reference to the ad panel displaying banner ad
        public static AdView AdViewer = null;                         // Adview fragment reference to the ad view

        // Runtime global objects
        public static EventLogger EventLogs = null;                   // Reference to the global error logger
        /// <summary>
        /// The settings dialog reads from this when it is not loading defaults, so it must be
        /// assigned before CompileAppSettings is called.
        /// </summary>
        public static ApplicationSettings Settings = null;            // Global application preferences
        public static AppProject Project = null;                      // Global analysis project information
        /// <summary>
        /// The colour count from ColorNames is passed into every Beam clone made by EditState, so
        /// it must be filled before any edit begins.
        /// </summary>
        internal static Dictionary<string, Utility.ColorEntity> ColorLibrary = null;// Reference to the internal color schemes
        internal static List<string> ColorNames = null;               // Collection of all color names in the default schemes and custom list
        internal static int CustomColorCount = 0;                     // Total number of custom colors in schemes

        // Window state and application environment settings
        public static string ClipBoard = "";                          // Content of the clipboard
        /// <summary>
        /// This is the project-wide flag. Each EditState also has its own ChangesMade flag for the
        /// edit session it covers.
        /// </summary>
        public static bool ChangesMade = false;                       // Determines if current beam parameters were altered
        public static bool IsSlidingMenuOpen = false;                 // Determines if sliding menu fragment is visible
        public static bool IsActionMenuOpen = false;                  // Determines if floating action button menu is expanded
        public static FileSelectionModes PendingFileSelection = FileSelectionModes.None;// Determines if application is expecting a selected file to open

        // Project analysis meta data
        public static bool IsAnalyzing = false;                       // Determines if application is analyzing a beam(s)
        public static bool AnalyzingAll = true;                       // Determines if analysis process should process all beams
        public static bool AnalysisCancelled = false;                 // Determines if analysis process was cancelled
        public static int AnalysisProgress = 0;                       // Beam analysis progress
        public static int AnalysisIndex = 0;                          // Beam analysis index
        /// <summary>
        /// AnalysisIndex, AnalysisCount and AnalysisBeamIndex together track progress when a batch
        /// of beams is analysed.
        /// </summary>
        public static int AnalysisCount = 0;                          // Count of beams to analyze
        public static int AnalysisBeamIndex = 0;                      // Current beam being analyzed in the project

        // Dialogs
        internal static AlertDialog RegisterDialog = null;           // Reference to the application registration dialog
        internal static AlertDialog UnlockDialog = null;             // Reference to the premium features unlock dialog
        internal static AlertDialog SettingsDialog = null;           // Reference to the application settings dialog
        internal static AlertDialog FAQDialog = null;                // Reference to the frequently asked question dialog
        internal static AlertDialog ContactDialog = null;            // Dialog for displaying company contact and website details
        internal static AlertDialog TermsDialog = null;              // Dialog for displaying the terms/about/version-information
        internal static AlertDialog MessagesDialog = null;           // Dialog for displaying any form of messages that will block the main UI
        internal static AlertDialog TextViewerDialog = null;         // Dialog to view multi-plain/rich text content
        internal static AlertDialog AdvertDialog = null;             // Dialog used to show device advertiser ID
        #endregion

        #region Functions/Methods
        // Global application asynchronous task response timer
        static PersistentTimer ApplicationTimer = null;
        static bool ApplicationTaskRunning = false;
        static List<WebIntents> RunningIntents = new List<WebIntents>();

        // Folder references for application file storage
        internal static string[] Storage = new string[5];                // Collection of static reference to physical folders on disk
        static int ReaderIndex = -1;
        static int CheckingTrialNoticeCount = 0;

        // Store tips locally and determine when to show tips to user
        internal static bool IsShowingTip = false;                      // Determines if the application is showing a tip
        internal static bool AwaitingOpenColorSelector = false;         // Determines if the app should open color selector once tips are exiting
        /// <summary>
        /// Item1 is the tip title and Item2 is the page shown for that tip.
        /// </summary>
        internal static List<Tuple<string, string>> AllTips = new List<Tuple<string, string>>();// List of all tips; string 1 = tip title, string 2 = tip X.html
        internal static List<int> TipDisplayList = new List<int>();     // Index of details references (AllTips index is tipdisplaylist value)
        /// <summary>
        /// The entries are positions in TipDisplayList, which in turn indexes AllTips, so a tip is
        /// reached through two levels of lookup.
        /// </summary>
        internal static List<int> TipViewList = new List<int>();        // Actual tips to display; values are indexes set in tipviewindex
        internal static int TipViewIndex = 0;                           // Index used in determining the tip number; a sequence of tipdisplaylist indexes
        internal static DateTime LastTipViewTime = default(DateTime);   // Timestamp of last tip viewed
        internal static bool HasPromptedForDemo = false;                // Determines if the application has prompted user for demo loading
        static List<int> SampledColors = new List<int>();
        #endregion

        #region States
        /// <summary>
        /// Define a structure used in managing the freezing and retrieval of edit
        /// parameters on the edit tabs. States are loaded when edit tabs are swiped.
        /// </summary>
        public partial class EditState
        {
            #region Constructor
            /// <summary>
            /// Freezes a copy of a beam for span or support editing. The original beam in the
            /// project is not changed until the edit is applied.
            /// </summary>
            public EditState(EditTabPagerAdapter.EditTypes Type, string BeamName, int SelectedSpanIndex = 1, int SelectedTab = 0)
            {
                // Determine type for use in loading set of edit textbox states and edittab index
                EditType = Type;
                this.SelectedTab = SelectedTab;
                EditBeamName = BeamName;

                // Make a clone of the beam running parameters being edited
                EditParameters = new Beam(Database.Project.Beam(BeamName).Token, Database.Project.Beam(BeamName).ToString(), ColorNames.Count);
                // The analysed flag has to be read before ClearAnalysis wipes it. This is how the
                // state remembers that the beam was analysed before.
                WasAnalyzed = EditParameters.HasPerformedAnalysis;
                EditParameters.ClearAnalysis();

                // Set the index of the span currently viewed so that inline edits can be set immediate
                this.SelectedSpanIndex = SelectedSpanIndex;
            }

            /// <summary>
            /// Used for loadcase and load editing. Passing an empty loadcase name leaves the
            /// loadcase and load indices at -1.
            /// </summary>
            public EditState(EditTabPagerAdapter.EditTypes Type, string BeamName, string LoadcaseName, int LoadIndex, int SelectedTab)
            {
                // Determine type for use in loading set of edit textbox states and edittab index
                EditType = Type;
                this.SelectedTab = SelectedTab;
                EditBeamName = BeamName;
                EditLoadcaseName = LoadcaseName;

                // Make a clone of the beam running parameters being edited
                EditParameters = new Beam(Database.Project.Beam(BeamName).Token, Database.Project.Beam(BeamName).ToString(), ColorNames.Count);
                WasAnalyzed = EditParameters.HasPerformedAnalysis;
                EditParameters.ClearAnalysis();

                // Set the index of the load currently viewed so that inline edits can be set immediate
                if (!string.IsNullOrEmpty(LoadcaseName))
                {
                    SelectedLoadIndex = LoadIndex;
                    // The loadcase is looked up by title in the cloned beam, so the title has to
                    // exist there or the Index access fails.
                    SelectedLoadcaseIndex = EditParameters.BeamLoadcases.FindLoadcaseFromTitle(LoadcaseName).Index;
                    // If a loadcase that has loads arrives with no load selected, the first load
                    // (index 1) is selected, which shows that load indices here start at 1.
                    if (EditParameters.BeamLoadcases[SelectedLoadcaseIndex].Loading.Count > 0 && SelectedLoadIndex == -1) SelectedLoadIndex = 1;
                }
            }

            // Overload the constructor used in serialization
            internal EditState(string DataSource)
            {
                // Restores the fields from text written by ToString. Analysis results are cleared
                // again because an EditState never carries analysis results.
                FromString(DataSource);
                if (EditParameters != null) EditParameters.ClearAnalysis();
            }
            #endregion

            #region Destructor
            /// <summary>
            /// Clears the references to Android views so that the finalizer does not hold on to
            /// them.
            /// </summary>
            ~EditState()
            {
                EditFieldWithFocus = null;
                SelectedEditTab = null;
            }
            #endregion

            #region Fields
            // X.State Tracking Variables
            public EditTabPagerAdapter.EditTypes EditType = EditTabPagerAdapter.EditTypes.EditBeam;
            public Java.Lang.Object SelectedEditTab;         // Object used to track the currently selected tab view

            // Set of edit state boolean variables
            public int BeamTabBlockFlag = -1;                // Determines if beam tab controls were toggled (called)
            public int SpanTabBlockFlag = -1;                // Determines if span tab controls were toggled (called)
            public int SupportTabBlockFlag = -1;             // Determines if support tab controls were toggled (called)
            public int LoadcaseTabBlockFlag = -1;            // Determines if load case tab controls were toggled (called)
            public int LoadTabBlockFlag = -1;                // Determines if beam loading tab controls were toggled (called)

            // Define edit session specific global properties
            public string EditBeamName = "";                 // References the name of the beam being edited
            public string EditLoadcaseName = "";             // References the name of the loadcase being edited

            // Runtime edit tracking variables
            public EditText EditFieldWithFocus;              // Determines which textedit field should be loaded with focus
            public Beam EditParameters = null;               // Session specific beam parameters and settings

            // Application gui/editor state variables
            public int SelectedTab = -1;                     // Determines which edit tabs will be selected on next load
            /// <summary>
            /// Span and support indices start at 1, while loadcase and load indices use -1 to mean
            /// none is selected.
            /// </summary>
            public int SelectedSpanIndex = 1;                // Index of span being currently viewed in edit panel
            public int SelectedSupportIndex = 1;             // Index of support being currently viewed in edit panel
            public int SelectedLoadcaseIndex = -1;           // Index of load case being currently viewed in edit panel
            public int SelectedLoadIndex = -1;               // Index of load being currently viewed in edit panel

            // Edit modification state variables
            public bool ChangesMade = false;                 // Determines if changes were made to edited beam parameters
            public bool RequiresZoomAll = false;             // Determines if zoom all should be called after making changes
            public bool WasAnalyzed = false;                 // Determines if beam was analyzed prior to state freeze
            #endregion

            #region Functions
            #region Serialization
            /// <summary>
            /// The order of the fields here is the format that FromString reads, so fields must be
            /// added or reordered in both places together.
            /// </summary>
            internal string ToString()
            {
                List<string> RetVal = new List<string>();

                // A state with no beam is written as an empty string, which keeps the number of
                // fields the same.
                string bm = "";

                if (EditParameters != null)
                    bm = EditParameters.ToString();

                // Add attributes
                RetVal.Add(((int)EditType).ToString());
                RetVal.Add(EditBeamName);
                RetVal.Add(EditLoadcaseName);
                // The beam's own text is written inline as one field, so the beam's serialized
                // form must never contain the "¿" separator.
                RetVal.Add(bm);
                RetVal.Add(SelectedTab.ToString());
                RetVal.Add(ChangesMade.ToString());
                RetVal.Add(SelectedSpanIndex.ToString());
                RetVal.Add(SelectedSupportIndex.ToString());
                RetVal.Add(SelectedLoadcaseIndex.ToString());
                RetVal.Add(SelectedLoadIndex.ToString());
                RetVal.Add(BeamTabBlockFlag.ToString());
                RetVal.Add(SpanTabBlockFlag.ToString());
                RetVal.Add(SupportTabBlockFlag.ToString());
                RetVal.Add(LoadcaseTabBlockFlag.ToString());
                RetVal.Add(LoadTabBlockFlag.ToString());
                RetVal.Add(WasAnalyzed.ToString());
                RetVal.Add(RequiresZoomAll.ToString());

                // Return the serialized string for storage
                return Utility.ListToString(RetVal, "¿");
            }
            #endregion
            #endregion
        }
        #endregion
    }
}
