/*
 * Holds the ordered, 1-based list of loadcases for a beam, tracks which one is active, and answers
 * questions that span all of them. Adding, removing and the Make…Active methods move the active
 * loadcase, and Index values are kept in step with list positions so lookups by Index work. Load
 * queries (sums, counts, max/min loads, smallest span) ask each loadcase's Loading in turn and
 * combine the answers. The Critical… queries use only loadcases that are both UseInAnalysis and
 * analyzed, so results exist only after analysis has run.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using static BeamAnalysisLibrary.Beam;
using static BeamAnalysisLibrary.Beam.Load;

namespace BeamAnalysisLibrary
    {
        public partial class Beam
            {
            public partial class Loadcases : IEnumerable
                {
                /// <summary>
                /// The owning beam; it is passed to every new Loadcase so each loadcase can reach
                /// it.
                /// </summary>
                private Beam _Beam;
                /// <summary>
                /// May be null: it is null before the first Add, after RemoveAll, and when Remove
                /// empties the list.
                /// </summary>
                private Loadcase _ActiveLoadcase;
                /// <summary>
                /// List position p holds the loadcase whose Index is p + 1, which is what the
                /// indexer and Remove(int) depend on.
                /// </summary>
                private List<Loadcase> _Loadcases;
                #region "Procedures"
                public Loadcases(Beam Beam) 
                    {
                    _Beam = Beam;
                    _Loadcases = new List<Loadcase>();
                    }


                /// <summary>
                /// Builds the collection from serialized text instead of starting empty, so the
                /// list and fields are set by FromString.
                /// </summary>
                internal Loadcases(Beam Beam, string DataSource) 
                    {
                    FromString(Beam, DataSource);
                    }

                /// <summary>
                /// Drops the references to the active loadcase, the list and the beam when the
                /// collection is finalized.
                /// </summary>
                ~Loadcases() 
                    {
                    _ActiveLoadcase = null;
                    _Loadcases = null;
                    _Beam = null;
                    }


                #endregion
                #region "Properties"
                public Loadcase ActiveLoadcase 
                    {
                    get
                        {
                        return _ActiveLoadcase;
                        }
                    set
                        {
                        _ActiveLoadcase = value;
                        }
                    }
                /// <summary>
                /// The index is 1-based: this[1] returns the first loadcase, and this[0] or
                /// this[Count + 1] throws from the list indexer.
                /// </summary>
                public Loadcase this[int Index] 
                    {
                    get
                        {
                        return _Loadcases[Index - 1];
                        }
                    }
                public int Count 
                    {
                    get
                        {
                        return _Loadcases.Count;
                        }
                    }
                #endregion
                #region "Procedures"
                /// <summary>
                /// Enumerates the loadcases in list order, which is also ascending Index order;
                /// items come out typed as object, so foreach loops cast them to Loadcase.
                /// </summary>
                public IEnumerator GetEnumerator() 
                    {
                    return _Loadcases.GetEnumerator();
                    }
                #endregion
                #region "Functions"
                public Loadcase Add() 
                    {
                    // The default title is the first free "New Loadcase n", and the new loadcase
                    // is included in analysis.
                    return Add(CreateNewLoadcaseTitle("New Loadcase"), true);
                    }
                public Loadcase Add(string Title, bool UseInAnalysis) 
                    {
                    Loadcase LC = new Loadcase(_Beam);
                    // Set before the list add, so with two existing loadcases the new one gets
                    // Index 3 and sits at position 2, keeping Index equal to position + 1.
                    LC.Index = _Loadcases.Count() + 1;
                    LC.Title = Title;
                    LC.UseInAnalysis = UseInAnalysis;
                    // Every new loadcase starts with colour 0 and solid plot style; callers change
                    // them afterwards.
                    LC.PlotColor = 0;
                    LC.PlotStyle = Loadcase.PlotStyles.Solids;

                    _Loadcases.Add(LC);

                    // First added loadcase will automatically become active.
                    if (_Loadcases.Count() == 1) 
                        {
                        _ActiveLoadcase = LC;
                        }

                    return LC;
                    }

                /// <summary>
                /// Title matching uses FindLoadcaseFromTitle, so only the first loadcase with that
                /// exact title is removed, and an unknown title does nothing.
                /// </summary>
                public void Remove(string Title) 
                    {
                    Loadcase LC = FindLoadcaseFromTitle(Title);
                    if (LC != null) 
                        {
                        Remove(LC.Index);
                        }
                    }

                /// <summary>
                /// Index is 1-based; a value outside 1..Count throws from the list indexer.
                /// </summary>
                public void Remove(int Index) 
                    {
                    if (_ActiveLoadcase != null) 
                        {
                        if (_ActiveLoadcase.Index == Index) 
                            {
                            _ActiveLoadcase = null;
                            }
                        }

                    // Later loadcases shift down one position, so UpdateIndices runs straight
                    // after, before any lookup by Index.
                    _Loadcases.Remove(_Loadcases[Index - 1]);
                    UpdateIndices();

                    // Whenever loadcases remain, the last one in the list becomes active,
                    // whichever was active before; the earlier clearing only lasts when the list
                    // is now empty.
                    if (Count > 0) 
                        {
                        _ActiveLoadcase = _Loadcases[Count - 1];
                        }
                    }


                public void RemoveAll() 
                    {
                    // Removes all loadcases and resets all private declared variables. 
                    // Creating a new Loadcase collection is even better for resetting properties.
                    _ActiveLoadcase = null;
                    _Loadcases.Clear();
                    }


                public void ClearAnalysisData() 
                    {
                    // Removes analysis results from all loadcases within this collection.
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        // Only analysis results are cleared; the loadcases and their loads stay in
                        // place.
                        LC.Analysis.Clear();
                        }
                    }


                public void DeleteSpanLoads(int SpanIndex) 
                    {
                    // Removes loads that are on the specified span.
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        // The span index is passed unchanged to each loadcase, which removes its
                        // own loads on that span.
                        LC.DeleteSpanLoads(SpanIndex);
                        }
                    }



                public string CreateNewLoadcaseTitle(string Prefix = "New Loadcase") 
                    {
                    // Creates a new title for a loadcase with the first number
                    // that is not yet in use.
                    int LCIndex = 0;
                    string NewTitle = "";
                    // Counts up from 1 until a title is free; for example, if "New Loadcase 1" and
                    // "New Loadcase 2" exist, the loop stops at "New Loadcase 3".
                    do 
                        {
                        LCIndex += 1;
                        NewTitle = Prefix + " " + LCIndex;
                        } while (FindLoadcaseFromTitle(NewTitle) != null);

                    return NewTitle;
                    }

                public Loadcase FindLoadcaseFromTitle(string Title) 
                    {
                    // Returns the loadcase with the specified title. If it 
                    // doesn't exist, returns nothing.
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        // The == test on strings is exact and case-sensitive, so "load 1" does not
                        // match "Load 1".
                        if (LC.Title == Title) 
                            {
                            return LC;
                            }
                        }
                    return null;
                    }

                /// <summary>
                /// The titles come back in list order, so entry i belongs to the loadcase with
                /// Index i + 1.
                /// </summary>
                public List<string> GetLoadcaseTitles() 
                    {
                    // Returns a list of the loadcase titles.
                    List<string> TemporaryList = new List<string>();
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        TemporaryList.Add(LC.Title);
                        }
                    return TemporaryList;
                    }

                /// <summary>
                /// Returns colours in list order, one per loadcase, so the result lines up with
                /// GetLoadcaseTitles.
                /// </summary>
                public List<int> GetLoadcaseColors() 
                    {
                    //  Returns a list of the loadcase PlotColor properties.
                    List<int> TemporaryList = new List<int>();
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        TemporaryList.Add(LC.PlotColor);
                        }
                    return TemporaryList;
                    }



                public void RepairAutoLoadcaseColors(List<int> NewColors) 
                    {
                    // Reads a list of integer PlotColor properties to update loadcases.
                    // The list may contain the PlotColor properties to be set of all 
                    // auto-generated loadcases in order from minimum to maximum loadcase.

                    // Example: 
                    // {5, 6, 4}     5 goes to LoadCase1, 6 goes to LoadCase2.

                    int i = -1;
                    foreach (Loadcase item in _Loadcases) 
                        {
                        if (item.IsAutoGenerated) 
                            {
                            i += 1;
                            item.PlotColor = NewColors[i];
                            if (i == 2) 
                                {
                                return;
                                }
                            }
                        }
                    }



                public void MakeNextLoadcaseActive() 
                    {
                    // Iterate the Index property of the active loadcase by 1, so this 
                    // will be the next loadcase, except if there is no active loadcase
                    // or the resulting Index exceeds the number of loadcases.
                    // In that case, the first loadcase will become the active loadcase
                    // when invoking this function.
                    if (_Loadcases.Count == 0) 
                        {
                        return;
                        }

                    // With no active loadcase the start value 0 becomes 1 below, so the first
                    // loadcase is chosen.
                    int NewIndex = 0;
                    if (_ActiveLoadcase != null) 
                        {
                        NewIndex = _ActiveLoadcase.Index;
                        }

                    NewIndex += 1;

                    // Return to first item
                    if (NewIndex > _Loadcases.Count) 
                        {
                        NewIndex = 1;
                        }

                    // Index values match list positions, so Index n is read at position n - 1.
                    _ActiveLoadcase = _Loadcases[NewIndex - 1];
                    }


                // Activate a ready loadcase if it exists.
                public void MakeFirstReadyLoadcaseActive() 
                    {
                    // If no loadcase is ready, the active loadcase stays as it was.
                    Loadcase LoadCase = FirstReadyLoadcase();
                    if (LoadCase != null) 
                        {
                        _ActiveLoadcase = LoadCase;
                        }
                    }


                /// <summary>
                /// No active loadcase counts as not ready rather than raising an error.
                /// </summary>
                public bool IsActiveLoadcaseReady() 
                    {
                    if (_ActiveLoadcase == null) 
                        {
                        return false;
                        }
                    else 
                        {
                        return _ActiveLoadcase.IsReady;
                        }
                    }


                /// <summary>
                /// If no loadcase has been analyzed, the active loadcase is left unchanged.
                /// </summary>
                public void MakeFirstAnalyzedLoadcaseActive() 
                    {
                    Loadcase LC_ = FirstAnalyzedLoadcase();
                    if (LC_ != null) 
                        {
                        _ActiveLoadcase = LC_;
                        }
                    }


                /// <summary>
                /// No active loadcase counts as not analyzed; otherwise the active loadcase's own
                /// analysis flag is returned.
                /// </summary>
                public bool IsActiveLoadcaseAnalyzed() 
                    {
                    if (_ActiveLoadcase == null) 
                        {
                        return false;
                        }
                    else 
                        {
                        return _ActiveLoadcase.Analysis.IsAnalyzed;
                        }
                    }


                /// <summary>
                /// Uses the same test as the Critical… methods, so the titles listed are exactly
                /// the loadcases whose results those methods combine.
                /// </summary>
                public List<string> AnalyzedLoadcaseTitles() 
                    {
                    // Returns a list of AnalyzedLoadcases.
                    System.Collections.Generic.List<string> LoadcaseTitles = new System.Collections.Generic.List<string>();
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        if (LC.UseInAnalysis == true && LC.Analysis.IsAnalyzed == true) 
                            {
                            LoadcaseTitles.Add(LC.Title);
                            }
                        }
                    return LoadcaseTitles;
                    }

                /// <summary>
                /// Each loadcase checks its own loading; this method adds no checks of its own.
                /// </summary>
                public void ValidateLoadcases() 
                    {
                    // Validate attributes, tested in another method,
                    // of all the load collections within this collection.
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        LC.ValidateLoading();
                        }
                    }

                /// <summary>
                /// An empty collection returns false.
                /// </summary>
                public bool ContainsAutoLoadcases() 
                    {
                    // Returns a true if at least one loadcase in the collection is an auto-generated
                    // loadcase.
                    bool found = false;
                    for (int i = 0; i < Count; i++) 
                        {
                        if (_Loadcases[i].IsAutoGenerated) 
                            {
                            found = true;
                            break;
                            }
                        }
                    return found;
                    }

                /// <summary>
                /// A loadcase counts as custom whenever IsAutoGenerated is false; an empty
                /// collection returns false.
                /// </summary>
                public bool ContainsCustomLoadcases() 
                    {
                    // Returns a true if at least one loadcase in the collection is an
                    // user defined custom loadcase.
                    bool found = false;
                    for (int i = 0; i < Count; i++) 
                        {
                        if (_Loadcases[i].IsAutoGenerated == false) 
                            {
                            found = true;
                            break;
                            }
                        }
                    return found;
                    }


                /// <summary>
                /// The answer rests only on ReadyLoadcaseCount being above zero.
                /// </summary>
                public bool ContainsReadyLoadcases() 
                    {
                    // Returns a true if at least one loadcase in the collection is analyzable.
                    if (ReadyLoadcaseCount() <= 0) 
                        {
                        return false;
                        }
                    else 
                        {
                        return true;
                        }
                    }

                /// <summary>
                /// True when AnalyzedLoadcaseCount is above zero; an empty collection returns
                /// false.
                /// </summary>
                public bool ContainsAnalyzedLoadcase() 
                    {
                    // Returns a true if at least one loadcase in the collection
                    // is analyzed.
                    if (AnalyzedLoadcaseCount() <= 0) 
                        {
                        return false;
                        }
                    else 
                        {
                        return true;
                        }
                    }


                /// <summary>
                /// Each loadcase gives its own sum, and the sums are added; with no loadcases the
                /// result is 0.
                /// </summary>
                public decimal SumLoads(Load.Types LoadType) 
                    {
                    // Returns the sum of the magnitudes loads of the specified LoadType in all Loadcases.
                    decimal TempSum = 0;
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        TempSum += LC.Loading.SumLoads(LoadType);
                        }
                    return TempSum;
                    }

                /// <summary>
                /// Adds the per-loadcase counts, so an empty collection gives 0.
                /// </summary>
                public int LoadCount(Load.Types LoadType) 
                    {
                    // Returns the number of loads of the specified type in all loadcases.
                    int TempCount = 0;
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        TempCount += LC.Loading.LoadCount(LoadType);
                        }
                    return TempCount;
                    }

                /// <summary>
                /// A UDL is compared by its value and a UVL by the larger of UVLStartValue and
                /// UVLEndValue, and ties keep the earlier loadcase's load.
                /// </summary>
                public Load MaxDistributedLoad() 
                    {
                    // Returns the udl with the highest UVL value of all loadcases.
                    Load Item = null;
                    // The candidate from each loadcase is that loadcase's own largest distributed
                    // load, so this picks the largest of those candidates.
                    Load TempItem = null;
                    decimal Val = 0;
                    // Found marks the first candidate instead of comparing against the starting
                    // Val of 0, so a collection whose loads are all negative still returns one.
                    bool Found = false;
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        TempItem = LC.Loading.MaxDistributedLoad();

                        if (TempItem != null) 
                            {
                            if (Found == false) 
                                {
                                Item = TempItem;
                                // For example, a UVL going from 2 to 5 scores 5, so it wins over a
                                // UDL of value 4.
                                Val = TempItem.Type == Load.Types.UVL ? Math.Max(TempItem.UVLStartValue, TempItem.UVLEndValue) : TempItem.Value;
                                Found = true;
                                }
                            else if (Found == true && (TempItem.Type == Load.Types.UVL ? Math.Max(TempItem.UVLStartValue, TempItem.UVLEndValue) : TempItem.Value) > Val) 
                                {
                                Item = TempItem;
                                Val = TempItem.Type == Load.Types.UVL ? Math.Max(TempItem.UVLStartValue, TempItem.UVLEndValue) : TempItem.Value;
                                }
                            }
                        }
                    // Null when no loadcase has a distributed load.
                    return Item;
                    }

                /// <summary>
                /// Each candidate is ranked by Value when it is not a UVL, and by its UVL minimum
                /// when it is.
                /// </summary>
                public Load MinDistributedLoad() 
                    {
                    // Returns the udl with the lowest UVL value of all loadcase.
                    Load Item = null;
                    Load TempItem = null;
                    decimal Val = 0;
                    // Found lets the first candidate be taken as it is; starting from Val = 0
                    // alone, a loadcase whose smallest value is positive could never win.
                    bool Found = false;

                    foreach (Loadcase LC in _Loadcases) 
                        {
                        TempItem = LC.Loading.MinDistributedLoad();

                        if (TempItem != null) 
                            {
                            if (Found == false) 
                                {
                                Item = TempItem;
                                // For example, a UVL going from 2 to 5 scores 2, so it beats a UDL
                                // of value 3; a tie keeps the earlier loadcase's load.
                                Val = TempItem.Type == Load.Types.UVL ? Math.Min(TempItem.UVLStartValue, TempItem.UVLEndValue) : TempItem.Value;
                                Found = true;
                                }
                            else if (Found == true && (TempItem.Type == Load.Types.UVL ? Math.Min(TempItem.UVLStartValue, TempItem.UVLEndValue) : TempItem.Value) < Val) 
                                {
                                Item = TempItem;
                                Val = TempItem.Type == Load.Types.UVL ? Math.Min(TempItem.UVLStartValue, TempItem.UVLEndValue) : TempItem.Value;
                                }
                            }
                        }
                    return Item;

                    }

                public Load MaxLoad(Load.Types LoadType) 
                    {
                    // Returns the load of the specified type with the highest value of all loads 
                    // in the loadcases collection.
                    Load Item = null;
                    Load TempItem = null;
                    decimal Val = 0;
                    // Found lets the first candidate through, so negative values can still win
                    // against the starting Val of 0.
                    bool Found = false;

                    foreach (Loadcase LC in _Loadcases) 
                        {
                        TempItem = LC.Loading.MaxLoad(LoadType);

                        if (TempItem != null) 
                            {
                            if (Found == false) 
                                {
                                Item = TempItem;
                                Val = TempItem.Value;
                                Found = true;
                                }
                            else if (Found == true && TempItem.Value > Val) 
                                {
                                Item = TempItem;
                                Val = TempItem.Value;
                                }
                            }
                        }
                    // Null when no loadcase has a load of this type.
                    return Item;
                    }

                public Load MinLoad(Load.Types LoadType) 
                    {
                    // Returns the load of the specified type with the lowest 
                    // value of all loads in the loadcases collection.
                    Load Item = null;
                    Load TempItem = null;
                    decimal Val = 0;
                    bool Found = false;

                    foreach (Loadcase LC in _Loadcases) 
                        {
                        TempItem = LC.Loading.MinLoad(LoadType);

                        if (TempItem != null) 
                            {
                            if (Found == false) 
                                {
                                Item = TempItem;
                                Val = TempItem.Value;
                                Found = true;
                                }
                            else if (Found == true && TempItem.Value < Val) 
                                {
                                Item = TempItem;
                                Val = TempItem.Value;
                                }
                            }
                        }
                    return Item;
                    }

                public decimal SmallestDistributedLoadSpan() 
                    {
                    // Returns the smallest distributed load span of all loadcases.
                    decimal Span = 0;

                    foreach (Loadcase LC in _Loadcases) 
                        {
                        // Goes through every load of every loadcase, not only those used in
                        // analysis.
                        foreach (Load Load in LC.Loading) 
                            {
                            // The first distributed load seen sets Span; after that only smaller
                            // spans replace it, so spans 3 then 1.5 give 1.5.
                            if (Load.IsDistributedLoad && Span == 0) 
                                {
                                Span = Load.Orientation.Span;
                                }
                            else if (Load.IsDistributedLoad && Load.Orientation.Span < Span) 
                                {
                                Span = Load.Orientation.Span;
                                }
                            }

                        }

                    return Span;
                    }

                public decimal CriticalMomentAt(decimal Distance) 
                    {
                    // Returns the highest moment at some point.
                    bool _ABS = true;
                    decimal Mos = 0;
                    decimal MaxMom = 0;
                    bool GotValue = false;
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        // Loadcases left out of analysis or not yet analyzed are skipped, and if
                        // every one is skipped the result is 0.
                        if (LC.UseInAnalysis == true && LC.Analysis.IsAnalyzed == true) 
                            {
                            // Validation is within the Analysis.MomentAt procedure.
                            Mos = LC.Analysis.MomentAt(Distance).Value;
                            if (GotValue == false) 
                                {
                                MaxMom = Mos;
                                GotValue = true;
                                }
                            else if (_ABS == true) 
                                {
                                // Magnitudes are compared but the signed value is kept: moments of
                                // 8 and -12 give -12. A tie keeps the earlier loadcase's value.
                                if (Math.Abs(Mos) > Math.Abs(MaxMom)) 
                                    {
                                    MaxMom = Mos;
                                    }
                                }
                            }
                        }
                    return MaxMom;
                    }

                /// <summary>
                /// Works like CriticalMomentAt with shear: only loadcases used and analyzed count,
                /// the largest magnitude wins with its sign kept, and the result is 0 when none
                /// qualify.
                /// </summary>
                public decimal CriticalShearAt(decimal Distance) 
                    {
                    bool _ABS = true;
                    decimal Fos = 0;
                    decimal MaxFos = 0;
                    bool GotValue = false;
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        if (LC.UseInAnalysis == true && LC.Analysis.IsAnalyzed == true) 
                            {
                            // Test done in Analysis.ShearAt
                            Fos = LC.Analysis.ShearAt(Distance).Value;
                            if (GotValue == false) 
                                {
                                MaxFos = Fos;
                                GotValue = true;
                                }
                            else if (_ABS == true) 
                                {
                                // For example, shears of 5 and -7 return -7; an equal magnitude
                                // later does not replace the earlier value.
                                if (Math.Abs(Fos) > Math.Abs(MaxFos)) 
                                    {
                                    MaxFos = Fos;
                                    }
                                }
                            }
                        }
                    return MaxFos;
                    }

                /// <summary>
                /// Index is the segment index and is passed straight to SegmentMomentAt together
                /// with Distance.
                /// </summary>
                public decimal CriticalSegmentMomentAt(int Index, decimal Distance) 
                    {
                    // Returns the highest moment of the selected segment
                    // at some point.
                    bool _ABS = true;
                    decimal Mos = 0;
                    decimal MaxMom = 0;
                    bool GotValue = false;
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        if (LC.UseInAnalysis == true && LC.Analysis.IsAnalyzed == true) 
                            {
                            Mos = LC.Analysis.SegmentMomentAt(Index, Distance);
                            if (GotValue == false) 
                                {
                                MaxMom = Mos;
                                GotValue = true;
                                }
                            else if (_ABS == true) 
                                {
                                // As in CriticalMomentAt, the sign of the largest-magnitude moment
                                // is kept and ties go to the earlier loadcase.
                                if (Math.Abs(Mos) > Math.Abs(MaxMom)) 
                                    {
                                    MaxMom = Mos;
                                    }
                                }
                            }
                        }
                    return MaxMom;
                    }

                /// <summary>
                /// Same pattern for segment shear: the signed value with the largest magnitude over
                /// used, analyzed loadcases, or 0 when none qualify.
                /// </summary>
                public decimal CriticalSegmentShearAt(int Index, decimal Distance) 
                    {
                    bool _ABS = true;
                    decimal Fos = 0;
                    decimal MaxFos = 0;
                    bool GotValue = false;
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        if (LC.UseInAnalysis == true && LC.Analysis.IsAnalyzed == true) 
                            {
                            Fos = LC.Analysis.SegmentShearAt(Index, Distance);
                            if (GotValue == false) 
                                {
                                MaxFos = Fos;
                                GotValue = true;
                                }
                            else if (_ABS == true) 
                                {
                                if (Math.Abs(Fos) > Math.Abs(MaxFos)) 
                                    {
                                    MaxFos = Fos;
                                    }
                                }
                            }
                        }
                    return MaxFos;
                    }



                /// <summary>
                /// Unlike the moment and shear methods, only the magnitude is returned, so
                /// deflections of -0.8 and 0.5 give 0.8; with no analyzed loadcases it returns 0.
                /// </summary>
                public decimal CriticalDeflectionValue() 
                    {
                    bool Found = false;
                    decimal Val = 0;
                    foreach (Loadcase LC in _Loadcases) 
                        {
                        if (LC.UseInAnalysis == true && LC.Analysis.IsAnalyzed == true) 
                            {
                            if (Found == false) 
                                {
                                Val = Math.Abs(LC.Analysis.CriticalValues.MaxDeflection);
                                Found = true;
                                }
                            else if (Math.Abs(LC.Analysis.CriticalValues.MaxDeflection) > Val) 
                                {
                                Val = Math.Abs(LC.Analysis.CriticalValues.MaxDeflection);
                                }
                            }
                        }
                    return Val;
                    }
                #endregion
                }

            }
}
