using System.Collections.Generic;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region Read Dictionary
        /// <summary>
        /// Reads the text stored under Key (as written by DictionaryToString), or DefaultValue when
        /// the key is missing.
        /// </summary>
        public static string ReadDictionary(Dictionary<string, string> Source, string Key, string DefaultValue)
        {
            return Source.TryGetValue(Key, out string Value) ? Value : DefaultValue;
        }

        /// <summary>
        /// Reads the yes/no value stored under Key (bool.ToString text), or DefaultValue when the key
        /// is missing or its text is not True/False.
        /// </summary>
        public static bool ReadDictionary(Dictionary<string, string> Source, string Key, bool DefaultValue)
        {
            return bool.TryParse(ReadDictionary(Source, Key, ""), out bool Value) ? Value : DefaultValue;
        }

        /// <summary>
        /// Reads the whole number stored under Key, or DefaultValue when the key is missing or its
        /// text is not a whole number.
        /// </summary>
        public static int ReadDictionary(Dictionary<string, string> Source, string Key, int DefaultValue)
        {
            return int.TryParse(ReadDictionary(Source, Key, ""), out int Value) ? Value : DefaultValue;
        }

        /// <summary>
        /// Reads the number stored under Key (float.ToString text), or DefaultValue when the key is
        /// missing or its text is not a number.
        /// </summary>
        public static float ReadDictionary(Dictionary<string, string> Source, string Key, float DefaultValue)
        {
            return float.TryParse(ReadDictionary(Source, Key, ""), out float Value) ? Value : DefaultValue;
        }

        /// <summary>
        /// Reads the decimal number stored under Key, or DefaultValue when the key is missing or its
        /// text is not a number.
        /// </summary>
        public static decimal ReadDictionary(Dictionary<string, string> Source, string Key, decimal DefaultValue)
        {
            return decimal.TryParse(ReadDictionary(Source, Key, ""), out decimal Value) ? Value : DefaultValue;
        }
        #endregion
    }
}
