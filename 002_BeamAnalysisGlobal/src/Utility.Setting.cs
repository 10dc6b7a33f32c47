using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Android.App;
using Android.Content;
using Android.Widget;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region Setting
        /// <summary>
        /// One row of the settings dialog: a titled value in a category, with the kind of input that
        /// edits it (yes/no, a list of options, a growable list, a number on a slider, a colour or
        /// typed text). Rows are kept by Key ("CATEGORY_Title", e.g. "COLORS_Outline Color").
        /// Editing a row hands the new value to the caller, who stores it; the row itself changes only
        /// through its fields.
        /// </summary>
        public class Setting
        {
            #region Types
            /// <summary>
            /// The groups settings are listed under. The group's name (CategoryName) is the enum name in
            /// capitals with its words split, e.g. GridLines is "GRID LINES".
            /// </summary>
            public enum Category { General, Diagrams, GridLines, Colors, Matrices, Export, DefaultBeam }

            /// <summary>
            /// How a setting is edited: ShortOptions a yes/no choice, LongOptions a list of options,
            /// VariableOptions a list the user may add options to or remove options from, NumberRange a
            /// number on a slider between two limits, Color a colour of the colour library, PlainText
            /// typed text and DecimalNumber a typed number shown with its unit ("300.00 mm").
            /// </summary>
            public enum InputType { ShortOptions, LongOptions, VariableOptions, NumberRange, Color, PlainText, DecimalNumber }

            /// <summary>
            /// The kinds of typed input a text setting takes.
            /// </summary>
            public enum TextType { PlainText, DecimalNumber }

            /// <summary>
            /// Receives an edited setting's Key, its value before the edit and the value picked or typed.
            /// </summary>
            public delegate void ValueChangedCallback(string Key, string OldValue, string NewValue);
            #endregion

            #region Fields
            public Category SettingCategory;                        // Group the setting is listed under
            public string Title;                                    // Name of the setting
            public string Value;                                    // Value shown (and read back) as text
            public string SubTitle;                                 // Description (or the chosen option) shown beneath
            public InputType TypeOfInput;                           // How the value is edited
            public List<string> InputOptions = new List<string>();  // Options of the option inputs
            public int InputOptionIndex = -1;                       // Index of the chosen option
            public float InputRangeValue;                           // Number of a NumberRange setting

            private float InputRangeMin;                            // Lowest number of the slider
            private float InputRangeMax;                            // Highest number of the slider
            private int Precision;                                  // Decimal places an edited number is shown with
            private List<string> FixedOptions = new List<string>(); // VariableOptions that cannot be removed
            private string AddNewCaption = "";                      // VariableOptions row that adds an option

            private const int SLIDER_STEPS = 100;                   // Slider positions between the two limits
            #endregion

            #region Constructors
            /// <summary>
            /// A setting chosen from Options; OptionIndex is the option chosen.
            /// </summary>
            public Setting(Category SettingCategory, string Title, string Value, string SubTitle, List<string> Options, int OptionIndex)
                : this(SettingCategory, Title, Value, SubTitle, InputType.LongOptions)
            {
                InputOptions = Options;
                InputOptionIndex = OptionIndex;
            }

            /// <summary>
            /// A yes/no setting; Value is its Yes or No text.
            /// </summary>
            public Setting(Category SettingCategory, string Title, string Value, string SubTitle, bool IsYes)
                : this(SettingCategory, Title, Value, SubTitle, InputType.ShortOptions)
            {
                InputOptions = new List<string>() { BooleanToYesNo(true), BooleanToYesNo(false) };
                InputOptionIndex = IsYes ? 0 : 1;
            }

            /// <summary>
            /// A number set on a slider from MinValue to MaxValue, shown with Decimals decimal places.
            /// </summary>
            public Setting(Category SettingCategory, string Title, string Value, string SubTitle, float MinValue, float MaxValue, float RangeValue, int Decimals)
                : this(SettingCategory, Title, Value, SubTitle, InputType.NumberRange)
            {
                InputRangeMin = MinValue;
                InputRangeMax = MaxValue;
                InputRangeValue = RangeValue;
                Precision = Decimals;
            }

            /// <summary>
            /// A colour setting; Value holds the colour as text (ColorToString).
            /// </summary>
            public Setting(Category SettingCategory, string Title, Android.Graphics.Color ColorValue, string SubTitle)
                : this(SettingCategory, Title, ColorToString(ColorValue), SubTitle, InputType.Color)
            {
            }

            /// <summary>
            /// A setting chosen from Options, to which the user may add options (through the
            /// AddNewCaption row) and from which he may remove any but the FixedOptions. Value is the
            /// option at OptionIndex.
            /// </summary>
            public Setting(Category SettingCategory, string Title, string SubTitle, List<string> Options, List<string> FixedOptions, int OptionIndex, string AddNewCaption)
                : this(SettingCategory, Title, Choose(OptionIndex, Options, ""), SubTitle, InputType.VariableOptions)
            {
                InputOptions = Options;
                InputOptionIndex = OptionIndex;
                this.FixedOptions = FixedOptions;
                this.AddNewCaption = AddNewCaption;
            }

            /// <summary>
            /// A typed setting: plain text, or a number followed by its unit and shown with Decimals
            /// decimal places once edited.
            /// </summary>
            public Setting(Category SettingCategory, string Title, string Value, string SubTitle, TextType Type, int Decimals)
                : this(SettingCategory, Title, Value, SubTitle, Type == TextType.PlainText ? InputType.PlainText : InputType.DecimalNumber)
            {
                Precision = Decimals;
            }

            private Setting(Category SettingCategory, string Title, string Value, string SubTitle, InputType TypeOfInput)
            {
                this.SettingCategory = SettingCategory;
                this.Title = Title;
                this.Value = Value;
                this.SubTitle = SubTitle;
                this.TypeOfInput = TypeOfInput;
            }
            #endregion

            #region Properties
            /// <summary>
            /// Name of the setting's category in capitals, e.g. "GRID LINES".
            /// </summary>
            public string CategoryName { get { return CategoryToName(SettingCategory); } }

            /// <summary>
            /// Key of the setting among all settings: "CATEGORY_Title".
            /// </summary>
            public string Key { get { return GetSettingKey(SettingCategory, Title); } }
            #endregion

            #region Methods
            /// <summary>
            /// Key of the setting titled Title in SettingCategory, e.g. "DEFAULT BEAM_Span Length".
            /// </summary>
            public static string GetSettingKey(Category SettingCategory, string Title)
            {
                return CategoryToName(SettingCategory) + "_" + Title;
            }

            /// <summary>
            /// The bare value of a setting's text for input of the type Type: for numbers, the number
            /// without its unit (a number written with a power of ten is written out); other text as
            /// it is.
            /// </summary>
            public static string GetRawValue(InputType Type, string Text)
            {
                if (Type != InputType.DecimalNumber && Type != InputType.NumberRange) return Text;
                return ReadNumber(Text, out _);
            }

            /// <summary>
            /// The unit (or other word) written after the number of the value, e.g. "mm" of "300.00 mm"
            /// and "minute" of "1 minute"; "" when there is none.
            /// </summary>
            public string GetValueSymbol()
            {
                ReadNumber(Value, out string Symbol);
                return Symbol;
            }

            /// <summary>
            /// The value as yes (true) or no (false); DefaultValue when it is neither.
            /// </summary>
            public bool ToBool(bool DefaultValue)
            {
                if (Value == BooleanToYesNo(true)) return true;
                if (Value == BooleanToYesNo(false)) return false;
                return DefaultValue;
            }

            /// <summary>
            /// The number of the value (its unit left out); DefaultValue when it holds no number.
            /// </summary>
            public float ToFloat(float DefaultValue)
            {
                return float.TryParse(GetRawValue(InputType.DecimalNumber, Value), out float Number) ? Number : DefaultValue;
            }

            /// <summary>
            /// The whole number of the value (its unit left out); DefaultValue when it holds none.
            /// </summary>
            public int ToInteger(int DefaultValue)
            {
                return int.TryParse(GetRawValue(InputType.DecimalNumber, Value), out int Number) ? Number : DefaultValue;
            }

            /// <summary>
            /// The number of the value (its unit left out); DefaultValue when it holds no number.
            /// </summary>
            public decimal ToDecimal(decimal DefaultValue)
            {
                return decimal.TryParse(GetRawValue(InputType.DecimalNumber, Value), out decimal Number) ? Number : DefaultValue;
            }

            /// <summary>
            /// Takes over the value, description, options and chosen option or number of Source (the
            /// setting of the same key, e.g. from the defaults).
            /// </summary>
            public void Copy(Setting Source)
            {
                Value = Source.Value;
                SubTitle = Source.SubTitle;
                InputOptions = new List<string>(Source.InputOptions);
                InputOptionIndex = Source.InputOptionIndex;
                InputRangeValue = Source.InputRangeValue;
            }

            /// <summary>
            /// Shows the editor of the setting's input type, titled DialogTitle (empty: the setting's
            /// Title) and sized Width by Height (-1 leaves a side to the dialog). A value picked or
            /// typed that differs from Value goes to OnValueChanged, which stores it; CANCEL, or text
            /// that is not valid (the reason is shown), changes nothing.
            /// </summary>
            public void EditValue(Activity Parent, ValueChangedCallback OnValueChanged, string DialogTitle, int Width, int Height)
            {
                string EditTitle = DialogTitle == "" ? Title : DialogTitle;
                string OldValue = Value;
                Action<string> Apply = NewValue =>
                {
                    if (NewValue != OldValue) OnValueChanged(Key, OldValue, NewValue);
                };

                switch (TypeOfInput)
                {
                    case InputType.PlainText:
                        ShowTextEntry(Parent, EditTitle, Value, new InputFieldValidator(0, Value, "Valid " + Title.ToLower() + " required", "", null), Apply, Width, Height);
                        break;

                    case InputType.DecimalNumber:
                        string Symbol = GetValueSymbol();
                        InputFieldValidator NumberValidator = new InputFieldValidator(0, "", new List<InputFieldCheck>(), null, Units.Quantities.None, 0, 0);
                        NumberValidator.ValidationChecks.Add(new InputFieldCheck(InputFieldCheck.InputCheckTypes.MustBeNumber, "Valid " + Title + " value expected"));
                        ShowTextEntry(Parent, EditTitle, GetRawValue(InputType.DecimalNumber, Value), NumberValidator,
                            Number => Apply(FormatNumber(decimal.Parse(Number), Precision) + (Symbol == "" ? "" : " " + Symbol)), Width, Height);
                        break;

                    case InputType.NumberRange:
                        ShowRangeEntry(Parent, EditTitle, Apply, Width, Height);
                        break;

                    case InputType.Color:
                        ShowColorSelection(Parent, EditTitle, Apply, Width, Height);
                        break;

                    default:
                        ShowOptionSelection(Parent, EditTitle, Apply, Width, Height);
                        break;
                }
            }
            #endregion

            #region Editors
            /// <summary>
            /// Lists the options; a tap picks one. A VariableOptions list ends with the AddNewCaption row,
            /// which asks for the name of a new option, and offers DELETE to remove the current option
            /// (unless fixed), which picks the first option instead.
            /// </summary>
            private void ShowOptionSelection(Activity Parent, string EditTitle, Action<string> Apply, int Width, int Height)
            {
                List<string> Rows = new List<string>(InputOptions);
                if (TypeOfInput == InputType.VariableOptions) Rows.Add(AddNewCaption);

                ListView OptionsList = new ListView(Parent);
                OptionsList.Adapter = new ArrayAdapter(Parent, Resource.Layout.simple_list_item_1, Rows);
                AlertDialog OptionsDialog = CreateEditDialog(Parent, EditTitle, OptionsList);

                OptionsList.ItemClick += (sender, e) =>
                {
                    OptionsDialog.Dismiss();
                    if (e.Position < InputOptions.Count)
                    {
                        Apply(InputOptions[e.Position]);
                        return;
                    }

                    ShowTextEntry(Parent, AddNewCaption, "", new InputFieldValidator(0, "", "Valid " + Title.ToLower() + " name required", Title + " name must be unique", InputOptions),
                        Name =>
                        {
                            InputOptions.Add(Name);
                            Apply(Name);
                        }, Width, Height);
                };

                if (TypeOfInput == InputType.VariableOptions && !FixedOptions.Contains(Value))
                {
                    OptionsDialog.SetButton((int)DialogButtonType.Neutral, "DELETE", (sender, e) =>
                    {
                        InputOptions.Remove(Value);
                        Apply(Choose(0, InputOptions, ""));
                    });
                }

                ShowEditDialog(OptionsDialog, Width, Height);
            }

            /// <summary>
            /// A slider from InputRangeMin to InputRangeMax over the number shown beside it; OK picks
            /// the number, written with Precision decimal places.
            /// </summary>
            private void ShowRangeEntry(Activity Parent, string EditTitle, Action<string> Apply, int Width, int Height)
            {
                float Step = (InputRangeMax - InputRangeMin) / SLIDER_STEPS;
                string NumberText = FormatNumber((decimal)InputRangeValue, Precision);

                LinearLayout RangeLayout = new LinearLayout(Parent) { Orientation = Orientation.Vertical };
                TextView NumberView = new TextView(Parent) { Text = NumberText };
                SeekBar Slider = new SeekBar(Parent) { Progress = (int)Math.Round((InputRangeValue - InputRangeMin) / Step) };
                Slider.ProgressChanged += (sender, e) =>
                {
                    NumberText = FormatNumber((decimal)(InputRangeMin + (e.Progress * Step)), Precision);
                    NumberView.Text = NumberText;
                };
                RangeLayout.AddView(NumberView);
                RangeLayout.AddView(Slider);

                AlertDialog RangeDialog = CreateEditDialog(Parent, EditTitle, RangeLayout);
                RangeDialog.SetButton((int)DialogButtonType.Positive, "OK", (sender, e) => Apply(NumberText));
                ShowEditDialog(RangeDialog, Width, Height);
            }

            /// <summary>
            /// Lists the colours of the colour library; a tap picks one.
            /// </summary>
            private void ShowColorSelection(Activity Parent, string EditTitle, Action<string> Apply, int Width, int Height)
            {
                List<Color> Colors = new List<Color>();
                foreach (ColorEntity Entry in Database.ColorLibrary.Values)
                {
                    Colors.Add(new Color(Entry.Name, Entry.Value));
                }

                ListView ColorsList = new ListView(Parent);
                ColorsList.Adapter = new ColorArrayAdapter(Parent, Colors.ToArray());
                AlertDialog ColorsDialog = CreateEditDialog(Parent, EditTitle, ColorsList);

                ColorsList.ItemClick += (sender, e) =>
                {
                    ColorsDialog.Dismiss();
                    Apply(ColorToString(Colors[e.Position].Value));
                };

                ShowEditDialog(ColorsDialog, Width, Height);
            }

            /// <summary>
            /// A text box holding Text; OK hands the text, once Validator passes it, to OnEntered, or
            /// shows the reason it is refused.
            /// </summary>
            private static void ShowTextEntry(Activity Parent, string EditTitle, string Text, InputFieldValidator Validator, Action<string> OnEntered, int Width, int Height)
            {
                EditText Entry = new EditText(Parent) { Text = Text };
                AlertDialog EntryDialog = CreateEditDialog(Parent, EditTitle, Entry);

                EntryDialog.SetButton((int)DialogButtonType.Positive, "OK", (sender, e) =>
                {
                    string ErrorMessage = Validator.ValidateForErrorMessage(Entry.Text);
                    if (ErrorMessage == "")
                        OnEntered(Validator.Value);
                    else
                        Notify(ErrorMessage);
                });
                ShowEditDialog(EntryDialog, Width, Height);
            }

            /// <summary>
            /// An editor dialog titled EditTitle showing EditView, with a CANCEL button.
            /// </summary>
            private static AlertDialog CreateEditDialog(Activity Parent, string EditTitle, Android.Views.View EditView)
            {
                AlertDialog EditDialog = new AlertDialog.Builder(Parent, Resource.Style.DialogTheme).Create();
                EditDialog.SetTitle(EditTitle);
                EditDialog.SetView(EditView);
                EditDialog.SetButton((int)DialogButtonType.Negative, "CANCEL", (sender, e) => { });

                return EditDialog;
            }

            /// <summary>
            /// Shows an editor dialog sized Width by Height (-1 for both leaves the size to the dialog).
            /// </summary>
            private static void ShowEditDialog(AlertDialog EditDialog, int Width, int Height)
            {
                EditDialog.Show();
                if (Width != -1 || Height != -1)
                {
                    EditDialog.Window.SetLayout(Width, Height);
                }
            }
            #endregion

            #region Helpers
            /// <summary>
            /// Name of a category in capitals, its words split: "GENERAL", "GRID LINES", "DEFAULT BEAM".
            /// </summary>
            private static string CategoryToName(Category SettingCategory)
            {
                return Regex.Replace(SettingCategory.ToString(), "(?<=[a-z])(?=[A-Z])", " ").ToUpper();
            }

            /// <summary>
            /// The number a value's text starts with, as plain text (one written with a power of ten,
            /// "2 × 10⁸" as NumberToExponent writes it, written out), with Symbol set to the rest of the
            /// text (the unit); the text itself, and no symbol, when it starts with no number.
            /// </summary>
            private static string ReadNumber(string Text, out string Symbol)
            {
                Match Number = Regex.Match(Text ?? "", @"^\s*(?<number>[-+]?[0-9.,]+)(\s*×\s*10(?<exponent>[⁻⁰¹²³⁴⁵⁶⁷⁸⁹]+))?\s*(?<symbol>.*?)\s*$");
                if (!Number.Success)
                {
                    Symbol = "";
                    return Text;
                }

                Symbol = Number.Groups["symbol"].Value;
                if (!Number.Groups["exponent"].Success || !decimal.TryParse(Number.Groups["number"].Value, out decimal Mantissa))
                    return Number.Groups["number"].Value;

                int Exponent = 0;
                foreach (char Digit in Number.Groups["exponent"].Value.TrimStart('⁻'))
                {
                    Exponent = (Exponent * 10) + "⁰¹²³⁴⁵⁶⁷⁸⁹".IndexOf(Digit);
                }
                for (int i = 0; i < Exponent; i++)
                {
                    Mantissa = Number.Groups["exponent"].Value.StartsWith("⁻") ? Mantissa / 10 : Mantissa * 10;
                }
                return Mantissa.ToString();
            }
            #endregion
        }
        #endregion
    }
}
