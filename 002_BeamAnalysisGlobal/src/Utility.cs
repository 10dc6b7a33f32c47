using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

using Android.Content;

namespace BeamAnalysisGlobal
{
    /// <summary>
    /// The app's helpers: text, numbers, lists, dates, the data-file encoding and the files the app keeps.
    /// The other parts of this class (Utility.*.cs) hold the dialogs, drawings, geometry and adapters.
    /// </summary>
    public static partial class Utility
    {
        #region Constants
        /// <summary>
        /// A line break.
        /// </summary>
        public static readonly string NEWLINE = System.Environment.NewLine;

        /// <summary>
        /// A blank line between two paragraphs of a message.
        /// </summary>
        public static readonly string PARAGRAPH = NEWLINE + NEWLINE;

        /// <summary>
        /// The separator of the lines of a list file (OpenListFile, SaveListFile).
        /// </summary>
        public const string SEPERATOR = "^";

        private static readonly Random Randomizer = new Random();
        #endregion

        #region Numbers
        /// <summary>
        /// Value with Precision decimals; every value that rounds to zero gives the text of zero.
        /// </summary>
        public static string FormatNumber(decimal Value, int Precision)
        {
            decimal Rounded = Math.Round(Value, Precision);
            if (Rounded == 0) Rounded = 0;
            return Rounded.ToString("F" + Precision);
        }

        /// <summary>
        /// The number in Text, or Default when Text is not a number.
        /// </summary>
        public static decimal ToDecimal(string Text, decimal Default = 0)
        {
            return decimal.TryParse(Text, out decimal Result) ? Result : Default;
        }

        /// <summary>
        /// The whole number in Text, or Default when Text is not a whole number.
        /// </summary>
        public static int ToInteger(string Text, int Default = 0)
        {
            return int.TryParse(Text, out int Result) ? Result : Default;
        }

        /// <summary>
        /// The number in Text, or Default when Text is not a number.
        /// </summary>
        public static double ToDouble(string Text, double Default = 0)
        {
            return double.TryParse(Text, out double Result) ? Result : Default;
        }

        /// <summary>
        /// True or False in Text (any case), or Default for any other text.
        /// </summary>
        public static bool ToBoolean(string Text, bool Default = false)
        {
            return bool.TryParse(Text, out bool Result) ? Result : Default;
        }

        /// <summary>
        /// The value in full, with no exponent (e.g. 20250101093000 rather than 2.0250101093E+13).
        /// </summary>
        public static string ToString(double Value)
        {
            return Value.ToString("0.###############");
        }

        /// <summary>
        /// True when the value rounds to zero at Precision decimals.
        /// </summary>
        public static bool IsZero(decimal Value, int Precision)
        {
            return Math.Round(Value, Precision) == 0;
        }

        /// <summary>
        /// The whole part of the value once rounded to Precision decimals, so that 2.9999999 counts as 3.
        /// </summary>
        public static long WholeNumber(decimal Value, int Precision)
        {
            return (long)Math.Truncate(Math.Round(Value, Precision));
        }

        /// <summary>
        /// The number in Unicode subscript digits, e.g. 12 gives "₁₂".
        /// </summary>
        public static string NumberToSubscript(int Number)
        {
            return new string(Number.ToString().Select(Digit => Digit == '-' ? '₋' : (char)('₀' + (Digit - '0'))).ToArray());
        }

        /// <summary>
        /// The number in Unicode superscript digits, e.g. -12 gives "⁻¹²".
        /// </summary>
        private static string NumberToSuperscript(int Number)
        {
            const string Digits = "⁰¹²³⁴⁵⁶⁷⁸⁹";
            return new string(Number.ToString().Select(Digit => Digit == '-' ? '⁻' : Digits[Digit - '0']).ToArray());
        }

        /// <summary>
        /// True when the value, as shown with Precision decimals, is not zero and lies outside LowerLimit to UpperLimit
        /// (in size), so that it reads better with an exponent.
        /// </summary>
        public static bool RequiresExponent(decimal Value, int Precision, decimal UpperLimit, decimal LowerLimit)
        {
            decimal Size = Math.Abs(Value);
            return Size != 0 && (Size >= UpperLimit || Math.Round(Size, Precision) < LowerLimit);
        }

        /// <summary>
        /// The value as "mantissa × 10ⁿ" (e.g. 2.05 × 10⁸) when RequiresExponent says so, else as a plain number.
        /// The mantissa has Precision decimals, or as many as it needs (at most 6) when Precision is negative.
        /// </summary>
        public static string NumberToExponent(decimal Value, int Precision, decimal UpperLimit, decimal LowerLimit)
        {
            int Decimals = Precision < 0 ? 6 : Precision;
            if (!RequiresExponent(Value, Decimals, UpperLimit, LowerLimit))
                return Precision < 0 ? Math.Round(Value, Decimals).ToString("0.######") : FormatNumber(Value, Precision);

            int Exponent = 0;
            decimal Mantissa = Value;
            while (Math.Abs(Mantissa) >= 10) { Mantissa /= 10; Exponent++; }
            while (Math.Abs(Mantissa) < 1) { Mantissa *= 10; Exponent--; }

            string MantissaText = Precision < 0 ? Math.Round(Mantissa, Decimals).ToString("0.######") : FormatNumber(Mantissa, Precision);
            return MantissaText + " × 10" + NumberToSuperscript(Exponent);
        }

        /// <summary>
        /// The decimals that show Precision significant digits of a value below 0.1, and Precision for any other value.
        /// </summary>
        public static int FindSmallNumberPrecision(int Precision, decimal Value)
        {
            decimal Size = Math.Abs(Value);
            int Zeros = 0;
            while (Size != 0 && Size < 0.1m && Zeros < 20)
            {
                Size *= 10;
                Zeros++;
            }
            return Precision + Zeros;
        }

        /// <summary>
        /// Radians in degrees.
        /// </summary>
        public static double ToDeg(double Radians)
        {
            return Radians * 180 / Math.PI;
        }

        /// <summary>
        /// The value at X on the straight line through (X1, Y1) and (X2, Y2).
        /// </summary>
        public static float Interpolate(float X, float X1, float X2, float Y1, float Y2)
        {
            if (X1 == X2) return Y1;
            return Y1 + (X - X1) * (Y2 - Y1) / (X2 - X1);
        }

        /// <summary>
        /// The value, or Minimum when below it, or Maximum when above it.
        /// </summary>
        public static float FitInRange(float Minimum, float Maximum, float Value)
        {
            return Math.Min(Maximum, Math.Max(Minimum, Value));
        }

        /// <summary>
        /// The value, or Minimum when below it, or Maximum when above it.
        /// </summary>
        public static decimal RangeConform(decimal Value, decimal Minimum, decimal Maximum)
        {
            return Math.Min(Maximum, Math.Max(Minimum, Value));
        }
        #endregion

        #region Random Values
        /// <summary>
        /// The kinds of characters in a random key: digits only, or digits and letters of both cases.
        /// </summary>
        public enum KeyTypes { Numeric, Mixed }

        /// <summary>
        /// A random non-zero number for Database.GetToken: positive for the token of an analysis (API) call,
        /// negative for the token a beam is made with. Zero is never given (GetToken(0) reads the trial state).
        /// </summary>
        public static int RandomInt(bool forAPIs = false)
        {
            int Number = Randomizer.Next(1, int.MaxValue);
            return forAPIs ? Number : -Number;
        }

        /// <summary>
        /// A random whole number of the given count of digits (e.g. 2 gives 10 to 99, 1 gives 0 to 9), at most
        /// int.MaxValue; 0 for a count below 1.
        /// </summary>
        public static int RandomInt(int Digits)
        {
            if (Digits < 1) return 0;
            long Lowest = Digits == 1 ? 0 : (long)Math.Pow(10, Math.Min(Digits - 1, 9));
            long Highest = (long)Math.Min(Math.Pow(10, Digits) - 1, int.MaxValue);
            return (int)Randomizer.NextInt64(Lowest, Highest + 1);
        }

        /// <summary>
        /// A random whole number from Minimum to Maximum, both included.
        /// </summary>
        public static int RandomInt(int Minimum, int Maximum)
        {
            return Randomizer.Next(Minimum, Maximum + 1);
        }

        /// <summary>
        /// A non-negative number that Seed always gives: drawn from a generator seeded with the text of Seed.
        /// </summary>
        public static int RandomInt(object Seed)
        {
            int Hash = Convert.ToString(Seed).Aggregate(17, (Sum, Character) => unchecked(Sum * 31 + Character));
            return new Random(Hash).Next();
        }

        /// <summary>
        /// A random key of Length characters of the given kind. With NoLeadingZero the key never starts with 0,
        /// so that a numeric key keeps its length as a number.
        /// </summary>
        public static string CreateRandomKey(int Length, KeyTypes KeyType, bool NoLeadingZero = false)
        {
            const string Digits = "0123456789";
            string Characters = KeyType == KeyTypes.Numeric ? Digits : Digits + "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            StringBuilder Key = new StringBuilder();
            for (int i = 0; i < Length; i++)
            {
                int Lowest = (i == 0 && NoLeadingZero) ? 1 : 0;
                Key.Append(Characters[Randomizer.Next(Lowest, Characters.Length)]);
            }
            return Key.ToString();
        }
        #endregion

        #region Text
        /// <summary>
        /// "Yes" for true, "No" for false.
        /// </summary>
        public static string BooleanToYesNo(bool Value)
        {
            return Value ? "Yes" : "No";
        }

        /// <summary>
        /// The item at the 0-based Index, or Default when Index is out of range.
        /// </summary>
        public static T Choose<T>(int Index, IList<T> List, T Default)
        {
            return Index >= 0 && Index < List.Count ? List[Index] : Default;
        }

        /// <summary>
        /// The 0-based position of the first match of Item in List (ignoring case with IgnoreCase), or Default when
        /// List does not hold it.
        /// </summary>
        public static int IndexOf(this string Item, IList<string> List, int Default = -1, bool IgnoreCase = false)
        {
            StringComparison Comparison = IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            for (int Index = 0; Index < List.Count; Index++)
                if (string.Equals(List[Index], Item, Comparison)) return Index;
            return Default;
        }

        /// <summary>
        /// The text with the first letter of each word in capitals and the rest in small letters.
        /// </summary>
        public static string ToTitleCase(this string Text)
        {
            return System.Globalization.CultureInfo.InvariantCulture.TextInfo.ToTitleCase(Text.ToLowerInvariant());
        }

        /// <summary>
        /// The text GZip-compressed, in Base64.
        /// </summary>
        public static string ZipText(string Text)
        {
            using (MemoryStream Zipped = new MemoryStream())
            {
                using (GZipStream Zipper = new GZipStream(Zipped, CompressionMode.Compress))
                {
                    byte[] Data = Encoding.UTF8.GetBytes(Text);
                    Zipper.Write(Data, 0, Data.Length);
                }
                return Convert.ToBase64String(Zipped.ToArray());
            }
        }

        /// <summary>
        /// The key the data-file encoding mixes into each character.
        /// </summary>
        private const string DistortionKey = "BeamAnalysisGlobal";

        /// <summary>
        /// Encodes text as the app's data files and server messages hold it: each UTF-16 character mixed (XOR) with a
        /// character of DistortionKey and its own position, the characters' bytes in reverse order, written in Base64.
        /// UnDistortText undoes it for every string.
        /// </summary>
        public static string DistortText(string Text)
        {
            char[] Characters = Text.ToCharArray();
            Distort(Characters);
            byte[] Data = new byte[Characters.Length * 2];
            Buffer.BlockCopy(Characters, 0, Data, 0, Data.Length);
            Array.Reverse(Data);
            return Convert.ToBase64String(Data);
        }

        /// <summary>
        /// The text that DistortText gave Text from. Throws a FormatException for text that DistortText did not make.
        /// </summary>
        public static string UnDistortText(string Text)
        {
            byte[] Data = Convert.FromBase64String(Text);
            if (Data.Length % 2 != 0) throw new FormatException("Not a distorted text.");
            Array.Reverse(Data);
            char[] Characters = new char[Data.Length / 2];
            Buffer.BlockCopy(Data, 0, Characters, 0, Data.Length);
            Distort(Characters);
            return new string(Characters);
        }

        /// <summary>
        /// Mixes (XOR) each character with a character of DistortionKey and its position; doing it twice gives the
        /// characters back.
        /// </summary>
        private static void Distort(char[] Characters)
        {
            for (int i = 0; i < Characters.Length; i++)
                Characters[i] = (char)(Characters[i] ^ DistortionKey[i % DistortionKey.Length] ^ (i * 7 & 0xFFFF));
        }
        #endregion

        #region Lists and Dictionaries
        /// <summary>
        /// The items joined by Separator.
        /// </summary>
        public static string ListToString<T>(IEnumerable<T> List, string Separator)
        {
            return string.Join(Separator, List);
        }

        /// <summary>
        /// Splits at Separator, keeping empty items; null or "" gives an empty list.
        /// </summary>
        public static List<string> ListFromString(string DataSource, string Separator = "`")
        {
            if (string.IsNullOrEmpty(DataSource)) return new List<string>();
            return DataSource.Split(new[] { Separator }, StringSplitOptions.None).ToList();
        }

        /// <summary>
        /// Key and value joined by KeyValueSeparator, the pairs joined by ItemSeparator.
        /// </summary>
        public static string DictionaryToString(Dictionary<string, string> Dictionary, string ItemSeparator, string KeyValueSeparator)
        {
            return string.Join(ItemSeparator, Dictionary.Select(Item => Item.Key + KeyValueSeparator + Item.Value));
        }

        /// <summary>
        /// The dictionary that DictionaryToString wrote; "" gives an empty dictionary. An item without
        /// KeyValueSeparator makes it throw, as a damaged file does.
        /// </summary>
        public static Dictionary<string, string> DictionaryFromString(string DataSource, string ItemSeparator, string KeyValueSeparator)
        {
            Dictionary<string, string> Result = new Dictionary<string, string>();
            foreach (string Item in ListFromString(DataSource, ItemSeparator))
            {
                int Split = Item.IndexOf(KeyValueSeparator, StringComparison.Ordinal);
                Result[Item.Substring(0, Split)] = Item.Substring(Split + KeyValueSeparator.Length);
            }
            return Result;
        }
        #endregion

        #region Dates
        /// <summary>
        /// The date for use in a file or folder name, its parts joined by Separator: year first (2025_03_09), or day
        /// first (09_03_2025) with DayFirst; with IncludeTime the 24-hour time follows (_14_05), with its seconds
        /// (_14_05_33) unless IncludeSeconds is false.
        /// </summary>
        public static string DateToFileName(DateTime Date, string Separator, bool DayFirst, bool IncludeTime = false, bool IncludeSeconds = true)
        {
            string Result = DayFirst ? Date.ToString("dd" + Separator + "MM" + Separator + "yyyy") : Date.ToString("yyyy" + Separator + "MM" + Separator + "dd");
            if (IncludeTime) Result += Separator + Date.ToString("HH" + Separator + "mm" + (IncludeSeconds ? Separator + "ss" : ""));
            return Result;
        }

        /// <summary>
        /// True when Date falls on today.
        /// </summary>
        public static bool IsToday(DateTime Date)
        {
            return Date.Date == DateTime.Today;
        }

        /// <summary>
        /// The date Days days after Date (before it for negative Days).
        /// </summary>
        public static DateTime AddDays(DateTime Date, int Days)
        {
            return Date.AddDays(Days);
        }

        /// <summary>
        /// The time from Start to Finish in words: whole days ("3 days"), then hours and minutes when asked for
        /// ("3 days 4 hours 5 minutes").
        /// </summary>
        public static string TimeLeft(DateTime Start, DateTime Finish, bool IncludeHours, bool IncludeMinutes)
        {
            TimeSpan Left = Finish - Start;
            string Result = CountText(Left.Days, "day");
            if (IncludeHours) Result += " " + CountText(Left.Hours, "hour");
            if (IncludeMinutes) Result += " " + CountText(Left.Minutes, "minute");
            return Result;
        }

        private static string CountText(int Count, string Unit)
        {
            return Count + " " + Unit + (Math.Abs(Count) == 1 ? "" : "s");
        }
        #endregion

        #region Files
        /// <summary>
        /// The full path of a file or folder the app keeps: Path itself when it is a full path, else Path within the
        /// app's own files folder (the documents folder).
        /// </summary>
        public static string Storage(string Path)
        {
            return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), Path);
        }

        /// <summary>
        /// The text of the file; "" when there is no such file.
        /// </summary>
        public static string OpenDataFile(string Path)
        {
            string FullPath = Storage(Path);
            return File.Exists(FullPath) ? File.ReadAllText(FullPath) : "";
        }

        /// <summary>
        /// The text of the stream, read to its end; the stream is left open.
        /// </summary>
        public static string OpenDataFile(Stream Source)
        {
            using (StreamReader Reader = new StreamReader(Source, Encoding.UTF8, true, 1024, true))
            {
                return Reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Writes the text to the file, replacing it, and makes its folder when missing. False when it can't be written.
        /// </summary>
        public static bool SaveDataFile(string Path, string Content)
        {
            try
            {
                string FullPath = Storage(Path);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(FullPath));
                File.WriteAllText(FullPath, Content);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the text to the stream, as UTF-8; the stream is left open. False when it can't be written.
        /// </summary>
        public static bool SaveDataFile(Stream Target, string Content)
        {
            try
            {
                byte[] Data = Encoding.UTF8.GetBytes(Content);
                Target.Write(Data, 0, Data.Length);
                Target.Flush();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The lines of a list file that SaveListFile wrote with the same Distorted and Separator; an empty list when
        /// there is no such file or it is empty.
        /// </summary>
        public static List<string> OpenListFile(string Path, bool Distorted, string Separator = SEPERATOR)
        {
            string Content = OpenDataFile(Path);
            if (Distorted && Content != "") Content = UnDistortText(Content);
            return ListFromString(Content, Separator);
        }

        /// <summary>
        /// Writes the lines to a list file, joined by Separator and, when Distorted, encoded with DistortText.
        /// False when it can't be written.
        /// </summary>
        public static bool SaveListFile(List<string> Lines, string Path, bool Distorted, string Separator = SEPERATOR)
        {
            string Content = ListToString(Lines, Separator);
            return SaveDataFile(Path, Distorted ? DistortText(Content) : Content);
        }

        /// <summary>
        /// The path of the folder FolderName in ParentPath (the app's files folder for a name that is not a full
        /// path), made when missing if createIfNotFound.
        /// </summary>
        public static string CreateFolder(string ParentPath, string FolderName, bool createIfNotFound)
        {
            string FolderPath = Path.Combine(Storage(ParentPath), FolderName);
            if (createIfNotFound) Directory.CreateDirectory(FolderPath);
            return FolderPath;
        }

        /// <summary>
        /// The path of the file FileName.Extension in FolderPath, made empty when missing (with its folder).
        /// </summary>
        public static string CreateFile(string FolderPath, string FileName, string Extension)
        {
            string FilePath = Path.Combine(Storage(FolderPath), FileName + "." + Extension);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            if (!File.Exists(FilePath)) File.Create(FilePath).Dispose();
            return FilePath;
        }

        /// <summary>
        /// The name with every character that a file name can't hold (/ \ : * ? " &lt; &gt; | and control characters)
        /// replaced by Replacement.
        /// </summary>
        public static string CleanFileName(string Name, string Replacement = "_")
        {
            char[] Invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
            return string.Concat(Name.Select(Character => Invalid.Contains(Character) ? Replacement : Character.ToString()));
        }

        /// <summary>
        /// Deletes every file and folder within the folder, leaving the folder itself.
        /// </summary>
        public static void ClearDirectory(string FolderPath)
        {
            DirectoryInfo Folder = new DirectoryInfo(Storage(FolderPath));
            foreach (FileInfo Item in Folder.GetFiles()) Item.Delete();
            foreach (DirectoryInfo Item in Folder.GetDirectories()) Item.Delete(true);
        }

        /// <summary>
        /// The size of the file that Path names, as "512 bytes", "1.25 KB" or "2.50 MB".
        /// </summary>
        public static string FileSize(Context Parent, Android.Net.Uri Path)
        {
            long Size = 0;
            using (Stream Source = Parent.ContentResolver.OpenInputStream(Path))
            {
                byte[] Buffer = new byte[8192];
                int Count;
                while ((Count = Source.Read(Buffer, 0, Buffer.Length)) > 0) Size += Count;
            }

            if (Size < 1024) return Size + " bytes";
            if (Size < 1024 * 1024) return FormatNumber(Size / 1024m, 2) + " KB";
            return FormatNumber(Size / (1024m * 1024m), 2) + " MB";
        }

        /// <summary>
        /// The name (with extension) of the file that Path names.
        /// </summary>
        public static string FileName(Context Parent, Android.Net.Uri Path)
        {
            return System.IO.Path.GetFileName(Path.Path);
        }
        #endregion
    }
}
