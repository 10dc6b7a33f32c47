/*
 * Rebuilds a project from saved text by splitting it into key/value pairs with two separator
 * characters, then reading the saved beam index, the title and two counts. It creates one Beam for
 * each numbered "BEAM_n" entry and one EditState for each numbered "EDIT_n" entry. Both Beams and
 * ActiveEdits are replaced with new collections, so anything loaded earlier is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;
using System.IO;

using Path = System.IO.Path;
using File = Java.IO.File;

using BeamAnalysisLibrary;

namespace BeamAnalysisGlobal
{
    internal static partial class Database
    {
        public partial class AppProject
        {
            // Methods
            internal void FromText(string DataSource)
            {
                Dictionary<string, string> SigFile = Utility.DictionaryFromString(DataSource, "¶", "§");
                
                int BeamCount = 0, EditCount = 0;

                // Identity
                SavedCurrentBeamIndex = Utility.ReadDictionary(SigFile, "SavedCurrentBeamIndex", -1);
                Title = Utility.ReadDictionary(SigFile, "Title", "New Project");

                // Import counts
                BeamCount = Utility.ReadDictionary(SigFile, "BeamCount", 0);
                EditCount = Utility.ReadDictionary(SigFile, "EditCount", 0);

                // Create beams and Load from text
                Beams = new List<Beam>();
                // One token is computed before the loop and the same token is passed to every
                // beam.
                string Token1 = GetToken(Utility.RandomInt(false));
                // Numbering starts at 1 and includes BeamCount, so a count of 3 reads BEAM_1,
                // BEAM_2 and BEAM_3, and a count of 0 leaves Beams empty.
                for (int i = 1; i <= BeamCount; i++)
                {
                    Beams.Add(new Beam(Token1, Utility.ReadDictionary(SigFile, "BEAM_" + i, ""), Database.ColorNames.Count));
                }

                // Load Edits
                EditState EState = null;
                ActiveEdits = new Dictionary<string, EditState>();
                for (int i = 1; i <= EditCount; i++)
                {
                    EState = new EditState(Utility.ReadDictionary(SigFile, "EDIT_" + i, ""));
                    // Edits are keyed by beam name, so Dictionary.Add throws if two entries share
                    // EditBeamName, and by then Beams has already been replaced.
                    ActiveEdits.Add(EState.EditBeamName, EState);
                }
            }
        }
    }
}
