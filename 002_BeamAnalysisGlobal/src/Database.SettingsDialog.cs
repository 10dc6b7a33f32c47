/*
 * Builds and runs the settings dialog. ShowSettings loads every setting into AppSettings, groups
 * the settings by category, and shows one list that switches between category headers and the
 * settings of a single category. Editing a row goes through Setting.EditValue, whose callback
 * stores the new value, keeps option indexes in step, converts default-beam values into
 * DefaultProperties, and records color edits per scheme in ColorChangeHistory without touching
 * saved schemes. Nothing reaches Settings until APPLY, which creates, updates and deletes color
 * schemes, copies each setting onto its Settings property by title, saves, and redraws the current
 * beam. The neutral button acts as RESET at the top level and as GO BACK inside a category; the
 * Back key always presses it, and CANCEL presses it only while a category is open. All working
 * state is local variables captured by these handlers, so it lasts for a single opening of the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Linq;

using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;

using Chart.Droid;
using BeamAnalysisLibrary;
using MatrixLibrary;
using BeamAnalysisGlobal;
using static BeamAnalysisGlobal.Utility.Setting;
using static BeamAnalysisGlobal.Units;
using static BeamAnalysisGlobal.Utility;


namespace BeamAnalysisGlobal
{
    static partial class Database
    {
        /// <summary>
        /// Opens the settings dialog. Edits are held in the local collections below until APPLY
        /// writes them to Settings and saves. CANCEL from the category list, or dismissing by any
        /// other route, simply drops them.
        /// </summary>
        public static void ShowSettings()
        {
            // This try only guards the setup code that runs during this call. If setup throws, for
            // example on a category with no subtitle entry, the empty catch ends the call silently
            // and no dialog appears. The event handlers run later, outside this try, so exceptions
            // thrown inside them are not caught here.
            try
            {
                // True while the list shows category headers and false while it shows the settings
                // of one category. ItemClick, CANCEL and MultiButton each branch on it.
                bool IsShowingCategories = true;
                // Flips on every Back key event this dialog receives. Android delivers a key-down
                // and a key-up for each press, so only the first event of each pair performs a
                // click.
                bool BlockKeyEvent = false;
                // The order of these keys is significant. Index 0 to 7 matches the switch cases
                // both in the scheme-switching loop and in the APPLY handler, so reordering this
                // list remaps every color.
                List<string> ColorKeys = new List<string>() 
                    {
                        "GRID LINES_Grid Color",
                        "COLORS_Background Color",
                        "COLORS_Outline Color",
                        "COLORS_Dimension Color",
                        "COLORS_Axis Color",
                        "COLORS_Load Color",
                        "COLORS_Text Color",
                        "COLORS_Text Highlight Color",
                    };
                // Pending color edits, keyed first by scheme name and then by color setting key,
                // with the color value as the entry. Nothing here is written to a saved scheme
                // until APPLY, so switching schemes and switching back restores the edits still
                // pending.
                Dictionary<string, Dictionary<string, string>> ColorChangeHistory = new Dictionary<string, Dictionary<string, string>>();
                // Default-beam numbers held in the form that Settings stores them. The edit
                // callback replaces entries with values passed through Converter.Revert, and APPLY
                // copies them straight into Settings instead of re-reading the displayed text. The
                // keys must equal the setting titles used in both switches.
                Dictionary<string, decimal> DefaultProperties = new Dictionary<string, decimal>()
                    {
                        { "Beam Breadth", Settings.DefaultBeamBreadth },
                        { "Beam Depth", Settings.DefaultBeamDepth },
                        { "Unit Weight", Settings.DefaultUnitWeight },
                        { "Span Length", Settings.DefaultSpanLength },
                        { "Live Load Value", Settings.DefaultLiveLoadValue },
                        { "Young's Modulus of Elasticity (E)", Settings.DefaultYoungsModulus },
                        { "Second Moment of Area (I)", Settings.DefaultMomentOfInertia }
                    };
                // Filled by CompileAppSettings and replaced on RESET. The edit callback reads the
                // variable when it runs, so it always uses the converter from the latest compile.
                Units Converter = null;
                // Every category that appears in AppSettings needs an entry here. A missing one
                // makes the header lookup below throw during setup.
                Dictionary<Setting.Category, string> CATEGORIES_SUBTITLE_MAP = new Dictionary<Setting.Category, string>()
                    {
                        { Setting.Category.General, "Units, Precision, U.I, Others" },
                        { Setting.Category.Diagrams, "Size, Spacing, Dimensions, Styles" },
                        { Setting.Category.GridLines, "Grid Type, Spacing, Colors" },
                        { Setting.Category.Colors, "Background, Outline, Axis, Text Color" },
                        { Setting.Category.Matrices, "Matrix Formatting" },
                        { Setting.Category.Export, "Image Scaling and Draw Quality" },
                        { Setting.Category.DefaultBeam, "Span Length, No. of Spans, Member Size" }
                    };

                // The false argument loads the current values; RESET calls the same method with
                // true to obtain the defaults.
                Dictionary<string, Setting> AppSettings = Database.CompileAppSettings(out Converter, false);
                // Built together in one pass: CategoryTypes and CategoryHeaders receive one entry
                // per category in order of first appearance, so a list position indexes both.
                // SettingCategories collects every setting of each category.
                Dictionary<Setting.Category, List<Setting>> SettingCategories = new Dictionary<Setting.Category, List<Setting>>();
                List<Setting.Category> CategoryTypes = new List<Setting.Category>();
                List<MessageItem> CategoryHeaders = new List<MessageItem>();
                foreach (Setting setting in AppSettings.Values)
                {
                    // A category's header, type and list are created only when its first setting
                    // turns up, so each category appears exactly once whatever order the settings
                    // arrive in.
                    if (!SettingCategories.ContainsKey(setting.SettingCategory))
                    {
                        CategoryHeaders.Add(new MessageItem(setting.CategoryName.ToTitleCase(), CATEGORIES_SUBTITLE_MAP[setting.SettingCategory], "", true));
                        CategoryTypes.Add(setting.SettingCategory);
                        SettingCategories.Add(setting.SettingCategory, new List<Setting>());
                    }
                    SettingCategories[setting.SettingCategory].Add(setting);
                }

                // One inflated layout and one ListView serve both views. Only the adapter, the
                // title and the button text change when moving between them.
                View SettingsLayout = (Home.GetSystemService(Context.LayoutInflaterService) as LayoutInflater)
                    .Inflate(Resource.Layout.settings_layout, null, false);
                ListView SettingsListView = SettingsLayout.FindViewById<ListView>(Resource.Id.settingsListView);

                // Stays null until the dialog has been shown. The click, key and cancel handlers
                // only run after that point, so they can rely on it.
                Button MultiButton = null;
                // Null until a category is opened. The edit callback notifies it, and a setting
                // row can only be reached after a category has been opened.
                SectionBodyAdapter SettingsAdapter = null;
                MessageListAdapter CategoryAdapter = new MessageListAdapter(Home, CategoryHeaders.ToArray());
                SettingsListView.Adapter = CategoryAdapter;
                // One click handler serves both views. In the category view a click drills into
                // the chosen category; in the settings view it edits the tapped setting.
                SettingsListView.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
                {
                    // e.Position indexes CategoryTypes and CategoryHeaders alike because both
                    // lists were filled in the same order.
                    if (IsShowingCategories)
                    {
                        SettingsAdapter = new SectionBodyAdapter(Home, SettingCategories[CategoryTypes[e.Position]]);
                        SettingsListView.Adapter = SettingsAdapter;
                        // SettingsDialog is assigned further down, before any click can happen, so
                        // it is set by the time this runs.
                        SettingsDialog.SetTitle(CategoryHeaders[e.Position].Title);
                        MultiButton.Text = "GO BACK";
                        IsShowingCategories = false;
                        return;
                    }

                    // Relies on each settings row carrying its AppSettings key in its Tag. Grid
                    // Color and every Colors setting except Color Scheme count as scheme colors
                    // here.
                    if ((AppSettings[e.View.Tag.ToString()].Title == "Grid Color") ||
                        ((AppSettings[e.View.Tag.ToString()].SettingCategory == Setting.Category.Colors) && 
                            (AppSettings[e.View.Tag.ToString()].Title != "Color Scheme")
                        )
                       )
                    {
                        // A read-only scheme's colors cannot be edited, so the alert is shown and
                        // no editor opens. The scheme must first be changed through the Color
                        // Scheme setting.
                        if (ApplicationSettings.IsColorSchemeReadOnly(AppSettings["COLORS_Color Scheme"].Value))
                        {
                            ShowAlert(Home, "Color Schemes", $"You cannot edit the colors of the default color scheme ({AppSettings["COLORS_Color Scheme"].Value}). You can create and edit your own color scheme/colors from the Color Scheme setting.", "OK");
                            return;
                        }
                    }

                    // The callback receives the setting key and the old and new text. It captures
                    // e.View from this click, and it writes its results into the shared local
                    // state.
                    AppSettings[e.View.Tag.ToString()].EditValue(Home, 
                        (string Key, string OldValue, string NewValue) => 
                        {
                            // Size settings are ignored while auto-resize is on, so the user is
                            // warned. The warning does not stop the change, which is still stored
                            // by the branches further down.
                            if ((AppSettings[Key].SettingCategory == Setting.Category.Diagrams) &&
                                (AppSettings[Key].Title != "Auto-Resize Drawing") &&
                                AppSettings["DIAGRAMS_Auto-Resize Drawing"].ToBool(false)
                               )
                            {
                                switch(AppSettings[Key].Title)
                                {
                                    case "Plot Size":
                                    case "Plot Gap":
                                    case "Node Size":
                                    case "Support Size":
                                    case "UDL/UVL Size":
                                    case "Spot Load Size":
                                    case "Dimension Size":
                                    case "Dimension Drop":
                                        Utility.ShowAlert(Home, "Diagrams Settings", "The changes you have made to size settings (such as Node Size, Support Size etc) will not take effect because the Auto-Resize Drawing setting is enabled (i.e. set to Yes)." +
                                            PARAGRAPH + "Turn off this setting (set Auto-Resize Drawing to No) so all your size setting modifications can be applied to your beam drawing(s).",
                                            "OK");
                                        break;
                                }
                            }
                            else if (AppSettings[Key].SettingCategory == Setting.Category.DefaultBeam)
                            {
                                switch (AppSettings[Key].Title)
                                {
                                    case "Beam Breadth":
                                        DefaultProperties[AppSettings[Key].Title] = Converter.Revert(Utility.ToDecimal(Utility.Choose(0, NewValue.Split(' '), "0")), Units.Quantities.mm);
                                        break;
                                    case "Beam Depth":
                                        DefaultProperties[AppSettings[Key].Title] = Converter.Revert(Utility.ToDecimal(Utility.Choose(0, NewValue.Split(' '), "0")), Units.Quantities.mm);
                                        break;
                                    case "Unit Weight":
                                        DefaultProperties[AppSettings[Key].Title] = Converter.Revert(Utility.ToDecimal(Utility.Choose(0, NewValue.Split(' '), "0")), Units.Quantities.kNpCum);
                                        break;
                                    case "Span Length":
                                        DefaultProperties[AppSettings[Key].Title] = Converter.Revert(Utility.ToDecimal(Utility.Choose(0, NewValue.Split(' '), "0")), Units.Quantities.m);
                                        break;
                                    case "Live Load Value":
                                        DefaultProperties[AppSettings[Key].Title] = Converter.Revert(Utility.ToDecimal(Utility.Choose(0, NewValue.Split(' '), "0")), Units.Quantities.kNpm);
                                        break;
                                    case "Young's Modulus of Elasticity (E)":
                                        DefaultProperties[AppSettings[Key].Title] = Converter.Revert(Utility.ToDecimal(Setting.GetRawValue(InputType.DecimalNumber, NewValue)), Units.Quantities.E);
                                        break;
                                    case "Second Moment of Area (I)":
                                        DefaultProperties[AppSettings[Key].Title] = Converter.Revert(Utility.ToDecimal(Setting.GetRawValue(InputType.DecimalNumber, NewValue)), Units.Quantities.I);
                                        break;
                                }
                            }

                            // These two settings keep their Value as the position of the chosen
                            // option written as text. For example, picking the third option stores
                            // Value "2", and InputOptionIndex is then parsed back as 2.
                            if (AppSettings[Key].Title == "Precision" || AppSettings[Key].Title == "Element Precision")
                            {
                                AppSettings[Key].Value = NewValue.IndexOf(AppSettings[Key].InputOptions).ToString();
                                AppSettings[Key].InputOptionIndex = int.Parse(AppSettings[Key].Value);
                            }
                            else if (AppSettings[Key].Title == "Beam Type" || AppSettings[Key].Title == "Live Load Category" || AppSettings[Key].Title == "Analysis Method")
                            {
                                AppSettings[Key].SubTitle = NewValue;
                                AppSettings[Key].InputOptionIndex = NewValue.IndexOf(AppSettings[Key].InputOptions);
                            }
                            else if ((AppSettings[Key].SettingCategory == Setting.Category.Colors && AppSettings[Key].Title != "Color Scheme") ||
                                     (AppSettings[Key].SettingCategory == Setting.Category.GridLines && AppSettings[Key].Title == "Grid Color"))
                            {
                                    AppSettings[Key].Value = NewValue;
                                    if (!ColorChangeHistory.ContainsKey(AppSettings["COLORS_Color Scheme"].Value)) 
                                        ColorChangeHistory.Add(AppSettings["COLORS_Color Scheme"].Value, new Dictionary<string, string>());
                                    if (!ColorChangeHistory[AppSettings["COLORS_Color Scheme"].Value].ContainsKey(Key))
                                        ColorChangeHistory[AppSettings["COLORS_Color Scheme"].Value].Add(Key, NewValue);
                                    else
                                        ColorChangeHistory[AppSettings["COLORS_Color Scheme"].Value][Key] = NewValue;
                            }
                            else
                            {
                                // All remaining settings store the text itself, and their option
                                // index or range value is refreshed from it according to the input
                                // type.
                                AppSettings[Key].Value = NewValue;
                                if (AppSettings[Key].TypeOfInput == InputType.ShortOptions || 
                                    AppSettings[Key].TypeOfInput == InputType.LongOptions)
                                {
                                    AppSettings[Key].InputOptionIndex = NewValue.IndexOf(AppSettings[Key].InputOptions);
                                }
                                else if (AppSettings[Key].TypeOfInput == InputType.VariableOptions)
                                {
                                    AppSettings[Key].InputOptionIndex = NewValue.IndexOf(AppSettings[Key].InputOptions);
                                }
                                else if (AppSettings[Key].TypeOfInput == InputType.NumberRange)
                                {
                                    // float.Parse throws if the new text is not a plain number.
                                    // That would happen inside this callback, which runs outside
                                    // the setup try.
                                    AppSettings[Key].InputRangeValue = float.Parse(NewValue);
                                }
                                // Updates the tapped row's text directly, using the view captured
                                // from the click.
                                e.View.FindViewById<TextView>(Resource.Id.body_title).Text = NewValue;

                                // Check for color scheme selections
                                if (AppSettings[Key].Title == "Color Scheme") 
                                {
                                    // A scheme that exists only in the option list, not yet saved,
                                    // takes its starting colors from the "Light" scheme.
                                    string lastAppliedScheme = Settings.ColorSchemeExists(AppSettings["COLORS_Color Scheme"].Value) ? 
                                                                    AppSettings["COLORS_Color Scheme"].Value : "Light";

                                    // For each of the eight color keys, the new scheme's pending
                                    // edit is used if there is one. Otherwise the color comes from
                                    // lastAppliedScheme. For example, after editing the background
                                    // of "Custom" and switching to "Light" and back, the
                                    // background returns to the edited value while the other
                                    // colors come from the saved scheme.
                                    for (int i = 0; i < ColorKeys.Count; i++)
                                    {
                                        switch(i)
                                        {
                                            case 0: // Grid
                                                if (ColorChangeHistory.ContainsKey(AppSettings[Key].Value))
                                                {
                                                    AppSettings[ColorKeys[i]].Value = ColorChangeHistory[AppSettings[Key].Value].ContainsKey(ColorKeys[i]) ?
                                                                                        ColorChangeHistory[AppSettings[Key].Value][ColorKeys[i]] :
                                                                                        Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Grid);
                                                }
                                                else
                                                    AppSettings[ColorKeys[i]].Value = Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Grid);
                                                break;

                                            case 1: // Background
                                                if (ColorChangeHistory.ContainsKey(AppSettings[Key].Value))
                                                {
                                                    AppSettings[ColorKeys[i]].Value = ColorChangeHistory[AppSettings[Key].Value].ContainsKey(ColorKeys[i]) ?
                                                                                        ColorChangeHistory[AppSettings[Key].Value][ColorKeys[i]] :
                                                                                        Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Background);
                                                }
                                                else
                                                    AppSettings[ColorKeys[i]].Value = Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Background);
                                                break;

                                            case 2: // Outline
                                                if (ColorChangeHistory.ContainsKey(AppSettings[Key].Value))
                                                {
                                                    AppSettings[ColorKeys[i]].Value = ColorChangeHistory[AppSettings[Key].Value].ContainsKey(ColorKeys[i]) ?
                                                                                        ColorChangeHistory[AppSettings[Key].Value][ColorKeys[i]] :
                                                                                        Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Outline);
                                                }
                                                else
                                                    AppSettings[ColorKeys[i]].Value = Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Outline);
                                                break;

                                            case 3: // Dimension
                                                if (ColorChangeHistory.ContainsKey(AppSettings[Key].Value))
                                                {
                                                    AppSettings[ColorKeys[i]].Value = ColorChangeHistory[AppSettings[Key].Value].ContainsKey(ColorKeys[i]) ?
                                                                                        ColorChangeHistory[AppSettings[Key].Value][ColorKeys[i]] :
                                                                                        Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Dimension);
                                                }
                                                else
                                                    AppSettings[ColorKeys[i]].Value = Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Dimension);
                                                break;

                                            case 4: // Axis
                                                if (ColorChangeHistory.ContainsKey(AppSettings[Key].Value))
                                                {
                                                    AppSettings[ColorKeys[i]].Value = ColorChangeHistory[AppSettings[Key].Value].ContainsKey(ColorKeys[i]) ?
                                                                                        ColorChangeHistory[AppSettings[Key].Value][ColorKeys[i]] :
                                                                                        Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Axis);
                                                }
                                                else
                                                    AppSettings[ColorKeys[i]].Value = Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Axis);
                                                break;

                                            case 5: // Load
                                                if (ColorChangeHistory.ContainsKey(AppSettings[Key].Value))
                                                {
                                                    AppSettings[ColorKeys[i]].Value = ColorChangeHistory[AppSettings[Key].Value].ContainsKey(ColorKeys[i]) ?
                                                                                        ColorChangeHistory[AppSettings[Key].Value][ColorKeys[i]] :
                                                                                        Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Load);
                                                }
                                                else
                                                    AppSettings[ColorKeys[i]].Value = Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Load);
                                                break;

                                            case 6: // Text
                                                if (ColorChangeHistory.ContainsKey(AppSettings[Key].Value))
                                                {
                                                    AppSettings[ColorKeys[i]].Value = ColorChangeHistory[AppSettings[Key].Value].ContainsKey(ColorKeys[i]) ?
                                                                                        ColorChangeHistory[AppSettings[Key].Value][ColorKeys[i]] :
                                                                                        Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Text);
                                                }
                                                else
                                                    AppSettings[ColorKeys[i]].Value = Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Text);
                                                break;

                                            // Written as an if/else instead of the conditional
                                            // used in the other cases, but it picks the value in
                                            // the same way.
                                            case 7: // Highlight
                                                if (ColorChangeHistory.ContainsKey(AppSettings[Key].Value))
                                                {
                                                    if (ColorChangeHistory[AppSettings[Key].Value].ContainsKey(ColorKeys[i]))
                                                        AppSettings[ColorKeys[i]].Value = ColorChangeHistory[AppSettings[Key].Value][ColorKeys[i]];
                                                    else
                                                        AppSettings[ColorKeys[i]].Value = Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Highlight);
                                                }
                                                else
                                                    AppSettings[ColorKeys[i]].Value = Settings.GetSchemeColorData(lastAppliedScheme, ApplicationSettings.SchemeColors.Highlight);
                                                break;
                                        }
                                    }

                                    // An empty entry ensures the selected scheme appears in the
                                    // history, so APPLY creates it even when none of its colors
                                    // were edited.
                                    if (!ColorChangeHistory.ContainsKey(AppSettings[Key].Value)) 
                                        ColorChangeHistory.Add(AppSettings[Key].Value, new Dictionary<string, string>());
                                }
                            }
                            // Refreshes all rows, because a scheme change can alter all eight
                            // color rows at once and not just the tapped one.
                            SettingsAdapter.NotifyDataSetChanged();
                        },
                        "",
                        CHILD_DIALOG_WIDTH, DIALOG_WRAP);
                };

                SettingsDialog = new AlertDialog.Builder(Home, Resource.Style.DialogTheme).Create();
                SettingsDialog.SetTitle("Settings");
                SettingsDialog.SetView(SettingsLayout);                
                // Not cancelable, so the Back key does not dismiss the dialog; the KeyPress
                // handler below handles it instead.
                SettingsDialog.SetCancelable(false);

                // INTERCEPT THE BACK BUTTON
                SettingsDialog.KeyPress += delegate (object sender, DialogKeyEventArgs e)
                {
                    // Back does whatever MultiButton does in the current view: it leaves the open
                    // category, or, at the category list, runs RESET.
                    if(e.KeyCode == Keycode.Back)
                    {
                        if(BlockKeyEvent)
                        {
                            BlockKeyEvent = false;
                            return;
                        }
                        else BlockKeyEvent = true;

                        MultiButton.PerformClick();
                    }
                };

                // No action is attached to the dialog being shown.
                SettingsDialog.ShowEvent += delegate
                {
                };

                // Clears the shared SettingsDialog field whenever the dialog closes, whether
                // through APPLY or CANCEL.
                SettingsDialog.DismissEvent += delegate
                {
                    SettingsDialog = null;
                };

                // Registers the CANCEL button and its label. Its real handling is attached to the
                // button after the dialog is shown.
                SettingsDialog.SetButton((int)DialogButtonType.Negative, "CANCEL", delegate
                {
                });

                // Pushes all pending edits into Settings. Color schemes are handled first, then
                // each setting by title, and the result is saved once at the end.
                SettingsDialog.SetButton((int)DialogButtonType.Positive, "APPLY", delegate
                {
                    // Option list for Number of Spans, so the option index maps to a count. For
                    // example, index 2 gives "3" spans.
                    List<string> DecimalPoints = new List<string>() { "1", "2", "3", "4", "5" };

                    // Only schemes still in the Color Scheme option list are written. A scheme
                    // added and then removed during the same session is skipped.
                    if(ColorChangeHistory.Count > 0) // Create new color schemes if needed
                    {
                        foreach(string colorSchemeName in ColorChangeHistory.Keys)
                        {
                            if (AppSettings["COLORS_Color Scheme"].InputOptions.Contains(colorSchemeName))
                            {
                                if (!Settings.ColorSchemeExists(colorSchemeName))
                                {
                                    Settings.CreateNewColorScheme(colorSchemeName, false, false, false);
                                }

                                foreach (string colorKey in ColorChangeHistory[colorSchemeName].Keys)
                                {
                                    // Finds the key's position in ColorKeys to choose the scheme
                                    // slot. A key that is not in the list gives no match and is
                                    // skipped.
                                    switch(colorKey.IndexOf(ColorKeys))
                                    {
                                        case 0: // Grid
                                            Settings.SetSchemeColorData(colorSchemeName, ApplicationSettings.SchemeColors.Grid, ColorChangeHistory[colorSchemeName][colorKey]);
                                            break;
                                        case 1: // Background
                                            Settings.SetSchemeColorData(colorSchemeName, ApplicationSettings.SchemeColors.Background, ColorChangeHistory[colorSchemeName][colorKey]);
                                            break;
                                        case 2: // Outline
                                            Settings.SetSchemeColorData(colorSchemeName, ApplicationSettings.SchemeColors.Outline, ColorChangeHistory[colorSchemeName][colorKey]);
                                            break;
                                        case 3: // Dimension
                                            Settings.SetSchemeColorData(colorSchemeName, ApplicationSettings.SchemeColors.Dimension, ColorChangeHistory[colorSchemeName][colorKey]);
                                            break;
                                        case 4: // Axis
                                            Settings.SetSchemeColorData(colorSchemeName, ApplicationSettings.SchemeColors.Axis, ColorChangeHistory[colorSchemeName][colorKey]);
                                            break;
                                        case 5: // Load
                                            Settings.SetSchemeColorData(colorSchemeName, ApplicationSettings.SchemeColors.Load, ColorChangeHistory[colorSchemeName][colorKey]);
                                            break;
                                        case 6: // Text
                                            Settings.SetSchemeColorData(colorSchemeName, ApplicationSettings.SchemeColors.Text, ColorChangeHistory[colorSchemeName][colorKey]);
                                            break;
                                        case 7: // Highlight
                                            Settings.SetSchemeColorData(colorSchemeName, ApplicationSettings.SchemeColors.Highlight, ColorChangeHistory[colorSchemeName][colorKey]);
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    // Remove deleted color schemes
                    foreach(string colorSchemeName in Settings.ColorSchemeNames())
                    {
                        // Any saved scheme that is no longer offered as an option is deleted.
                        if(!AppSettings["COLORS_Color Scheme"].InputOptions.Contains(colorSchemeName))
                        {
                            Settings.DeleteColorScheme(colorSchemeName, false);
                        }
                    }

                    // Apply last selected scheme
                    Settings.SelectedColorScheme = AppSettings["COLORS_Color Scheme"].Value;

                    // Settings are matched by title alone, without the category. Two settings
                    // sharing a title would therefore write to the same property. A title that is
                    // not listed is left unapplied.
                    foreach (string key in AppSettings.Keys)
                    {
                        switch (AppSettings[key].Title)
                        {
                            case "Precision":
                                Settings.Precision = AppSettings[key].InputOptionIndex;
                                break;

                            case "Units":
                                Settings.Units = (Database.ApplicationSettings.UnitTypes)AppSettings[key].InputOptionIndex;
                                break;

                            case "Auto-Hide Loadcase Switcher":
                                Settings.AutoHideLoadcaseToggler = AppSettings[key].ToBool(true);
                                break;

                            case "Loadcase Switcher Delay":
                                // The stored delay is in seconds. A value whose unit contains
                                // "MINUTE" is multiplied by 60, so 2 minutes becomes 120. Other
                                // values are taken as seconds, with 6 as the fallback.
                                Settings.LoadcaseTogglerDelaySecs = AppSettings[key].GetValueSymbol().ToUpper().Contains("MINUTE") ?
                                                                    AppSettings[key].ToInteger(1) * 60 :
                                                                    AppSettings[key].ToInteger(6);
                                break;

                            case "Show Loadcase Title":
                                Settings.ShowLoadcaseTitleInDrawing = AppSettings[key].ToBool(false);
                                break;

                            case "Include Span Values":
                                Settings.ShowSpanValuesInReports = AppSettings[key].ToBool(true);
                                break;

                            case "Include Deflection and Slope":
                                Settings.ShowDeflectionAndSlope = AppSettings[key].ToBool(true);
                                break;

                            case "Analysis Method":
                                // Option index 0 maps to enum value 1, so the option list is one
                                // behind the solution-method values.
                                Settings.DefaultAnalysisMethod = (MatrixSolver.MatrixSolutionMethods)(AppSettings[key].InputOptionIndex + 1);
                                break;

                            case "Show Tips":
                                Settings.ShowTips = AppSettings[key].ToBool(true);
                                break;

                            case "Auto-Resize Drawing":
                                Settings.DRAWING_AUTOSIZE = AppSettings[key].ToBool(true);
                                break;

                            case "Show B.M.D":
                                Settings.DRAWING_SHOW_BMD = AppSettings[key].ToBool(true);
                                break;

                            case "Show S.F.D":
                                Settings.DRAWING_SHOW_SFD = AppSettings[key].ToBool(true);
                                break;

                            case "Invert Axis":
                                Settings.DRAWING_INVERT_AXIS = AppSettings[key].ToBool(false);
                                break;

                            case "Plot Size":
                                Settings.DRAWING_PLOT_SIZE = AppSettings[key].ToFloat(1.25f);
                                break;

                            case "Plot Gap":
                                Settings.DRAWING_PLOT_DROP = AppSettings[key].ToFloat(2f);
                                break;

                            case "Plot Spacing":
                                Settings.DRAWING_PLOT_SPACING = AppSettings[key].ToFloat(0.25f);
                                break;

                            case "Plot Deflected Shape":
                                Settings.DRAWING_SHOW_DEFLECTION = AppSettings[key].ToBool(true);
                                break;

                            case "Deflection Magnification":
                                // The displayed value is divided by 10, so a magnification of 5 is
                                // stored as a scale of 0.5 and the fallback of 2.5 gives 0.25.
                                Settings.DRAWING_DEFLECTION_SCALE = AppSettings[key].ToFloat(2.5f) / 10f;
                                break;

                            case "Show Max. Deflection":
                                Settings.DRAWING_SHOW_MAX_DEFLECTION = AppSettings[key].ToBool(true);
                                break;

                            case "Show Support Reactions":
                                Settings.DRAWING_SHOW_SUPPORT_RXNS = AppSettings[key].ToBool(true);
                                break;

                            case "Show Nodes":
                                Settings.DRAWING_SHOW_NODES = AppSettings[key].ToBool(true);
                                break;

                            case "Node Size":
                                Settings.DRAWING_NODE_SIZE = AppSettings[key].ToFloat(0.1f);
                                break;

                            case "Support Size":
                                Settings.DRAWING_SUPPORT_SIZE = AppSettings[key].ToFloat(1f);
                                break;

                            case "UDL/UVL Size":
                                Settings.DRAWING_UDL_SIZE = AppSettings[key].ToFloat(1f);
                                break;

                            case "UDL/UVL Style":
                                // The first option means straight loads; any other option selects
                                // the curved style.
                                Settings.DRAWING_CURVED_DL_STYLE = AppSettings[key].InputOptionIndex == 0 ? false : true;
                                break;

                            case "Spot Load Size":
                                Settings.DRAWING_SPOTLOAD_SIZE = AppSettings[key].ToFloat(1f);
                                break;

                            case "Text Size":
                                Settings.DRAWING_TEXT_SIZE = AppSettings[key].ToFloat(0.25f);
                                break;

                            case "Text Drop":
                                Settings.DRAWING_TEXT_DROP = AppSettings[key].ToFloat(0.5f);
                                break;

                            case "Show Dimensions":
                                Settings.DRAWING_SHOW_DIM = AppSettings[key].ToBool(true);
                                break;

                            case "Dimension Size":
                                Settings.DRAWING_DIM_SIZE = AppSettings[key].ToFloat(0.5f);
                                break;

                            case "Dimension Drop":
                                Settings.DRAWING_DIM_DROP = AppSettings[key].ToFloat(2.5f);
                                break;

                            case "Load Dimension Style":
                                Settings.DRAWING_LOAD_DIMSTYLE = (ApplicationSettings.LoadDimensionStyles)AppSettings[key].InputOptionIndex;
                                break;

                            case "Grid Type":
                                Settings.GRID_TYPE = (ApplicationSettings.GridTypes)AppSettings[key].InputOptionIndex;
                                break;

                            case "Grid X Spacing":
                                Settings.GRID_XSPACING = AppSettings[key].ToFloat(0.5f);
                                break;

                            case "Grid Y Spacing":
                                Settings.GRID_YSPACING = AppSettings[key].ToFloat(0.5f);
                                break;

                            case "Element Precision":
                                Settings.MATRIX_ELEMENT_PRECISION = AppSettings[key].InputOptionIndex;
                                break;

                            case "Cell Spacing":
                                Settings.MATRIX_CELL_SPACING = AppSettings[key].ToFloat(1f);
                                break;

                            case "Show Brackets":
                                Settings.MATRIX_SHOW_BRACKETS = AppSettings[key].ToBool(true);
                                break;

                            case "Show Labels":
                                Settings.MATRIX_SHOW_LABEL = AppSettings[key].ToBool(true);
                                break;

                            case "Show Title":
                                Settings.MATRIX_SHOW_TITLE = AppSettings[key].ToBool(true);
                                break;

                            case "Highlight Non-Zero Elements":
                                Settings.MATRIX_HIGHLIGHT_NON_ZERO = AppSettings[key].ToBool(true);
                                break;

                            case "Export Scaling":
                                Settings.ExportScaleFactor = AppSettings[key].ToFloat(2f);
                                break;

                            case "Export Curve Quality":
                                Settings.ExportCurveQuality = AppSettings[key].ToInteger(20);
                                break;

                            case "Beam Type":
                                Settings.DefaultBeamType = (BeamAnalysisLibrary.Beam.Types)AppSettings[key].InputOptionIndex;
                                break;

                            case "Beam Name":
                                Settings.DefaultBeamNamePrefix = AppSettings[key].Value;
                                break;

                            case "Beam Breadth":
                                // Default-beam values come from DefaultProperties rather than from
                                // the displayed text, because the displayed text is in the user's
                                // units.
                                Settings.DefaultBeamBreadth = DefaultProperties[AppSettings[key].Title];
                                break;

                            case "Beam Depth":
                                Settings.DefaultBeamDepth = DefaultProperties[AppSettings[key].Title];
                                break;

                            case "Unit Weight":
                                Settings.DefaultUnitWeight = DefaultProperties[AppSettings[key].Title];
                                break;

                            case "Span Length":
                                Settings.DefaultSpanLength = DefaultProperties[AppSettings[key].Title];
                                break;

                            case "Number of Spans":
                                // An index outside the five options gives the "" fallback, which
                                // int.Parse cannot read.
                                Settings.DefaultNoOfSpans = int.Parse(Utility.Choose(AppSettings[key].InputOptionIndex, DecimalPoints, ""));
                                break;

                            case "Live Load Category":
                                Settings.DefaultLiveLoadSelection = Project.CurrentBeam.LiveLoad.IndexToSelection(AppSettings[key].InputOptionIndex);
                                break;

                            case "Live Load Value":
                                Settings.DefaultLiveLoadValue = DefaultProperties[AppSettings[key].Title];
                                break;

                            case "Young's Modulus of Elasticity (E)":
                                Settings.DefaultYoungsModulus = DefaultProperties[AppSettings[key].Title];
                                break;

                            case "Second Moment of Area (I)":
                                Settings.DefaultMomentOfInertia = DefaultProperties[AppSettings[key].Title];
                                break;

                            case "Cross-sectional Area (A)":
                                // Unlike the other default-beam numbers, the cross-sectional area
                                // is read directly from the setting's value.
                                Settings.DefaultCrossSectionalArea = AppSettings[key].ToDecimal(1);
                                break;

                            case "Auto-Generate Loadcases":
                                Settings.AutoGenerateLoadcases = AppSettings[key].ToBool(true);
                                break;
                        }
                    }

                    // Saving happens after every property has been assigned, so the new settings
                    // are persisted in a single call.
                    Settings.Save();
                    // Redraws the current beam so the new drawing, color and grid settings take
                    // effect right away.
                    Project.CurrentBeamFragment.RefreshDisplay(false);
                    Project.CurrentBeamFragment.FragmentView.DelayToggleHide = false;
                    // Applies the new auto-hide choice to the loadcase switcher immediately.
                    if (Settings.AutoHideLoadcaseToggler)
                    {
                        LoadcaseToggleButton.Hide(true);
                    }
                    else
                    {
                        LoadcaseToggleButton.Show(true);
                    }
                    // Dismissing fires DismissEvent, which clears SettingsDialog.
                    SettingsDialog.Dismiss();
                });

                SettingsDialog.SetButton((int)DialogButtonType.Neutral, "RESET", delegate
                {
                });

                // Show and SetLayout run on the UI thread. If ShowSettings is already on the UI
                // thread, this block runs immediately, before the button hookups below.
                Home.RunOnUiThread(delegate
                {
                    SettingsDialog.Show();
                    // The fixed width and height are applied after Show, once the dialog's window
                    // is in use.
                    SettingsDialog.Window.SetLayout(DIALOG_WIDTH, DIALOG_HEIGHT);
                });

                // Attaching a click handler to the shown button replaces the dialog's default
                // handling, so CANCEL decides for itself whether to close. Inside a category it
                // goes back instead of closing.
                SettingsDialog.GetButton((int)DialogButtonType.Negative).Click += delegate
                {
                    if(!IsShowingCategories)
                    {
                        MultiButton.PerformClick();
                        return;
                    }
                    SettingsDialog.Dismiss();
                };

                // BOTH THE "RESET" BUTTON AND "GO BACK" BUTTON CAN USE THIS
                MultiButton = SettingsDialog.GetButton((int)DialogButtonType.Neutral);
                // IsShowingCategories is still true here, so the button starts out labeled RESET.
                MultiButton.Text = (IsShowingCategories) ? "RESET" : "GO BACK";
                MultiButton.Click += delegate
                {
                    if(IsShowingCategories)
                    {
                        // Reset all params
                        var ResetSettings = CompileAppSettings(out Converter, true);
                        foreach(string key in AppSettings.Keys)
                        {
                            AppSettings[key].Copy(ResetSettings[key]);
                        }

                        // Reset default beam params
                        DefaultProperties = new Dictionary<string, decimal>()
                        {
                            { "Beam Breadth", ResetSettings[Setting.GetSettingKey(Category.DefaultBeam, "Beam Breadth")].ToDecimal(300) },
                            { "Beam Depth", ResetSettings[Setting.GetSettingKey(Category.DefaultBeam, "Beam Depth")].ToDecimal(600) },
                            { "Unit Weight", ResetSettings[Setting.GetSettingKey(Category.DefaultBeam, "Unit Weight")].ToDecimal(24) },
                            { "Span Length", ResetSettings[Setting.GetSettingKey(Category.DefaultBeam, "Span Length")].ToDecimal(5) },
                            { "Live Load Value", ResetSettings[Setting.GetSettingKey(Category.DefaultBeam, "Live Load Value")].ToDecimal(0) },
                            { "Young's Modulus of Elasticity (E)", ResetSettings[Setting.GetSettingKey(Category.DefaultBeam, "Young's Modulus of Elasticity (E)")].ToDecimal(1) },
                            { "Second Moment of Area (I)", ResetSettings[Setting.GetSettingKey(Category.DefaultBeam, "Second Moment of Area (I)")].ToDecimal(1) }
                        };

                        Utility.Notify("Default Settings Restored!");
                    }
                    else
                    {
                        // Returns to the category list. The settings adapter is kept and is
                        // replaced the next time a category is opened.
                        SettingsListView.Adapter = CategoryAdapter;
                        SettingsDialog.SetTitle("Settings");
                        MultiButton.Text = "RESET";
                        MultiButton.Visibility = ViewStates.Visible;
                        IsShowingCategories = true;
                    }
                };

                // Logs that the settings dialog was opened, once setup has finished.
                EventLogs.Write(EventLogger.LogValues.SettingsCount, "");
            }
            catch
            {
            }
        }
    }
}
