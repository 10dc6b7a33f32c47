using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Widget;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region Colour Library
        /// <summary>
        /// Receives the outcome of CreateCustomColor: the library (with the new colour added last when
        /// one was created), the number of custom colours now in it, and the new colour and its index;
        /// or, when the person cancelled, the library unchanged, null and -1.
        /// </summary>
        public delegate void CreateCustomColorCallback(Dictionary<string, ColorEntity> UpdatedColorLibrary, int TotalCustomColorCount, ColorEntity NewColor, int NewColorIndex, bool UserCancelled);

        /// <summary>
        /// The colours a loadcase can be plotted in, by name: the named web colours, followed by the
        /// custom colours saved in the custom colours file (their number goes to CustomColorCount). A
        /// colour's index is its position in the library, so custom colours only ever go at the end.
        /// A missing or unreadable file gives no custom colours.
        /// </summary>
        public static Dictionary<string, ColorEntity> ColorLibrary(out int CustomColorCount, string CustomColorsFilePath)
        {
            Dictionary<string, ColorEntity> Library = new Dictionary<string, ColorEntity>();
            foreach (System.Drawing.KnownColor Known in Enum.GetValues(typeof(System.Drawing.KnownColor)))
            {
                System.Drawing.Color Named = System.Drawing.Color.FromKnownColor(Known);
                if (!Named.IsSystemColor && Named.A == 255)
                {
                    Library.Add(Named.Name, new ColorEntity(new Android.Graphics.Color(Named.ToArgb()), Named.Name));
                }
            }

            CustomColorCount = 0;
            try
            {
                Dictionary<string, string> CustomColors = DictionaryFromString(UnDistortText(OpenDataFile(CustomColorsFilePath)), "‡", "†");
                foreach (string Name in CustomColors.Keys)
                {
                    Library.Add(Name, new ColorEntity(ColorFromString(CustomColors[Name]), Name));
                    CustomColorCount++;
                }
            }
            catch { }

            return Library;
        }

        /// <summary>
        /// Asks for a new colour, its name and its code (#RRGGBB or #AARRGGBB), starting from
        /// StartColor's code. A new colour is added at the end of the library, the custom colours are
        /// saved to CustomColorsFilePath, and OnColorCreated is told. A name already in use, an empty
        /// name or a code that can't be read is refused with a notice and answered as a cancel.
        /// </summary>
        public static void CreateCustomColor(string Title, Activity Parent, Dictionary<string, ColorEntity> Library, int CustomColorCount, string CustomColorsFilePath,
                                             CreateCustomColorCallback OnColorCreated, ColorEntity StartColor)
        {
            LinearLayout DialogRoot = new LinearLayout(Parent);
            DialogRoot.Orientation = Orientation.Vertical;

            EditText NameField = new EditText(Parent);
            NameField.Hint = "Color Name";
            DialogRoot.AddView(NameField);

            EditText CodeField = new EditText(Parent);
            CodeField.Hint = "Color Code (#RRGGBB)";
            CodeField.Text = StartColor == null ? "" : ColorToString(StartColor.Value);
            DialogRoot.AddView(CodeField);

            AlertDialog.Builder Alert = new AlertDialog.Builder(Parent);
            Alert.SetTitle(Title)
                .SetView(DialogRoot)
                .SetPositiveButton("CREATE", delegate
                {
                    string Name = NameField.Text.Trim();
                    ColorEntity NewColor = null;
                    try { NewColor = new ColorEntity(ColorFromString(CodeField.Text), Name); }
                    catch { }

                    if (NewColor == null || Name == "" || Library.ContainsKey(Name))
                    {
                        Notify("Invalid Color Name or Code!", Error: true);
                        OnColorCreated(Library, CustomColorCount, null, -1, true);
                        return;
                    }

                    // The custom colours are the last CustomColorCount entries of the library.
                    Library.Add(Name, NewColor);
                    Dictionary<string, string> CustomColors = Library.Values.Skip(Library.Count - CustomColorCount - 1).ToDictionary(Custom => Custom.Name, Custom => ColorToString(Custom.Value));
                    SaveDataFile(CustomColorsFilePath, DistortText(DictionaryToString(CustomColors, "‡", "†")));
                    OnColorCreated(Library, CustomColorCount + 1, NewColor, Library.Count - 1, false);
                })
                .SetNegativeButton("CANCEL", delegate { OnColorCreated(Library, CustomColorCount, null, -1, true); })
                .SetCancelable(false);
            Alert.Create().Show();
        }
        #endregion

        #region Colour Text
        /// <summary>
        /// The colour as text, "#AARRGGBB" in hexadecimal.
        /// </summary>
        public static string ColorToString(Android.Graphics.Color Color)
        {
            return "#" + ((uint)Color.ToArgb()).ToString("X8");
        }

        /// <summary>
        /// The colour from its text, "#AARRGGBB" or "#RRGGBB" (opaque); throws a FormatException for
        /// other text.
        /// </summary>
        public static Android.Graphics.Color ColorFromString(string Text)
        {
            string Hex = Text.Trim().TrimStart('#');
            if (Hex.Length != 6 && Hex.Length != 8)
            {
                throw new FormatException("Not a colour code: " + Text);
            }
            return new Android.Graphics.Color((int)Convert.ToUInt32(Hex.Length == 6 ? "FF" + Hex : Hex, 16));
        }

        /// <summary>
        /// The index of the first library colour with the same value; -1 when there is none.
        /// </summary>
        public static int IndexOfColor(Android.Graphics.Color Color, Dictionary<string, ColorEntity> Library)
        {
            int Index = 0;
            foreach (ColorEntity Entry in Library.Values)
            {
                if (Entry.Value == Color)
                {
                    return Index;
                }
                Index++;
            }
            return -1;
        }
        #endregion
    }
}
