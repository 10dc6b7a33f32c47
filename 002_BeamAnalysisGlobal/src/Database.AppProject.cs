/*
 * Holds one open project: an ordered list of beams, a map of in-progress edit states keyed by beam
 * name, and the URI the project was last opened from or saved to. New seeds the project with a
 * single default beam built from Database.Settings. Open reads text from a content URI or a path,
 * passes it through UnDistortText and hands it to FromText. Save goes the other way, through
 * ToText and DistortText to the output stream. The current beam is worked out from the selected
 * tab in Database.Tabs, so the tab pager and the Beams list must stay in the same order. Beam
 * indices taken and returned by this class are one-based.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using BeamAnalysisGlobal;

using MatrixLibrary;
using BeamAnalysisLibrary;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content.Res;

using Android.Net;

namespace BeamAnalysisGlobal
{
    static partial class Database
    {

        public partial class AppProject
        {
            /// <summary>
            /// Null means the project has no file, which is what IsSaved and SubTitle test. Only a
            /// successful Open(Uri) or Save(Uri) sets it, and New clears it. Open(string) leaves it
            /// unchanged.
            /// </summary>
            internal Android.Net.Uri ProjectFile = null;
            /// <summary>
            /// Set from CurrentBeamIndex at the start of every Save so that ToText writes it. New
            /// resets it to -1.
            /// </summary>
            internal int SavedCurrentBeamIndex = -1;
            public string Title = "New Project";

            /// <summary>
            /// Position matters: one-based index i is Beams[i - 1] and also tab i - 1 in the pager.
            /// </summary>
            public List<BeamAnalysisLibrary.Beam> Beams;
            /// <summary>
            /// CurrentEdit looks entries up by CurrentBeamName. PendingEditNames reports each
            /// state's own EditBeamName rather than the key.
            /// </summary>
            public Dictionary<string, EditState> ActiveEdits;


            /// <summary>
            /// Only counts above one take a plural. Three unsaved beams give "Unsaved (3 Beams)",
            /// one saved beam gives "1 Beam | " followed by the file size, and zero beams give "0
            /// Beam".
            /// </summary>
            public string SubTitle
            {
                get
                {
                    if (IsSaved() == true)
                    {
                        return Beams.Count + " Beam" + (Beams.Count > 1 ? "s" : "") +  " | " + Utility.FileSize(Database.Home, ProjectFile);
                    }
                    else
                    {
                        return "Unsaved (" + Beams.Count + " Beam" + (Beams.Count > 1 ? "s)" : ")");
                    }
                }
            }
            /// <summary>
            /// Turns the zero-based tab position into a one-based index, capped at Beams.Count.
            /// With tab 4 selected and 3 beams, 5 is more than 3, so the result is 3. With an empty
            /// list the result is 0, which Beam(int) rejects.
            /// </summary>
            public int CurrentBeamIndex
            {
                get
                {
                    if (Database.Tabs.CurrentItem + 1 <= Beams.Count)
                    {
                        return Database.Tabs.CurrentItem + 1;
                    }
                    else
                    {
                        return Beams.Count;
                    }
                }
            }
            public string CurrentBeamName
            {
                get { return CurrentBeamFragment.BeamName; }
            }
            /// <summary>
            /// Takes the fragment at the same zero-based position as the current beam, so the
            /// adapter's item order has to match Beams.
            /// </summary>
            public BeamFragment CurrentBeamFragment
            {
                get { return (BeamFragment)((ContentTabsPagerAdapter)Database.Tabs.Adapter).GetItem(CurrentBeamIndex - 1); }
            }
            public BeamAnalysisLibrary.Beam CurrentBeam
            {
                get { return Beam(CurrentBeamIndex); }
            }
            public BeamAnalysisLibrary.Beam.Loadcase CurrentLoadcase
            {
                get { return CurrentBeam.BeamLoadcases.ActiveLoadcase; }
            }
            public EditState CurrentEdit
            {
                // Null when no edit state is stored under the current beam's name.
                get { return (ActiveEdits.ContainsKey(CurrentBeamName) == true ? ActiveEdits[CurrentBeamName] : null); }
            }

            public AppProject()
            {
                New();
            }
            /// <summary>
            /// Drops the references to both collections when the object is finalized.
            /// </summary>
            ~AppProject()
            {
                ActiveEdits = null;
                Beams = null;
            }
            /// <summary>
            /// Also run by the constructor. It always leaves exactly one beam, so CurrentBeamIndex
            /// cannot be 0 right after a reset.
            /// </summary>
            public void New()
            {
                SavedCurrentBeamIndex = -1;
                Title = "New Project";
                Beams = new List<BeamAnalysisLibrary.Beam>();
                Beams.Add(CreateDefaultBeam());
                ActiveEdits = new Dictionary<string, EditState>();
                ProjectFile = null;
            }

            /// <summary>
            /// Reads the whole stream through the content resolver before parsing. Title and
            /// ProjectFile change only after ReadFile reports success, and any exception comes back
            /// as false.
            /// </summary>
            public bool Open(Android.Net.Uri Path)
            {
                string Content = "";
                bool Result = false;

                try
                {
                    using (Stream stream = Database.Home.ContentResolver.OpenInputStream(Path))
                    {
                        Content = Utility.OpenDataFile(stream);
                        stream.Close();
                    }

                    if (ReadFile(Content) == true)
                    {
                        Title = Utility.FileName(Database.Home, Path);
                        ProjectFile = Path;
                        Result = true;
                    }
                    else
                    {
                        Result = false;
                    }
                }
                catch
                {
                    Result = false;
                }

                return Result;
            }
            /// <summary>
            /// Reads from a file-system path. On success only Title changes, so IsSaved still
            /// reports whatever the previous ProjectFile gives.
            /// </summary>
            public bool Open(String Path)
            {
                bool Result = false;

                try
                {
                    if (ReadFile(Utility.OpenDataFile(Path)) == true)
                    {
                        Title = System.IO.Path.GetFileName(Path);
                        Result = true;
                    }
                    else
                    {
                        Result = false;
                    }
                }
                catch
                {
                    Result = false;
                }

                return Result;
            }
            /// <summary>
            /// Null or empty content returns false without calling FromText. Exceptions thrown by
            /// UnDistortText or FromText are caught and returned as false.
            /// </summary>
            private bool ReadFile(String Content)
            {
                bool Result = false;

                try
                {
                    if (String.IsNullOrEmpty(Content) == false)
                    {
                        FromText(Utility.UnDistortText(Content));
                        Result = true;
                    }
                    else
                    {
                        Result = false;
                    }
                }
                catch
                {
                    Result = false;
                }

                return Result;
            }

            /// <summary>
            /// Writes back to ProjectFile through the overload below, so any exception on that path
            /// comes back as false.
            /// </summary>
            public bool Save()
            {
                return Save(ProjectFile);
            }

            /// <summary>
            /// Title and ProjectFile are updated only when writing succeeds, and the result says
            /// whether it did.
            /// </summary>
            public bool Save(Android.Net.Uri Path)
            {
                bool Result = false;

                try
                {
                    // Recorded before serialising so that ToText includes it. It keeps the new
                    // value even if the write then fails.
                    SavedCurrentBeamIndex = CurrentBeamIndex;

                    // The full text is built before the output stream is opened, so an exception
                    // here happens before the target is opened for writing.
                    string Content = Utility.DistortText(ToText());

                    using (Stream stream = Database.Home.ContentResolver.OpenOutputStream(Path))
                    {
                        Result = Utility.SaveDataFile(stream, Content);
                        stream.Close();
                    }
                    
                    if (Result == true)
                    {
                        Title = Utility.FileName(Database.Home, Path);
                        ProjectFile = Path;
                    }
                }
                catch
                {
                    Result = false;
                }

                return Result;
            }
            public bool IsSaved()
            {
                return (ProjectFile == null ? false : true);
            }


            /// <summary>
            /// Returns names in list order. Every beam whose name equals ExcludeName is skipped,
            /// including duplicates of it.
            /// </summary>
            public List<String> BeamNames(string ExcludeName = "")
            {
                List<string> Result = new List<string>();

                foreach (BeamAnalysisLibrary.Beam IBeam in Beams)
                {
                    if (IBeam.Name != ExcludeName)
                    {
                        Result.Add(IBeam.Name);
                    }
                }

                return Result;
            }

            /// <summary>
            /// Index is one-based. Anything outside 1..Count returns null instead of throwing.
            /// </summary>
            public BeamAnalysisLibrary.Beam Beam(int BeamIndex)
            {
                if (IsBeamIndexValid(BeamIndex) == true)
                {
                    return Beams[BeamIndex - 1];
                }

                return null;
            }
            /// <summary>
            /// An unknown name gives -1 from BeamIndexFromName, which fails validation, so the
            /// result is null.
            /// </summary>
            public BeamAnalysisLibrary.Beam Beam(String BeamName)
            {
                return Beam(BeamIndexFromName(BeamName));
            }

            /// <summary>
            /// Returns the one-based position of the first matching name, or -1 if none matches.
            /// For beams A, B, C, looking up "B" returns 2.
            /// </summary>
            public int BeamIndexFromName(String CheckBeamName)
            {
                int FindIndex = -1, FoundIndex = 0;

                foreach (BeamAnalysisLibrary.Beam IBeam in Beams)
                {
                    FoundIndex++;

                    if (IBeam.Name == CheckBeamName)
                    {
                        FindIndex = FoundIndex;
                        break;
                    }
                }

                return FindIndex;
            }
            public bool IsBeamIndexValid(int BeamIndex)
            {
                return (BeamIndex >= 1 && BeamIndex <= Beams.Count ? true : false);
            }
            /// <summary>
            /// Tries prefix 1, prefix 2 and so on until a name is free. With "Beam 1" and "Beam 3"
            /// taken, the result is "Beam 2". The loop ends because the list of names is finite.
            /// </summary>
            public string CreateNewBeamName()
            {
                int FoundIndex = 0;
                List<String> Names = BeamNames();
                String NewName = "";

                do
                {
                    FoundIndex++;
                    NewName = CreateBeamName(Database.Settings.DefaultBeamNamePrefix, FoundIndex);
                }
                while (Names.Contains(NewName) == true);

                return NewName;
            }
            /// <summary>
            /// Exact, case-sensitive comparison through List.Contains.
            /// </summary>
            public bool BeamNameInUse(String CheckName)
            {
                return BeamNames().Contains(CheckName);
            }
            /// <summary>
            /// A beam is listed only if it has run an analysis and also holds at least one analyzed
            /// loadcase.
            /// </summary>
            public List<String> AnalyzedBeamNames()
            {
                List<string> Result = new List<string>();

                foreach (BeamAnalysisLibrary.Beam IBeam in Beams)
                {
                    if (IBeam.HasPerformedAnalysis == true && IBeam.BeamLoadcases.ContainsAnalyzedLoadcase() == true)
                    {
                        Result.Add(IBeam.Name);
                    }
                }

                return Result;
            }
            /// <summary>
            /// Returns the beam objects, not their names. Beams with IsMobile set are left out even
            /// when they have ready loadcases.
            /// </summary>
            public List<BeamAnalysisLibrary.Beam> AnalysisReadyBeams()
            {
                List<BeamAnalysisLibrary.Beam> Result = new List<BeamAnalysisLibrary.Beam>();

                foreach (BeamAnalysisLibrary.Beam IBeam in Beams)
                {
                    if (IBeam.IsMobile == false && IBeam.BeamLoadcases.ContainsReadyLoadcases() == true)
                    {
                        Result.Add(IBeam);
                    }
                }

                return Result;
            }
            /// <summary>
            /// Only states with ChangesMade set are included.
            /// </summary>
            public List<String> PendingEditNames()
            {
                List<string> Result = new List<string>();

                foreach (String Name in ActiveEdits.Keys)
                {
                    if (ActiveEdits[Name].ChangesMade == true)
                    {
                        Result.Add(ActiveEdits[Name].EditBeamName);
                    }
                }

                return Result;
            }
            /// <summary>
            /// The prefix is trimmed before the space and number are added, so " Beam " with 2
            /// gives "Beam 2".
            /// </summary>
            public static String CreateBeamName(String Prefix, int Index)
            {
                return Prefix.Trim() + " " + Index;
            }
            public static BeamAnalysisLibrary.Beam CreateDefaultBeam()
            {
                // The beam gets a random token and is always named with index 1. Uniqueness is
                // left to the caller, for example through CreateNewBeamName.
                BeamAnalysisLibrary.Beam Result = new BeamAnalysisLibrary.Beam(GetToken(Utility.RandomInt(false)),
                                       CreateBeamName(Settings.DefaultBeamNamePrefix, 1),
                                       Settings.DefaultBeamType,
                                       Settings.DefaultNoOfSpans,
                                       Settings.DefaultSpanLength,
                                       ColorNames.Count);

                // The property writes are grouped between BeginUpdate and EndUpdate(false).
                Result.BeginUpdate();

                Result.YoungsModulus = Settings.DefaultYoungsModulus;
                Result.MomentOfInertia = Settings.DefaultMomentOfInertia;
                Result.CrossSectionalArea = Settings.DefaultCrossSectionalArea;
                // The same three material values are set directly and are then also passed to
                // UpdateMaterialProperties.
                Result.UpdateMaterialProperties(Settings.DefaultYoungsModulus, Settings.DefaultMomentOfInertia, Settings.DefaultCrossSectionalArea);

                Result.DeadLoad.AutoUpdate = true;
                Result.DeadLoad.ConcreteUnitWeight = Settings.DefaultUnitWeight;

                Result.LiveLoad.ChangeSelection(Result.LiveLoad.SelectionToIndex(Settings.DefaultLiveLoadSelection), Settings.DefaultLiveLoadValue);

                Result.Breadth = Settings.DefaultBeamBreadth;
                Result.Depth = Settings.DefaultBeamDepth;
                Result.AutoDefineLoadCases = Settings.AutoGenerateLoadcases;
                Result.AnalysisMethod = Settings.DefaultAnalysisMethod;

                Result.EndUpdate(false);

                // Picks three distinct colours that contrast with the background. If the
                // background counts as dark against the 128 threshold, light colours are used;
                // otherwise dark ones.
                Result.BeamLoadcases.RepairAutoLoadcaseColors(GetColorIndicesOfThreeUniqueColors(Utility.ColorEntity.IsDarkColor(Settings.BackgroundColor, 128f) == true ? Utility.ColorEntity.ColorKinds.Light : Utility.ColorEntity.ColorKinds.Dark, 100f));

                return Result;
            }

            /// <summary>
            /// Writes four header keys, then BEAM_1..BEAM_n and EDIT_1..EDIT_m numbered from 1. The
            /// header counts tell a reader how many numbered entries follow.
            /// </summary>
            internal string ToText()
            {
                Dictionary<string, string> Result = new Dictionary<string, string>();
                int Index = 0;


                Result.Add("SavedCurrentBeamIndex", SavedCurrentBeamIndex.ToString());
                Result.Add("Title", Title);
                Result.Add("BeamCount", Beams.Count.ToString());
                Result.Add("EditCount", ActiveEdits.Count.ToString());

                Index = 0;
                foreach (BeamAnalysisLibrary.Beam IBeam in Beams)
                {
                    Index++;
                    Result.Add("BEAM_" + Index, IBeam.ToString());
                }

                Index = 0;
                // Edit states are written in dictionary enumeration order as their own strings;
                // the beam-name keys are not written separately.
                foreach (Database.EditState IState in ActiveEdits.Values)
                {
                    Index++;
                    Result.Add("EDIT_" + Index, IState.ToString());
                }

                // Joined with the same two separators that the settings text uses.
                return Utility.DictionaryToString(Result, "¶", "§");
            }
        }

    }
}
