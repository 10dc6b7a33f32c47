using System;
using System.Collections.Generic;

namespace BeamAnalysisLibrary
{
    public partial class Beam
    {
        /// <summary>
        /// A list of design loadcases considered for a given beam/flexural member
        /// </summary>
        public partial class Loadcases : System.Collections.IEnumerable
        {
            // DEFINITIONS

            /// <summary>
            /// A compilation of the critical analysis values across all analyzed loadcases
            /// </summary>
            /// <returns>a KeyAnalysisValues object as a list of governing values filtered from each designated/analyzed loadcase.</returns>
            public Analysis.KeyAnalysisValues CriticalAnalysisValues()
            {
                // Seeds each governing value from the first designated, analysed case. Later cases
                // replace a value only when its magnitude is strictly larger, so on a tie the
                // earlier case is kept and the sign of the stored value is preserved. If no case
                // qualifies, an unset KeyAnalysisValues is returned.
                bool test = true;
                Analysis.KeyAnalysisValues tmp = new Analysis.KeyAnalysisValues();
                bool Started = false;
                // Get the list of designated loadcases
                foreach (Loadcase loadCase in _Loadcases)
                {
                    // If the loadcase is desginated...
                    if (loadCase.UseInAnalysis && loadCase.Analysis.IsAnalyzed)
                    {
                        // If this is the first analyzed loadcase, assign values directly, else compare absolutes to select criticals 
                        // and assign them
                        if (Started == false)
                        {
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxHoggingMoment, loadCase.Analysis.CriticalValues.MaxHoggingMoment); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxSaggingMoment, loadCase.Analysis.CriticalValues.MaxSaggingMoment); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxMoment, loadCase.Analysis.CriticalValues.MaxMoment); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MinMoment, loadCase.Analysis.CriticalValues.MinMoment); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxShear, loadCase.Analysis.CriticalValues.MaxShear); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MinShear, loadCase.Analysis.CriticalValues.MinShear); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MomentAtLeft, loadCase.Analysis.CriticalValues.MomentAtLeft);
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MomentAtRight, loadCase.Analysis.CriticalValues.MomentAtRight);
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.ShearAtLeft, loadCase.Analysis.CriticalValues.ShearAtLeft);
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.ShearAtRight, loadCase.Analysis.CriticalValues.ShearAtRight);
                            Started = true;
                        }
                        else if (Started == test)
                        {
                            // Each quantity is compared on its own, so the results can come from
                            // different loadcases.
                            if (System.Math.Abs(loadCase.Analysis.CriticalValues.MaxHoggingMoment.Value) > System.Math.Abs(tmp.MaxHoggingMoment.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxHoggingMoment, loadCase.Analysis.CriticalValues.MaxHoggingMoment); } // Global critical value
                            if (System.Math.Abs(loadCase.Analysis.CriticalValues.MaxSaggingMoment.Value) > System.Math.Abs(tmp.MaxSaggingMoment.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxSaggingMoment, loadCase.Analysis.CriticalValues.MaxSaggingMoment); } // Global critical value
                            if (System.Math.Abs(loadCase.Analysis.CriticalValues.MaxMoment.Value) > System.Math.Abs(tmp.MaxMoment.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxMoment, loadCase.Analysis.CriticalValues.MaxMoment); } // Global critical value
                            if (System.Math.Abs(loadCase.Analysis.CriticalValues.MinMoment.Value) > System.Math.Abs(tmp.MinMoment.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MinMoment, loadCase.Analysis.CriticalValues.MinMoment); } // Global critical value
                            if (System.Math.Abs(loadCase.Analysis.CriticalValues.MaxShear.Value) > System.Math.Abs(tmp.MaxShear.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxShear, loadCase.Analysis.CriticalValues.MaxShear); } // Global critical value
                            if (System.Math.Abs(loadCase.Analysis.CriticalValues.MinShear.Value) > System.Math.Abs(tmp.MinShear.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MinShear, loadCase.Analysis.CriticalValues.MinShear); } // Global critical value
                            if (System.Math.Abs(loadCase.Analysis.CriticalValues.MomentAtLeft.Value) > System.Math.Abs(tmp.MomentAtLeft.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MomentAtLeft, loadCase.Analysis.CriticalValues.MomentAtLeft); }
                            if (System.Math.Abs(loadCase.Analysis.CriticalValues.MomentAtRight.Value) > System.Math.Abs(tmp.MomentAtRight.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MomentAtRight, loadCase.Analysis.CriticalValues.MomentAtRight); }
                            if (System.Math.Abs(loadCase.Analysis.CriticalValues.ShearAtLeft.Value) > System.Math.Abs(tmp.ShearAtLeft.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.ShearAtLeft, loadCase.Analysis.CriticalValues.ShearAtLeft); }
                            if (System.Math.Abs(loadCase.Analysis.CriticalValues.ShearAtRight.Value) > System.Math.Abs(tmp.ShearAtRight.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.ShearAtRight, loadCase.Analysis.CriticalValues.ShearAtRight); }
                        }
                    }
                }
                return tmp;
            }

            /// <summary>
            /// A compilation of the critical analysis values in a segment across all analyzed loadcases
            /// </summary>
            /// <param name="Index">The index of the selected segment.</param>
            /// <returns>a KeyAnalysisValues object as a list of governing values in the selected segment filtered from each designated/analyzed loadcase.</returns>
            public Analysis.KeyAnalysisValues CriticalSegmentValues(int Index)
            {
                // Works the same way as CriticalAnalysisValues, but uses each case's values for
                // the segment at Index. Index is passed straight to CriticalSpanValues.
                bool test = true;
                Analysis.KeyAnalysisValues tmp = new Analysis.KeyAnalysisValues();
                bool Started = false;
                Analysis.KeyAnalysisValues segVals;
                // Get the list of designated loadcases
                foreach (Loadcase loadCase in _Loadcases)
                {
                    // If the loadcase is desginated...
                    if (loadCase.UseInAnalysis && loadCase.Analysis.IsAnalyzed)
                    {
                        segVals = loadCase.Analysis.CriticalSpanValues(Index);
                        // If this is the first analyzed loadcase, assign values directly, else compare absolutes to select criticals 
                        // and assign them
                        if (Started == false)
                        {
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxHoggingMoment, segVals.MaxHoggingMoment); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxSaggingMoment, segVals.MaxSaggingMoment); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxMoment, segVals.MaxMoment); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MinMoment, segVals.MinMoment); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxShear, segVals.MaxShear); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MinShear, segVals.MinShear); // Global critical value
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MomentAtLeft, segVals.MomentAtLeft);
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.MomentAtRight, segVals.MomentAtRight);
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.ShearAtLeft, segVals.ShearAtLeft);
                            tmp.SetValue(Analysis.KeyAnalysisValueTypes.ShearAtRight, segVals.ShearAtRight);
                            Started = true;
                        }
                        else if (Started == test)
                        {
                            if (System.Math.Abs(segVals.MaxHoggingMoment.Value) > System.Math.Abs(tmp.MaxHoggingMoment.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxHoggingMoment, segVals.MaxHoggingMoment); } // Global critical value
                            if (System.Math.Abs(segVals.MaxSaggingMoment.Value) > System.Math.Abs(tmp.MaxSaggingMoment.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxSaggingMoment, segVals.MaxSaggingMoment); } // Global critical value
                            if (System.Math.Abs(segVals.MaxMoment.Value) > System.Math.Abs(tmp.MaxMoment.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxMoment, segVals.MaxMoment); } // Global critical value
                            if (System.Math.Abs(segVals.MinMoment.Value) > System.Math.Abs(tmp.MinMoment.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MinMoment, segVals.MinMoment); } // Global critical value
                            if (System.Math.Abs(segVals.MaxShear.Value) > System.Math.Abs(tmp.MaxShear.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MaxShear, segVals.MaxShear); } // Global critical value
                            if (System.Math.Abs(segVals.MinShear.Value) > System.Math.Abs(tmp.MinShear.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MinShear, segVals.MinShear); } // Global critical value
                            if (System.Math.Abs(segVals.MomentAtLeft.Value) > System.Math.Abs(tmp.MomentAtLeft.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MomentAtLeft, segVals.MomentAtLeft); }
                            if (System.Math.Abs(segVals.MomentAtRight.Value) > System.Math.Abs(tmp.MomentAtRight.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.MomentAtRight, segVals.MomentAtRight); }
                            if (System.Math.Abs(segVals.ShearAtLeft.Value) > System.Math.Abs(tmp.ShearAtLeft.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.ShearAtLeft, segVals.ShearAtLeft); }
                            if (System.Math.Abs(segVals.ShearAtRight.Value) > System.Math.Abs(tmp.ShearAtRight.Value))
                            { tmp.SetValue(Analysis.KeyAnalysisValueTypes.ShearAtRight, segVals.ShearAtRight); }
                        }
                    }
                }
                return tmp;
            }

            /// <summary>
            /// String representation of the Beam.Loadcases object.
            /// </summary>
            /// <returns>a formatted string representation of the Beam.Loadcases object.</returns>
            public string ToString()
            {
                List<string> Data = new List<string>();
                // -1 is written when no loadcase is active, and FromString reads any value below 1
                // as "none".
                int Index = -1;
                if (_ActiveLoadcase != null)
                {
                    Index = _ActiveLoadcase.Index;
                }
                Data.Add(Index.ToString());
                foreach (Loadcase Loadcase in _Loadcases)
                {
                    Data.Add(Loadcase.ToString());
                }
                // The first entry is the active index and the rest are loadcases, in collection
                // order. FromString depends on this order and on the same separator.
                return Utility.ListToString(Data, "ø");
            }

            /// <summary>
            /// Initialize the beam class object from a string value
            /// </summary>
            /// <param name="Beam">Beam the Loadcases belong to.</param>
            /// <param name="DataSource">the string source to create the object from.</param>
            public void FromString(Beam Beam, string DataSource)
            {
                this._Beam = Beam;
                this._Loadcases = new List<Loadcase>();
                List<string> strings = Utility.ListFromString(DataSource, "ø");
                // The first token holds the 1-based index of the active loadcase. -2 marks that it
                // has not been read yet, so every later token is parsed as a loadcase.
                int ActiveLoadcase = -2; // 1-based indexing in saved object
                foreach (string value in strings)
                {
                    if (ActiveLoadcase == -2)
                    { ActiveLoadcase = int.Parse(value); }
                    else
                    { this._Loadcases.Add(new Loadcase(Beam, value)); }
                }
                // A stored index of 0 or -1 (written by ToString when nothing is active) leaves
                // _ActiveLoadcase unset. Any positive index must be within the loadcases that were
                // read.
                if (ActiveLoadcase > 0)
                { this._ActiveLoadcase = this._Loadcases[ActiveLoadcase - 1]; }
            }

            /// <summary>
            /// This method selects the first "ready" loadcase from the collection.
            /// A loadcase is ready if it has been designated and has no invalid loads.
            /// </summary>
            /// <returns>the first ready loadcase or null if none exist.</returns>
            internal Loadcase FirstReadyLoadcase()
            {
                Loadcase tmp = null;
                tmp = null;
                // Get the list of designated loadcases
                foreach (Loadcase loadCase in _Loadcases)
                {
                    // If the loadcase is desginated...
                    if (loadCase.UseInAnalysis && loadCase.Loading.Count > 0)
                    {
                        return loadCase;
                    }
                }
                return tmp;
            }
            internal int ReadyLoadcaseCount()
            {
                int count = 0;
                foreach (Loadcase loadCase in _Loadcases)
                {
                    if (loadCase.IsReady)
                    {
                        count += 1;
                    }
                }
                return count;
            }

            /// <summary>
            /// This method selects the first "analyzed" loadcase from the collection.
            /// A loadcase is analyzed if it has been designated and has undergone successful analysis.
            /// </summary>
            /// <returns>the first analyzed loadcase or null if none exist.</returns>
            internal Loadcase FirstAnalyzedLoadcase()
            {
                Loadcase tmp = null;
                // Get the list of designated loadcases
                foreach (Loadcase loadCase in _Loadcases)
                {
                    // If the loadcase is desginated...
                    if (loadCase.UseInAnalysis && loadCase.Loading.Count > 0 && loadCase.Analysis.IsAnalyzed)
                    {
                        return loadCase;
                    }
                }
                return tmp;
            }
            internal int AnalyzedLoadcaseCount()
            {
                int count = 0;
                foreach (Loadcase loadCase in _Loadcases)
                {
                    // This count does not require loads to be present, unlike
                    // FirstAnalyzedLoadcase.
                    if (loadCase.UseInAnalysis && loadCase.Analysis.IsAnalyzed)
                    {
                        count += 1;
                    }
                }
                return count;
            }

            /// <summary>
            /// This method retrieves a loadcase object from the collection based on its title.
            /// </summary>
            /// <param name="Title">Title of the Loadcase to be retrieved.</param>
            /// <returns>a loadcase object from the collection or null if title has no match.</returns>
            internal Loadcase LoadcaseFromTitle(string Title)
            {
                for (int i = 0; i < Count; i++)
                {
                    // Titles are matched without regard to case or surrounding spaces, the same
                    // rule the uniqueness checks use.
                    if (_Loadcases[i].Title.Trim().ToUpper() == Title.Trim().ToUpper())
                    { return _Loadcases[i]; }
                }
                return null;
            }

            /// <summary>
            /// This method checks to see if a title string is restricted from use as a loadcase title.
            /// </summary>
            /// <returns>true if restricted, false otherwise.</returns>
            internal bool IsTitleRestricted(string Title)
            {
                // These four calls produce every title that CreateAutoLoadCases can give an
                // auto-case, for both single-span and multi-span beams. The comparison ignores
                // case and surrounding spaces.
                if(Title.Trim().ToUpper() == AutoLoadcaseTitle(0,1).Trim().ToUpper() || 
                    Title.Trim().ToUpper() == AutoLoadcaseTitle(1, 2).Trim().ToUpper() || 
                        Title.Trim().ToUpper() == AutoLoadcaseTitle(2, 2).Trim().ToUpper() ||
                            Title.Trim().ToUpper() == AutoLoadcaseTitle(3, 2).Trim().ToUpper())
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// This method checks to see if a title string is already a loadcase and returns
            /// the appropriate index or sends back the right loadcase.
            /// </summary>
            /// <returns>true if unique exception ignored, false otherwise.</returns>
            internal bool IsTitleUnique(string Title, int ExceptionIndex, ref int MatchingIndex)
            {
                foreach (Loadcase Loadcase in _Loadcases)
                {
                    // The case at ExceptionIndex is skipped, so a loadcase being renamed does not
                    // clash with its own title.
                    if(Loadcase.Index != ExceptionIndex)
                    {
                        if (Loadcase.Title.Trim().ToUpper() == Title.Trim().ToUpper())
                        { 
                            // MatchingIndex is written only when a clash is found. On a true
                            // result it keeps the caller's value.
                            MatchingIndex = Loadcase.Index;
                            return false;
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// This method checks to see if a title string is already a loadcase and returns
            /// the appropriate match.
            /// </summary>
            /// <returns>true if match found, false otherwise.</returns>
            private bool ContainsTitle(string CheckTitle, ref Loadcase Match)
            {
                Match = null;
                foreach (Loadcase Loadcase in _Loadcases)
                {
                    if (Loadcase.Title.Trim().ToUpper() == CheckTitle.Trim().ToUpper())
                    {
                        Match = Loadcase;
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// This method adds the automatically generated loadcases into the loadcase collection of a given beam.
            /// </summary>
            /// <returns>void.</returns>
            internal void CreateAutoLoadCases()
            {
                if(_Beam.BeamSegments.Count == 0)
                { return; }
                Dictionary<string, string> autoCaseProperties = new Dictionary<string, string>(); // dictionary of style props for auto-cases
                Loadcase DesignCase = null;
                // Plot styles and colours of the existing auto-cases are saved by title before
                // they are removed. A regenerated case with the same title then keeps its look
                // instead of getting a new random colour.
                foreach(Loadcase oldLoadcase in _Loadcases)
                {
                    if(oldLoadcase.IsAutoGenerated)
                    {
                        autoCaseProperties.Add(oldLoadcase.Title, ((int)oldLoadcase.PlotStyle).ToString() + "|" + oldLoadcase.PlotColor.ToString());
                    }
                }
                RemoveAutoLoadcases();

                Loadcase.PlotStyles pStyle = Loadcase.PlotStyles.Solids;
                bool flag = false;
                int color = 0;
                string title = "";
                // A single span needs only the full-load case and one service case. Two or more
                // spans add a second service case, so the two patterns can alternate loading span
                // by span.
                int iterations = (_Beam.BeamSegments.Count == 1) ? 2 : 3;
                string activeCaseTitle = "";
                if(_ActiveLoadcase != null)
                {
                    // Only a user-defined active case is remembered by title, because auto-cases
                    // are recreated as new objects and cannot be matched afterwards.
                    activeCaseTitle = (_ActiveLoadcase.IsAutoGenerated == false) ? _ActiveLoadcase.Title : "";
                }
                for(int i = 1; i <= iterations; i ++)
                {
                    // Titles are taken from the highest index down and each case is inserted at
                    // position 0, so the final order is reversed. With several spans it is
                    // [Ultimate, Service A, Service B]; with one span it is [Ultimate, Service].
                    // The code below addresses the cases by these positions.
                    title = AutoLoadcaseTitle((iterations + 1 - i), _Beam.BeamSegments.Count);
                    flag = !flag;
                    if (autoCaseProperties.ContainsKey(title))
                    {
                        string[] tmp = autoCaseProperties[title].Split(char.Parse("|"));

                        pStyle = (Loadcase.PlotStyles)int.Parse(tmp[0]);
                        color = int.Parse(tmp[1]);
                    }
                    else
                    {
                        // New auto-cases alternate between style values 1 and 2 in generation
                        // order.
                        pStyle = (Loadcase.PlotStyles)(flag ? 1 : 2);
                        color = GetUniqueColor();
                    }
                    DesignCase = new Loadcase(_Beam, title, _Beam.AutoDefineLoadCases, null, pStyle, color);
                    DesignCase.Loading = new Loads(DesignCase);
                    DesignCase.IsAutoGenerated = true;
                    _Loadcases.Insert(0, DesignCase);
                    // Indices are renumbered after each insert, so every case's Index stays
                    // 1-based and matches its current position.
                    UpdateIndices();
                }
                UpdateIndices();

                // Update the auto-gen cases loading.
                
                decimal udlServ = (decimal)1.4 * _Beam.Gk + (decimal)1.6 * _Beam.Qk;
                // Reduced load of 1.0*Gk, used on the spans that are not fully loaded in the
                // alternating patterns.
                decimal udlCombo = new decimal(1) * _Beam.Gk;
                bool flag2 = false;
                // BeamSegments is indexed from 1 to Count here.
                for(int i = 1; i <= _Beam.BeamSegments.Count; i ++)
                {
                    // Case 0 carries the full load on every span.
                    _Loadcases[0].Loading.Add(Beam.Load.Types.UDL, udlServ, new Load.LoadOrientation(_Beam.BeamSegments[i], 0, _Beam.BeamSegments[i].Length, 0, Load.Directions.Down), _Beam.BeamSegments[i]);
                    // Case 1 starts with the reduced load on the first span and alternates. Case 2
                    // is the opposite pattern, so between them each span is fully loaded while its
                    // neighbours carry the reduced load. Example for 3 spans: case 1 = combo,
                    // serv, combo; case 2 = serv, combo, serv.
                    _Loadcases[1].Loading.Add(Beam.Load.Types.UDL, (flag2 ? udlServ : udlCombo), new Load.LoadOrientation(_Beam.BeamSegments[i], 0, _Beam.BeamSegments[i].Length, 0, Load.Directions.Down), _Beam.BeamSegments[i]);
                    if(_Beam.BeamSegments.Count > 1)
                    { _Loadcases[2].Loading.Add(Beam.Load.Types.UDL, (flag2 ? udlCombo : udlServ), new Load.LoadOrientation(_Beam.BeamSegments[i], 0, _Beam.BeamSegments[i].Length, 0, Load.Directions.Down), _Beam.BeamSegments[i]); }
                    flag2 = !flag2;
                }
                // The new cases are analysed only if the beam has already been analysed, so their
                // results stay in step with the other cases.
                if(_Beam.HasPerformedAnalysis)
                {
                    _Loadcases[0].Analyze();
                    _Loadcases[1].Analyze();
                    if(_Beam.BeamSegments.Count > 1)
                    { _Loadcases[2].Analyze(); }
                }

                // If the remembered user case no longer exists, or no user case was active, the
                // first auto-case becomes active.
                if(activeCaseTitle != "")
                {
                    Loadcase ActCase = LoadcaseFromTitle(activeCaseTitle);
                    if (ActCase != null)
                    {
                        _ActiveLoadcase = ActCase;
                    }
                    else
                    { _ActiveLoadcase = _Loadcases[0]; }
                }
                else
                { _ActiveLoadcase = _Loadcases[0]; }
            }

            internal void RemoveAutoLoadcases()
            {
                int i = -1;
                bool Done = false;
                do
                {
                    i += 1;
                    if (i < Count)
                    {
                        if (_Loadcases[i].IsAutoGenerated)
                        {
                            // remove the item; if it is the active loadcase, clear the active loadcase.
                            if(_ActiveLoadcase != null && _ActiveLoadcase.Title == _Loadcases[i].Title)
                            { _ActiveLoadcase = null; }
                            // Remove takes a 1-based position, hence i + 1. Stepping i back one
                            // keeps the item that shifted into slot i from being skipped.
                            Remove(i + 1);
                            i -= 1;
                        }
                    }
                    else
                    { Done = true; }
                } while(Done != true);
                // If the active case was removed, the last remaining case becomes active.
                // CreateAutoLoadCases may then replace this choice.
                if (Count > 0 && _ActiveLoadcase == null)
                {
                    _ActiveLoadcase = _Loadcases[Count - 1];
                }
            }

            private void UpdateIndices()
            {
                int count = 0;
                foreach(Loadcase loadcase in _Loadcases)
                {
                    count += 1;
                    loadcase.Index = count;
                }
            }

            private int GetUniqueColor()
            {
                // The generator is seeded from the current millisecond, so colours vary between
                // runs and are not reproducible.
                System.Random rand = new System.Random(System.DateTime.Now.Millisecond);
                bool test = false;
                int newColor = 0;
                // This loop repeats until it draws a colour that no loadcase uses. At least one
                // value below MAX_COLOR_COUNT must therefore still be free, or the loop does not
                // end.
                do
                {
                    newColor = rand.Next(0, _Beam.MAX_COLOR_COUNT); //max colors
                    if (IsColorUnique(newColor))
                    { test = true; }
                } while (test != true);
                return newColor;
            }

            private bool IsColorUnique(int CheckColor)
            {
                foreach(Loadcase Loadcase in _Loadcases)
                {
                    if(Loadcase.PlotColor == CheckColor)
                    { return false; }
                }
                return true;
            }

            private string AutoLoadcaseTitle(int Index, int BeamSpanCount)
            {
                string title = "";
                switch (Index)
                {
                    case 0:
                        title = "Auto-Loadcase (Service)";
                        break;
                    case 1:
                        title = "Auto-Loadcase (Ultimate)";
                        break;
                    case 2:
                        title = (BeamSpanCount == 1) ? "Auto-Loadcase (Service)" : "Auto-Loadcase (Service, A)";
                        break;
                    case 3:
                        title = (BeamSpanCount == 1) ? "" : "Auto-Loadcase (Service, B)";
                        break;
                }
                return title;
            }
        }

        /// <summary>
        /// This struct holds important information about the dead loading on a given beam member.
        /// </summary>
        public partial struct DeadLoading
        {
            public Beam Beam;
            public decimal Gk;
            public bool AutoUpdate;
            public decimal ConcreteUnitWeight;
            public bool UseWallWeight;
            public string WallWeightDescription;
            public decimal WallUnitWeight;
            public decimal WallFinishesUnitWeight;
            public decimal WallHeight;
            public bool UseSlabWeight;
            public string SlabWeightDescription;
            public decimal SlabLength;
            public decimal SlabBreadth;
            public decimal SlabDepth;
            public bool BeamOnShorterSide;
            public decimal SlabFinishesUnitWeight;
            public SlabLoadDistributions SlabLoadDistribution;
            public bool SlabOnBothSides;
            public bool UseOtherWeight;
            public decimal OtherLoad;
            public string OtherLoadDescription;

            public DeadLoading(Beam Beam, decimal Gk)
            {
                this.Beam = Beam;
                this.Gk = Gk;
                AutoUpdate = true;
                // Beam breadth, depth, wall height and slab sizes are in millimetres and are
                // divided by 1000 below. Beam.Length is in metres, which is why the slab length
                // starts at Beam.Length * 1000.
                ConcreteUnitWeight = 24;
                UseWallWeight = true;
                UseSlabWeight = true;
                UseOtherWeight = true;
                WallUnitWeight = (decimal)2.87;
                WallFinishesUnitWeight = (decimal)0.6;
                WallHeight = 0;
                WallWeightDescription = "";
                SlabLoadDistribution = SlabLoadDistributions.HalfWeight;
                BeamOnShorterSide = false;
                SlabLength = Beam.Length * 1000;
                SlabBreadth = 0;
                SlabDepth = 0;
                SlabFinishesUnitWeight = 1;
                SlabOnBothSides = true;
                SlabWeightDescription = "";
                OtherLoad = 0;
                OtherLoadDescription = "";
                // With AutoUpdate set, Gk starts as the computed total rather than the value
                // passed in.
                Update();
            }

            // METHODS

            /// <summary>
            /// This method updates the gk value if the autoUpdate flag is true.
            /// Setting the autoUpdate flag to false, will prevent further updates of the gk value.
            /// </summary>
            /// <returns>void.</returns>
            public void Update()
            {
                if (AutoUpdate)
                {
                    Gk = TotalLoad();
                }
            }

            /// <summary>
            /// This method updates the gk value ahead of any incidental changes.
            /// </summary>
            /// <returns>the updated gk value.</returns>
            public decimal Evaluate()
            {
                // A non-zero OtherLoad switches the other-load flag back on before the total is
                // taken. Unlike Update, this ignores AutoUpdate and also writes the result to the
                // beam's Gk.
                if (OtherLoad != (decimal)0)
                { UseOtherWeight = true; }
                Gk = TotalLoad();
                Beam.Gk = Gk;
                return Gk;
            }

            /// <summary>
            /// This method determines if any additional loading beyond self load is present.
            /// </summary>
            /// <returns>true if there is no other load.</returns>
            public bool IsSelfLoadOnly()
            {
                if ((IsWallLoadValid() | IsSlabLoadValid() | IsOtherLoadValid()) == true)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// This method determines if there is wall loading.
            /// </summary>
            /// <returns>true if there is wall load.</returns>
            public bool IsWallLoadValid()
            {
                // Returns false only when the wall load is enabled and comes out as zero. A
                // disabled wall load counts as valid.
                if (UseWallWeight == true && WallLoad() == 0)
                { return false; }
                return true;
            }

            /// <summary>
            /// This method determines if there is slab loading.
            /// </summary>
            /// <returns>true if there is slab load.</returns>
            public bool IsSlabLoadValid()
            {
                if (UseSlabWeight == true && SlabLoad() == 0)
                { return false; }
                return true;
            }

            /// <summary>
            /// This method determines if there is secondary loading.
            /// </summary>
            /// <returns>true if there is secondary load.</returns>
            public bool IsOtherLoadValid()
            {
                if (UseOtherWeight == true && OtherLoad == 0)
                { return false; }
                return true;
            }

            /// <summary>
            /// This method determines the total dead load of the system.
            /// </summary>
            /// <returns>a decimal representing the total dead load due to beam weight, wall weight, slab weight and additional weight (finishes).</returns>
            public decimal TotalLoad()
            {
                return (SelfLoad() + (UseSlabWeight ? SlabLoad() : (decimal)0) + (UseWallWeight ? WallLoad() : 0) + (UseOtherWeight ? OtherLoad : 0));
            }

            /// <summary>
            /// This method determines the self load of the beam.
            /// </summary>
            /// <returns>a decimal representing the load due to selfweight of the beam.</returns>
            public decimal SelfLoad()
            {
                // For a 300 x 600 beam: 24 * 0.3 * 0.6 = 4.32 kN/m.
                return (ConcreteUnitWeight * (Beam.Breadth / 1000) * (Beam.Depth / 1000));
            }

            /// <summary>
            /// This method determines the wall load of the beam.
            /// </summary>
            /// <returns>a decimal representing the load due to wall weight and other wall finishes.</returns>
            public decimal WallLoad()
            {
                // For a 3000 mm wall: (2.87 + 0.6) * 3.0 = 10.41 kN/m.
                return ((WallUnitWeight + WallFinishesUnitWeight) * (WallHeight / 1000));
            }

            /// <summary>
            /// This method determines a string representation of the calculated slab load.
            /// </summary>
            /// <returns>a formatted string.</returns>
            public string SlabLoadDescription()
            {
                string tmp = "";
                decimal value = SlabLoad();
                // The branches follow the same order as SlabLoad, so the printed workings match
                // the value that was computed.
                if (SlabLoadDistribution == SlabLoadDistributions.HalfWeight)
                {
                    // 1-way slab
                    tmp = "\t\t   [NB: Beam lies along " + ((BeamOnShorterSide) ? "shorter" : "longer") + " side of one-way slab.]" + Environment.NewLine +
                    "\t\t   [Beam therefore supports half weight of one-way slab.]" + Environment.NewLine +
                    "\t\t   = [((Weight of Concrete x Slab Depth) + Weight of Slab Finishes) x Area of Slab Supported by Beam]/Length of Beam" + Environment.NewLine +
                    "\t\t   = [((" + string.Format("{0:N2}", ConcreteUnitWeight) + " x " + string.Format("{0:N2}", (SlabDepth / 1000)) + ") + " +
                     string.Format("{0:N2}", SlabFinishesUnitWeight) + ") x (" + ((BeamOnShorterSide) ? string.Format("{0:N2}", (ShorterSlabLength() / 1000)) :
                      string.Format("{0:N2}", (LongerSlabLength() / 1000))) + " x (" + ((BeamOnShorterSide) ?
                       string.Format("{0:N2}", (LongerSlabLength() / 1000)) : string.Format("{0:N2}", (ShorterSlabLength() / 1000))) + "/2))]/" +
                       string.Format("{0:N2}", Beam.Length) + Environment.NewLine +
                      "\t\t   = " + string.Format("{0:N2}", ((SlabOnBothSides) ? (value / 2) : value)) + " kN/m" + Environment.NewLine;
                }
                else if (IsSlabOneWay())
                {
                    // forced 1-way slab
                    tmp = "\t\t   [NB: Beam lies along " + ((BeamOnShorterSide) ? "shorter" : "longer") + " side of one-way slab.]" + Environment.NewLine +
                    "\t\t   [Beam therefore supports half weight of one-way slab.]" + Environment.NewLine +
                    "\t\t   = [((Weight of Concrete x Slab Depth) + Weight of Slab Finishes) x Area of Slab Supported by Beam]/Length of Beam" + Environment.NewLine +
                    "\t\t   = [((" + string.Format("{0:N2}", ConcreteUnitWeight) + " x " + string.Format("{0:N2}", (SlabDepth / 1000)) + ") + " +
                     string.Format("{0:N2}", SlabFinishesUnitWeight) + ") x (" + ((BeamOnShorterSide) ? string.Format("{0:N2}", (ShorterSlabLength() / 1000)) :
                      string.Format("{0:N2}", (LongerSlabLength() / 1000))) + " x (" + ((BeamOnShorterSide) ?
                       string.Format("{0:N2}", (LongerSlabLength() / 1000)) : string.Format("{0:N2}", (ShorterSlabLength() / 1000))) + "/2))]/" +
                       string.Format("{0:N2}", Beam.Length) + Environment.NewLine +
                      "\t\t   = " + string.Format("{0:N2}", ((SlabOnBothSides) ? (value / 2) : value)) + " kN/m" + Environment.NewLine;
                }
                else if (SlabLoadDistribution == SlabLoadDistributions.Triangular)
                {
                    tmp = "\t\t   [NB: Beam lies along " + ((BeamOnShorterSide) ? "shorter" : "longer") + " side of two-way slab.]" + Environment.NewLine +
                    "\t\t   [Beam therefore supports triangular weight distribution of slab.]" + Environment.NewLine +
                    "\t\t   = [((Weight of Concrete x Slab Depth) + Weight of Slab Finishes) x Area of Slab Supported by Beam]/Length of Beam" + Environment.NewLine +
                    "\t\t   = [((" + string.Format("{0:N2}", ConcreteUnitWeight) + " x " + string.Format("{0:N2}", (SlabDepth / 1000)) + ") + " +
                     string.Format("{0:N2}", SlabFinishesUnitWeight) + ") x (0.5 x " + string.Format("{0:N2}", (ShorterSlabLength() / 1000)) + " x (" +
                      string.Format("{0:N2}", (ShorterSlabLength() / 1000)) + "/2))]/" + string.Format("{0:N2}", Beam.Length) + Environment.NewLine +
                    "\t\t   = " + string.Format("{0:N2}", ((SlabOnBothSides) ? (value / 2) : value)) + " kN/m" + Environment.NewLine;
                }
                else if(SlabLoadDistribution == SlabLoadDistributions.Trapezoidal)
                {
                    tmp = "\t\t   [NB: Beam lies along " + ((BeamOnShorterSide) ? "shorter" : "longer") + " side of two-way slab.]" + Environment.NewLine +
                    "\t\t   [Beam therefore supports trapezoidal weight distribution of slab.]" + Environment.NewLine +
                    "\t\t   = [((Weight of Concrete x Slab Depth) + Weight of Slab Finishes) x Area of Slab Supported by Beam]/Length of Beam" + Environment.NewLine +
                    "\t\t   = [((" + string.Format("{0:N2}", ConcreteUnitWeight) + " x " + string.Format("{0:N2}", (SlabDepth / 1000)) + ") + " +
                     string.Format("{0:N2}", SlabFinishesUnitWeight) + ") x (0.5 x (" + string.Format("{0:N2}", (ShorterSlabLength() / 1000)) +
                      "/2) x ((" + string.Format("{0:N2}", (LongerSlabLength() / 1000)) + " - " + string.Format("{0:N2}", (ShorterSlabLength() / 1000)) +
                       ") + " + string.Format("{0:N2}", (LongerSlabLength() / 1000)) + "))]/" + string.Format("{0:N2}", Beam.Length) + Environment.NewLine +
                    "\t\t   = " + string.Format("{0:N2}", ((SlabOnBothSides) ? (value / 2) : value)) + " kN/m" + Environment.NewLine;
                }
                // The per-side workings above print value / 2, and this block shows them being
                // doubled back to the total.
                if (SlabOnBothSides)
                {
                    tmp = tmp + "\t\t   [NB: Beam supports similar slab load on opposing side.]" + Environment.NewLine +
                    "\t\t   = (Slab Load x 2)" + Environment.NewLine +
                    "\t\t   = (" + string.Format("{0:N2}", (value / 2)) + " x 2)" + Environment.NewLine +
                    "\t\t   = " + string.Format("{0:N2}", (value)) + " kN/m" + Environment.NewLine;
                }
                return tmp;
            }

            /// <summary>
            /// This method determines the slab load on the beam.
            /// </summary>
            /// <returns>a decimal representing the load share of a slab on both sides of a beam.</returns>
            public decimal SlabLoad()
            {
                decimal tmp = 0;
                try
                {
                    // HalfWeight is checked first. Otherwise a slab whose sides differ by more
                    // than a ratio of 2 is treated as one-way, even when Triangular or Trapezoidal
                    // is selected.
                    if (SlabLoadDistribution == SlabLoadDistributions.HalfWeight)
                    {
                        tmp = (ConcreteUnitWeight * (SlabDepth / 1000) * AreaOfSlab(SlabLoadDistributions.HalfWeight) +
                            (SlabFinishesUnitWeight * AreaOfSlab(SlabLoadDistributions.HalfWeight))) / (Beam.Length);
                    }
                    else if (IsSlabOneWay())
                    {
                        tmp = (ConcreteUnitWeight * (SlabDepth / 1000) * AreaOfSlab(SlabLoadDistributions.HalfWeight) +
                            (SlabFinishesUnitWeight * AreaOfSlab(SlabLoadDistributions.HalfWeight))) / (Beam.Length);
                    }
                    else if (SlabLoadDistribution == SlabLoadDistributions.Triangular)
                    {
                        tmp = (ConcreteUnitWeight * (SlabDepth / 1000) * AreaOfSlab(SlabLoadDistributions.Triangular) +
                            (SlabFinishesUnitWeight * AreaOfSlab(SlabLoadDistributions.Triangular))) / (Beam.Length);
                    }
                    else if(SlabLoadDistribution == SlabLoadDistributions.Trapezoidal)
                    {
                        tmp = (ConcreteUnitWeight * (SlabDepth / 1000) * AreaOfSlab(SlabLoadDistributions.Trapezoidal) +
                            (SlabFinishesUnitWeight * AreaOfSlab(SlabLoadDistributions.Trapezoidal))) / (Beam.Length);
                    }
                    // The load from one side is doubled when the same slab lies on both sides.
                    // SlabLoadDescription shows each side as value / 2 for this reason.
                    if (SlabOnBothSides)
                    {
                        tmp *= (decimal)2;
                    }
                }
                catch
                {
                    // Any failure, such as a zero beam length or a zero shorter slab side in
                    // IsSlabOneWay, gives a slab load of 0 instead of an exception.
                    tmp = 0;
                }
                return tmp;
            }

            /// <summary>
            /// This method determines the shorter of the slab lengths.
            /// </summary>
            /// <returns>a decimal representing the shorter of the slab sides.</returns>
            public decimal ShorterSlabLength()
            {
                return ((SlabBreadth < SlabLength) ? SlabBreadth : SlabLength);
            }

            /// <summary>
            /// This method determines the longer of the slab lengths.
            /// </summary>
            /// <returns>a decimal representing the longer of the slab sides.</returns>
            public decimal LongerSlabLength()
            {
                return ((SlabLength > SlabBreadth) ? SlabLength : SlabBreadth);
            }

            // Is the slab a one-way slab?
            public bool IsSlabOneWay()
            {
                // The ratio must be strictly greater than 2. For example, 7000/3000 = 2.33 is
                // one-way, and 6000/3000 = 2 is not. A zero shorter side throws here.
                return ((LongerSlabLength() / ShorterSlabLength()) > 2) ? true : false;
            }

            /// <summary>
            /// This method validates values entered as slab dimensions to ensure that beam length equals one slab length,
            /// and that depending on whether the "beam on shorter side" option is checked or not, the "shorter" slab length is 
            /// the beam length or the "longer" slab length is the beam length.
            /// </summary>
            /// <returns>void.</returns>
            public void ValidateSlabLengths(bool SilentAlert = true)
            {
                decimal LongerLength = LongerSlabLength();
                decimal ShorterLength = ShorterSlabLength();
                // One slab side is always reset to the beam length. If the beam length turns out
                // to be the longer side, the sides are swapped and BeamOnShorterSide is flipped to
                // keep the flag true to the geometry.
                if (BeamOnShorterSide)
                {
                    SlabLength = LongerLength;
                    SlabBreadth = Beam.Length * 1000; // slab breadth = beam length
                    if (SlabLength == SlabBreadth && ShorterLength != SlabBreadth)
                    {
                        SlabBreadth = ShorterLength;
                        BeamOnShorterSide = false;
                    }
                }
                else
                {
                    SlabLength = Beam.Length * 1000; // slab length = beam length
                    SlabBreadth = ShorterLength;
                    // If the beam length equals the old shorter side while the longer side
                    // differs, the beam actually lies on the shorter side, so the flag is set and
                    // the longer length is restored.
                    if (SlabLength == SlabBreadth && LongerLength != SlabLength)
                    {
                        SlabLength = LongerLength;
                        BeamOnShorterSide = true;
                    }
                }
            }
        }
    }
}
