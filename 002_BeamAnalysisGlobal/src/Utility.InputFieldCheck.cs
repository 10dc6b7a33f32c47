namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region Input Field Check
        /// <summary>
        /// One rule an InputFieldValidator tests typed text against, with the message shown when the
        /// text breaks it. Checks run in the order they were added and the first broken one is reported.
        /// </summary>
        public class InputFieldCheck
        {
            /// <summary>
            /// The rules: text must be given, must differ from every entry of the validator's unique
            /// list, must be a number, a whole number, or a number within the validator's range.
            /// </summary>
            public enum InputCheckTypes { MustNotBeEmpty, MustBeUnique, MustBeNumber, MustBeInteger, NumberWithinRange }

            public InputCheckTypes CheckType;
            public string ErrorMessage;
            /// <summary>
            /// When true, the validator's null value (blank text, or its NullValue text such as "-")
            /// passes this check, for fields the user may leave blank.
            /// </summary>
            public bool AllowNullValue;

            public InputFieldCheck(InputCheckTypes CheckType, string ErrorMessage, bool AllowNullValue = false)
            {
                this.CheckType = CheckType;
                this.ErrorMessage = ErrorMessage;
                this.AllowNullValue = AllowNullValue;
            }
        }
        #endregion
    }
}
