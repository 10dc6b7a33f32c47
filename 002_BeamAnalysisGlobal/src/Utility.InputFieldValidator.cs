using System.Collections.Generic;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region Input Field Validator
        /// <summary>
        /// Holds the accepted value of an edit field (kept in the field's Tag) and tests new text typed
        /// into it against its checks. Text that breaks a check is refused with that check's message and
        /// leaves the value as it was. A validator with no checks stands for a read-only field.
        /// A Java object, so that a view's Tag can hold it.
        /// </summary>
        public class InputFieldValidator : Java.Lang.Object
        {
            #region Fields
            public int ID;                                  // Id of the edit field validated
            public string Value;                            // Last accepted (raw, unformatted) value
            public List<InputFieldCheck> ValidationChecks;  // Checks new text must pass, in order

            private Units Formatter = null;                 // Formats numbers for display (none: shown raw)
            private Units.Quantities Format = Units.Quantities.None;
            private decimal MinValue = 0;                   // Range of the NumberWithinRange check
            private decimal MaxValue = 0;
            private string NullValue = "";                  // Text standing for "no value" (e.g. "-"); empty when a value is required
            private List<string> UniqueCheckList = null;    // Values text must differ from (MustBeUnique)
            #endregion

            #region Constructors
            /// <summary>
            /// Validator of a text field: NullErrorMessage (when given) refuses blank text, and
            /// NotUniqueErrorMessage (when given with IsUniqueCheckList) refuses text already in the list.
            /// With neither message the field is read-only.
            /// </summary>
            public InputFieldValidator(int ID, string TextValue, string NullErrorMessage, string NotUniqueErrorMessage, List<string> IsUniqueCheckList)
            {
                this.ID = ID;
                Value = TextValue;
                UniqueCheckList = IsUniqueCheckList;
                ValidationChecks = new List<InputFieldCheck>();

                if (!string.IsNullOrEmpty(NullErrorMessage))
                    ValidationChecks.Add(new InputFieldCheck(InputFieldCheck.InputCheckTypes.MustNotBeEmpty, NullErrorMessage));
                if (!string.IsNullOrEmpty(NotUniqueErrorMessage) && IsUniqueCheckList != null)
                    ValidationChecks.Add(new InputFieldCheck(InputFieldCheck.InputCheckTypes.MustBeUnique, NotUniqueErrorMessage));
            }

            /// <summary>
            /// Validator of a number field holding RawValue, shown through Formatter as the quantity
            /// Format when not being edited. MinValue and MaxValue bound the NumberWithinRange check;
            /// NullValue (when not empty) is the text shown for, and accepted as, a blank entry.
            /// </summary>
            public InputFieldValidator(int ID, string RawValue, List<InputFieldCheck> ValidationChecks, Units Formatter, Units.Quantities Format, decimal MinValue, decimal MaxValue, string NullValue = "")
            {
                this.ID = ID;
                Value = RawValue;
                this.ValidationChecks = ValidationChecks;
                this.Formatter = Formatter;
                this.Format = Format;
                this.MinValue = MinValue;
                this.MaxValue = MaxValue;
                this.NullValue = NullValue;
            }
            #endregion

            #region Values
            /// <summary>
            /// The accepted value as it is edited (unformatted).
            /// </summary>
            public string CurrentValue()
            {
                return Value;
            }

            /// <summary>
            /// The accepted value as it is shown when not being edited: numbers through the formatter
            /// (with their unit), the null value and text as they are.
            /// </summary>
            public string CurrentValueFormatted()
            {
                if (Formatter == null || Value == NullValue || !decimal.TryParse(Value, out decimal Number)) return Value;
                return Formatter.Format(Format, Number);
            }

            /// <summary>
            /// Takes NewValue (from the source object) as the accepted value and returns the text the
            /// field should show: raw while it has focus, formatted otherwise.
            /// </summary>
            public string UpdateValue(string NewValue, bool HasFocus = false)
            {
                Value = NewValue;
                return HasFocus ? CurrentValue() : CurrentValueFormatted();
            }
            #endregion

            #region Validation
            /// <summary>
            /// Tests NewValue against the checks; when it passes it becomes the accepted value and ""
            /// is returned, else the message of the first broken check is returned and the value stays.
            /// </summary>
            public string ValidateForErrorMessage(string NewValue)
            {
                string Text = (NewValue ?? "").Trim();
                bool IsNull = NullValue != "" && (Text == "" || Text == NullValue);

                foreach (InputFieldCheck Check in ValidationChecks)
                {
                    if (!PassesCheck(Check, Text, IsNull)) return Check.ErrorMessage;
                }

                Value = IsNull ? NullValue : Text;
                return "";
            }

            /// <summary>
            /// Tests NewValue against the checks and answers whether it passed. ShowError shows the
            /// broken check's message; ApplyValue makes a passing value the accepted value (false only tests).
            /// </summary>
            public bool Validate(string NewValue, bool ShowError = false, bool ApplyValue = true)
            {
                string PreviousValue = Value;
                string ErrorMessage = ValidateForErrorMessage(NewValue);

                if (!ApplyValue) Value = PreviousValue;
                if (ShowError && ErrorMessage != "") Notify(ErrorMessage);

                return ErrorMessage == "";
            }

            /// <summary>
            /// True when Text (already trimmed) keeps the rule of Check.
            /// </summary>
            private bool PassesCheck(InputFieldCheck Check, string Text, bool IsNull)
            {
                if (IsNull && Check.AllowNullValue) return true;

                switch (Check.CheckType)
                {
                    case InputFieldCheck.InputCheckTypes.MustNotBeEmpty:
                        return Text != "";
                    case InputFieldCheck.InputCheckTypes.MustBeUnique:
                        return !UniqueCheckList.Contains(Text);
                    case InputFieldCheck.InputCheckTypes.MustBeNumber:
                        return decimal.TryParse(Text, out _);
                    case InputFieldCheck.InputCheckTypes.MustBeInteger:
                        return long.TryParse(Text, out _);
                    case InputFieldCheck.InputCheckTypes.NumberWithinRange:
                        return decimal.TryParse(Text, out decimal Number) && Number >= MinValue && Number <= MaxValue;
                }
                return true;
            }
            #endregion
        }
        #endregion
    }
}
