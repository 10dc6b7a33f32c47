/*
 * Keeps the loads of one loadcase in a list and answers questions about them for the rest of the
 * beam model. New loads built by Add get a one-based Index equal to their list position, and the
 * indexer and Remove also take one-based positions; the MatchExists methods instead use zero-based
 * list positions. Searches compare positions measured along a segment and filter by segment Index.
 * FindNodePoints, FindLoadPoints and SumMomentsAtLeft work in beam coordinates. Several searches
 * return the first or last match, so list order matters. The sum methods give equilibrium totals
 * and display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace BeamAnalysisLibrary
{
    public partial class Beam
    {
        public partial class Loads : System.Collections.IEnumerable
        {
            /// <summary>
            /// Owning loadcase. New loads are built with it, and beam data such as segments,
            /// supports and length is reached through its _Beam.
            /// </summary>
            private Loadcase _Loadcase;
            /// <summary>
            /// Kept in insertion order, which decides the first or last match in the searches and
            /// the positions used by MatchExists.
            /// </summary>
            private List<BeamAnalysisLibrary.Beam.Load> _Loads;

            public Loads(Loadcase OfLoadcase)
            {
                _Loadcase = OfLoadcase;
                _Loads = new List<Beam.Load>();

            }

            /// <summary>
            /// _Loadcase is set before FromString runs, so code reached from FromString can already
            /// see the owning loadcase.
            /// </summary>
            internal Loads(Beam Beam, Loadcase OfLoadcase, string DataSource)
            {
                _Loadcase = OfLoadcase;

                FromString(Beam,OfLoadcase, DataSource);
            }

            ~Loads()
            {
                _Loads = null;

                _Loadcase = null;
            }

            /// <summary>
            /// Non-generic enumerator, so each foreach in this class casts the items to Load as it
            /// goes.
            /// </summary>
            public System.Collections.IEnumerator GetEnumerator()
            {
                
                return _Loads.GetEnumerator();
            }

            public Beam.Load this[int Index]
            {
                get
                {
                    // The indexer is one-based: this[1] is the first load, and this[0] throws
                    // ArgumentOutOfRangeException from the list.
                    return _Loads[Index - 1];
                }

            }

            public int Count
            {
                get { return this._Loads.Count; }

            }

            public Beam.Load Add(Beam.Load.Types Type, decimal Value, Beam.Load.LoadOrientation Orientation, Beam.Segment OnSpan, string Tag = "")
            {
                // The new load's Index is Count + 1, which equals its one-based position when
                // loads are only appended.
                Load L = new Load(this._Loadcase, Type, Value, ref Orientation, ref OnSpan, this._Loads.Count() + 1, Tag);
                this._Loads.Add(L);
                return L;
            }

            public Beam.Load Add(decimal UVLStartValue, decimal UVLEndValue, Beam.Load.LoadOrientation Orientation, Beam.Segment OnSpan, string Tag = "")
            {
                Load L = new Load(this._Loadcase, UVLStartValue, UVLEndValue, ref Orientation, ref OnSpan, this._Loads.Count() + 1, Tag);
                this._Loads.Add(L);
                return L;
            }

            /// <summary>
            /// The load is appended as given and its Index is not reassigned, so it may not match
            /// its position.
            /// </summary>
            public Beam.Load Add(Beam.Load NewLoad)
            {
                this._Loads.Add(NewLoad);
                return NewLoad;
            }

            public void Remove(int Index)
            {

                // Index is a one-based list position, matching the indexer, not a search by
                // Load.Index.
                this._Loads.Remove(this._Loads[Index - 1]);

                // Runs after the load is gone, so the list it works on already has the shortened
                // length.
                UpdateIndices();

            }

            public void RemoveAll()
            {

                this._Loads.Clear();

            }

            /// <summary>
            /// Finds the distributed load that covers the beam range StartPointOnBeam to
            /// EndPointOnBeam and reports what kind of point each end is. It first looks for a
            /// segment whose ends are exactly those points, and otherwise uses the segment that
            /// contains either point. The range is then converted to coordinates along that segment
            /// and matched against that segment's distributed loads. Both out values default to
            /// Free.
            /// </summary>
            public Load FindDistributedLoadInSection(decimal StartPointOnBeam, decimal EndPointOnBeam, out Segment.EndTypes StartPointType, out Segment.EndTypes EndPointType, out Segment SegmentOfPoints)
            {
                StartPointType = Segment.EndTypes.Free;

                EndPointType = Segment.EndTypes.Free;

                SegmentOfPoints = null;

                SegmentOfPoints = _Loadcase._Beam.BeamSegments.FindSegmentFromEndPoints(StartPointOnBeam, EndPointOnBeam);

                if (SegmentOfPoints != null)
                {
                    StartPointType = SegmentOfPoints.LeftEnd.Type;

                    EndPointType = SegmentOfPoints.RightEnd.Type;

                }
                else
                {

                    // When no segment has exactly these end points, each point is looked up inside
                    // a segment. A point found inside a segment is reported as OnMember; a point
                    // not found takes the matching end type of the other point's segment.
                    Segment segJ = _Loadcase._Beam.BeamSegments.FindSegmentContainingPoint(StartPointOnBeam);

                    Segment segK = _Loadcase._Beam.BeamSegments.FindSegmentContainingPoint(EndPointOnBeam);

                    if (segJ != null)
                    {
                        StartPointType = Segment.EndTypes.OnMember;

                        if (segK != null)
                        {
                            EndPointType = Segment.EndTypes.OnMember;

                        }
                        else
                        {
                            EndPointType = segJ.RightEnd.Type;
                        }

                        SegmentOfPoints = segJ;
                    }
                    else if (segK != null)
                    {
                        EndPointType = Segment.EndTypes.OnMember;

                        // segJ takes precedence: when both points lie in segments, only the start
                        // point's segment is searched below.
                        StartPointType = segK.LeftEnd.Type;

                        SegmentOfPoints = segK;
                    }

                }

                // The lookup must have produced a segment. If neither point lies in one,
                // SegmentOfPoints is null here and this line throws NullReferenceException.
                // Example: a segment starting at 4 with beam points 5 and 7 gives span points 1
                // and 3.
                decimal StartPointOnSpan = StartPointOnBeam - SegmentOfPoints.StartPoint;

                decimal EndPointOnSpan = EndPointOnBeam - SegmentOfPoints.StartPoint;

                foreach (Load L in this._Loads)
                {
                    if (L.IsDistributedLoad && L.OnSpan.Index == SegmentOfPoints.Index)
                    {
                        // Four cases are tried in order for each load: the same start and end, the
                        // same start with the end inside, the same end with the start inside, or
                        // both points inside the load's span. The first load in list order that
                        // matches any case is returned.
                        if (L.StartPointOnBeam() == StartPointOnBeam && L.EndPointOnBeam() == EndPointOnBeam)
                        {
                            return L;
                        }
                        else if (L.StartPointOnBeam() == StartPointOnBeam && L.Orientation.IsPointWithinDistributedLoadSpan(EndPointOnSpan))
                        {
                            return L;
                        }
                        else if (L.EndPointOnBeam() == EndPointOnBeam && L.Orientation.IsPointWithinDistributedLoadSpan(StartPointOnSpan))
                        {
                            return L;
                        }
                        else if (L.Orientation.IsPointWithinDistributedLoadSpan(StartPointOnSpan) && L.Orientation.IsPointWithinDistributedLoadSpan(EndPointOnSpan))
                        {
                            return L;
                        }



                    }
                }

                return null;
            }

            /// <summary>
            /// Collects the beam coordinates where the loading or support changes, without
            /// duplicates, in ascending order. Example: a beam 10 long with supports at 0 and 6, a
            /// spot load at 3 and a distributed load from 6 to 10 gives 0, 3, 6, 10. The 0, 6 and
            /// 10 are each added only once because of the Contains checks.
            /// </summary>
            public List<decimal> FindNodePoints()
            {
                List<decimal> NodePoints = new List<decimal>();

                decimal p = 0;

                // Both beam ends are always present, even with no supports or loads.
                NodePoints.Add(0);

                NodePoints.Add(this._Loadcase._Beam.Length);

                foreach (Support S in this._Loadcase._Beam.BeamSupports)
                {

                    if (!NodePoints.Contains(S.PointOnBeam))
                    {
                        NodePoints.Add(S.PointOnBeam);

                    }

                }

                foreach (Load L in this._Loads)
                {

                    // A spot load adds one point. A distributed load adds both its start and its
                    // end.
                    if (L.IsSpotLoad)
                    {
                        p = L.StartPointOnBeam();

                        if (!NodePoints.Contains(p))
                        {
                            NodePoints.Add(p);
                        }
                    }
                    else if (L.IsDistributedLoad)
                    {
                        p = L.StartPointOnBeam();

                        if (!NodePoints.Contains(p))
                        {
                            NodePoints.Add(p);
                        }
                        p = L.EndPointOnBeam();

                        if (!NodePoints.Contains(p))
                        {
                            NodePoints.Add(p);
                        }
                    }


                }

                // Sorting comes last because supports and loads are added in list order, not by
                // position.
                NodePoints.Sort();

                return NodePoints;
            }

            /// <summary>
            /// Like FindNodePoints but without supports, and with flags choosing which load kinds
            /// add points. BeamLength comes from the caller rather than from the beam. The result
            /// is sorted, without duplicates, and always holds 0 and BeamLength.
            /// </summary>
            public List<decimal> FindLoadPoints(decimal BeamLength, bool AddPointLoads, bool AddMomentLoads, bool AddDistributedLoads, bool IgnoreFullSpanningDistributedLoads = true)
            {
                List<decimal> LoadPoints = new List<decimal>();

                decimal p = 0;

                LoadPoints.Add(0);

                LoadPoints.Add(BeamLength);

                foreach (Load L in this._Loads)
                {

                    if (L.Type == Load.Types.PointLoad && AddPointLoads == true)
                    {
                        p = L.StartPointOnBeam();

                        if (!LoadPoints.Contains(p))
                        {
                            LoadPoints.Add(p);
                        }
                    }
                    else if (L.Type == Load.Types.Moment && AddMomentLoads == true)
                    {
                        p = L.StartPointOnBeam();

                        if (!LoadPoints.Contains(p))
                        {
                            LoadPoints.Add(p);
                        }
                    }
                    else if (L.IsDistributedLoad)
                    {
                        if (AddDistributedLoads == true)
                        {
                            // Counts as full spanning when it covers its whole segment, from 0 to
                            // OnSpan.Length, measured along the segment rather than the whole
                            // beam.
                            bool FullSpanningDistributedLoad = L.Orientation.DistributedLoadStartPoint() == 0 && L.Orientation.DistributedLoadEndPoint() == L.OnSpan.Length;

                            // With the default true, a full-spanning distributed load adds no
                            // points, because its ends coincide with its segment's ends. With
                            // false, every distributed load adds its start and end.
                            if (IgnoreFullSpanningDistributedLoads == false || (IgnoreFullSpanningDistributedLoads == true && FullSpanningDistributedLoad == false))
                            {

                                //Point Of Load Start along Beam


                                p = L.StartPointOnBeam();

                                if (!LoadPoints.Contains(p))
                                {
                                    LoadPoints.Add(p);
                                }

                                //Point Of Load End Along Beam

                                p = L.EndPointOnBeam();

                                if (!LoadPoints.Contains(p))
                                {
                                    LoadPoints.Add(p);
                                }

                            }

                        }

                    }

                }

                LoadPoints.Sort();

                return LoadPoints;
            }

            /// <summary>
            /// Removes every load on the segment with SpanIndex. UpdateIndices runs once, after all
            /// of them are gone.
            /// </summary>
            public void DeleteSpanLoads(int SpanIndex)
            {

                List<Load> LoadsToDelete = new List<Load>();

                foreach (Load L in this._Loads)
                {
                    if (L.OnSpan.Index == SpanIndex)
                    {
                        LoadsToDelete.Add(L);

                    }
                }

                // The loads are collected first and removed afterwards, because removing from
                // _Loads while the foreach above is still walking it would throw
                // InvalidOperationException.
                foreach (Load L in LoadsToDelete)
                {
                    this._Loads.Remove(L);
                }

                LoadsToDelete = null;

                UpdateIndices();

            }

           

            /// <summary>
            /// Judges whether loads on one segment sit too close together. It returns true as soon
            /// as a third distributed load shorter than 0.5 is seen. Otherwise it sorts the start
            /// positions of all loads on the segment and counts neighbouring gaps under 0.25. These
            /// gaps add to the same counter, so the total must pass 4. Example: two short
            /// distributed loads (count 2) plus three close gaps reach 5 and give true.
            /// </summary>
            public bool IsSpanLoadingCrowded(int SpanIndex)
            {
                int NumberOfDistributedLoadsInSpan = 0;

                List<decimal> PointLoadOnSpan = new List<decimal>();

                foreach (Load L in this._Loads)
                {
                    // Every load on the segment is added here, whatever its type, so distributed
                    // loads take part in the gap test through their start points.
                    if (L.OnSpan.Index == SpanIndex)
                    {
                        PointLoadOnSpan.Add(L.Orientation.DistanceFromLeft);
                    }



                    // More than 2 loads on the span shorter than 0.5 gives true.
                    if (L.OnSpan.Index == SpanIndex && L.IsDistributedLoad && L.Orientation.Span < 0.5M)
                    {
                        NumberOfDistributedLoadsInSpan++;

                        if (NumberOfDistributedLoadsInSpan > 2)
                        {
                            return true;

                        }
                    }

                }

                // Sorting puts the positions in ascending order, so each gap measured below is
                // between neighbours. Equal positions give a gap of 0 and count.
                PointLoadOnSpan.Sort();

                for (int j = 1; j < PointLoadOnSpan.Count; j++)
                {
                    if (PointLoadOnSpan[j] - PointLoadOnSpan[j - 1] < 0.25M)
                    {
                        NumberOfDistributedLoadsInSpan++;

                        if (NumberOfDistributedLoadsInSpan > 4)
                        {
                            return true;
                        }
                    }

                }


                return false;
            }

            /// <summary>
            /// Returns the point load or moment whose beam position is closest to BaseLoad,
            /// skipping the load with BaseLoad's Index. BaseLoad itself may be of any type. On
            /// equal distances the earlier load in the list is kept, because the comparison is
            /// strict. Returns null when no other spot load exists.
            /// </summary>
            public Load NearestSpotLoad(Load BaseLoad)
            {
                Load NearestLoad = null;

                // -1 marks that nothing has been found yet; a real distance is an absolute value
                // and so is never negative.
                decimal NearestLoadDistance = -1;

                foreach (Load L in this._Loads)
                {

                    if (L.Index != BaseLoad.Index)
                    {
                        if (L.Type == Load.Types.PointLoad || L.Type == Load.Types.Moment)
                        {
                            decimal LoadDistanceFromBaseLoad = Math.Abs(BaseLoad.StartPointOnBeam() - L.StartPointOnBeam());

                            if (NearestLoadDistance == -1)
                            {
                                NearestLoad = L;

                                NearestLoadDistance = LoadDistanceFromBaseLoad;
                            }
                            else if (LoadDistanceFromBaseLoad < NearestLoadDistance)
                            {
                                NearestLoad = L;

                                NearestLoadDistance = LoadDistanceFromBaseLoad;
                            }



                        }
                    }
                }

                return NearestLoad;
            }

            /// <summary>
            /// Returns the first load of exactly Type on the segment whose start equals Point,
            /// measured along the segment. Matching uses decimal equality, so 2.0 and 2.00 are the
            /// same point. ExceptionIndex skips one load by its Index; the default -1 skips none of
            /// the loads that Add numbers from 1.
            /// </summary>
            public Load FindSpotLoadOnPoint(Load.Types Type, int SpanIndex, decimal Point, int ExceptionIndex = -1)
            {
                // A UDL never counts as being on a point, so the search is skipped for that type.
                if (Type == Load.Types.UDL)
                {
                    return null;
                }

                Load PointLoadOnPoint = null;


                foreach (Load L in _Loads)
                {
                    if (L.Type == Type && L.OnSpan.Index == SpanIndex)
                    {
                        if (L.Orientation.DistanceFromLeft == Point && L.Index != ExceptionIndex)
                        {
                            PointLoadOnPoint = L;

                            break;
                        }
                    }
                }

                return PointLoadOnPoint;
            }

            /// <summary>
            /// Same search but type-free among spot loads: a point load or a moment at Point blocks
            /// either kind.
            /// </summary>
            public Load FindSpotLoadOnPoint(int SpanIndex, decimal Point, int ExceptionIndex = -1)
            {
                Load SpotLoadOnPoint = null;


                foreach (Load L in _Loads)
                {
                    if (L.Type == Load.Types.PointLoad || L.Type == Load.Types.Moment)
                    {
                        if (L.OnSpan.Index == SpanIndex)
                        {
                            if (L.Orientation.DistanceFromLeft == Point && L.Index != ExceptionIndex)
                            {
                                SpotLoadOnPoint = L;

                                break;
                            }
                        }
                    }

                }

                return SpotLoadOnPoint;
            }

            /// <summary>
            /// Returns every load at Point on the segment for which IsSpotLoad holds, in list
            /// order. The list is empty rather than null when none match.
            /// </summary>
            public List<Load> SpotLoadsOnPoint(int SpanIndex, decimal Point)
            {
                List<Load> SpotLoads = new List<Load>();

                foreach (Load L in _Loads)
                {
                    if (L.IsSpotLoad && L.OnSpan.Index == SpanIndex && L.Orientation.DistanceFromLeft == Point)
                    {
                        SpotLoads.Add(L);
                    }

                }

                return SpotLoads;
            }

            /// <summary>
            /// Returns the first UDL or UVL that starts at 0 and whose length equals its segment
            /// length, on the given segment and other than ExceptionIndex. Returns null when there
            /// is none.
            /// </summary>
            public Load FullSpanningDistributedLoadOnSpan(int SpanIndex, int ExceptionIndex = -1)
            {

                Load FullSpanLoad = null;

                foreach (Load L in this._Loads)
                {
                    if (L.Type == Load.Types.UDL || L.Type == Load.Types.UVL)
                    {

                        if (L.Orientation.DistanceFromLeft == 0 && L.Orientation.Span == L.OnSpan.Length && L.OnSpan.Index == SpanIndex && L.Index != ExceptionIndex)
                        {
                            FullSpanLoad = L;
                            break;
                        }


                    }
                }

                return FullSpanLoad;
            }

            /// <summary>
            /// There is no break in the loop, so the last matching UDL or UVL in list order wins.
            /// </summary>
            public Load LastDistributedLoadOnSpan(int SpanIndex, int ExceptionIndex = -1)
            {
                Load LoadToFind = null;

                foreach (Load L in this._Loads)
                {
                    if (L.Type == Load.Types.UDL || L.Type == Load.Types.UVL)
                    {
                        if (L.OnSpan.Index == SpanIndex && L.Index != ExceptionIndex)
                        {
                            LoadToFind = L;
                        }

                    }
                }

                return LoadToFind;
            }

            /// <summary>
            /// Despite the name, any Type is accepted, and the last matching load in list order is
            /// returned.
            /// </summary>
            public Load LastSpotLoadOnSpan(Load.Types Type, int SpanIndex, int ExceptionIndex = -1)
            {

                Load LoadToFind = null;

                foreach (Load L in this._Loads)
                {
                    if (L.Type == Type && L.OnSpan.Index == SpanIndex && L.Index != ExceptionIndex)
                    {
                        LoadToFind = L;
                    }




                }

                return LoadToFind;
            }

            /// <summary>
            /// Builds one caption per load, such as Prefix, the one-based number and a bracketed
            /// value. LoadFormat maps the type number to an argument for Formatter. Formatter turns
            /// that argument and a value into text.
            /// </summary>
            public List<string> GenerateLoadNames(Func<int, decimal, string> Formatter, Func<int, int> LoadFormat, string Prefix = "Load")
            {
                List<string> LoadNames = new List<string>();

                for (int j = 1; j <= this.Count; j++)
                {

                    // Non-UVL loads show Formatter's text for Value. A UVL shows a start part,
                    // then " --> ", then an end part. A zero start is written as "0"; otherwise
                    // Utility.Choose picks position 0 of the formatted start split on spaces. A
                    // zero end is written as "0 " followed by Choose's position 1 of the formatted
                    // end; otherwise the full formatted end is used.
                    LoadNames.Add(Prefix + " " + j.ToString() + " (" + (this[j].Type == Load.Types.UVL ? (this[j].UVLStartValue == 0 ? "0" : Utility.Choose(0, Formatter(LoadFormat((int)Load.Types.UVL), this[j].UVLStartValue).Split(char.Parse(" ")), "")) + " --> " + (this[j].UVLEndValue == 0 ? "0 " + Utility.Choose(1, Formatter(LoadFormat((int)Load.Types.UVL), this[j].UVLEndValue).Split(char.Parse(" ")), "") : Formatter(LoadFormat((int)Load.Types.UVL), this[j].UVLEndValue)) : Formatter(LoadFormat((int)this[j].Type), this[j].Value)) + ")");
                }

                return LoadNames;
            }

            /// <summary>
            /// Adds the raw Value of each load of the type. For distributed loads this is the
            /// stored value, not a resultant.
            /// </summary>
            public decimal SumLoads(Load.Types LoadType)
            {
                decimal SumOfLoad = 0;

                foreach (Load L in this._Loads)
                {
                    if (L.Type == LoadType)
                    {
                        SumOfLoad = SumOfLoad + L.Value;
                    }
                }

                return SumOfLoad;
            }

            public string SumLoadsCaption(Load.Types LoadType, int Precision = 2)
            {
               

                return Utility.FormatLoadValue(this.SumLoads(LoadType), LoadType, Precision);
            }

            /// <summary>
            /// Three overloads count loads by segment, by type, or by both.
            /// </summary>
            public int LoadCount (int OnSpanIndex)
            {
                int LoadCount = 0;

                foreach (Load L in this._Loads)
                {
                    if (L.OnSpan.Index == OnSpanIndex)
                    {
                        LoadCount++;
                    }
                }

                return LoadCount;
            }

            public int LoadCount(Load.Types LoadType)
            {
                int LoadCount = 0;

                foreach (Load L in this._Loads)
                {
                    if (L.Type == LoadType)
                    {
                        LoadCount++;
                    }
                }

                return LoadCount;
            }

            public int LoadCount(Load.Types LoadType, int OnSpanIndex)
            {
                int LoadCount = 0;

                foreach (Load L in this._Loads)
                {
                    if (L.Type == LoadType && L.OnSpan.Index == OnSpanIndex)
                    {
                        LoadCount++;
                    }
                }

                return LoadCount;
            }

            public string LoadCountCaption(Load.Types LoadType)
            {
                // The N0 format adds group separators and no decimals, for example 1234 becomes
                // "1,234" under an English culture.
                return string.Format("{0:N0}",LoadCount(LoadType));

            }

            public int DistributedLoadCount ()
            {
                int Count = 0;

                foreach (Load L in this._Loads)
                {
                    if (L.Type == Load.Types.UDL || L.Type == Load.Types.UVL)
                    {
                        Count++;
                    }
                }

                return Count;
            }

            /// <summary>
            /// Compares a UDL by its Value and a UVL by the larger of its two end values, on one
            /// common scale. The first distributed load seeds the result, later ones replace it
            /// only when strictly larger, so ties keep the earlier load. Returns null when there is
            /// no UDL or UVL.
            /// </summary>
            public Load MaxDistributedLoad()
            {
                Load LargestLoad = null;

                decimal LargestLoadValue = 0;

                // The flag seeds the comparison from the first matching load instead of from 0, so
                // all-negative values still give a result.
                bool FirstLoad = false;

                foreach (Load L in this._Loads)
                {
                    
                    if (L.Type == Load.Types.UDL)
                    {
                        if (FirstLoad == false)
                        {
                            LargestLoad = L;

                            LargestLoadValue = L.Value;

                            FirstLoad = true;
                        }
                        else if (FirstLoad == true && L.Value > LargestLoadValue)
                        {
                            LargestLoad = L;

                            LargestLoadValue = L.Value;

                        }
                    }
                    else if (L.Type == Load.Types.UVL)
                    {
                        if (FirstLoad == false)
                        {
                            LargestLoad = L;

                            LargestLoadValue = Math.Max(L.UVLStartValue, L.UVLEndValue);

                            FirstLoad = true;
                        }
                        else if (FirstLoad == true && Math.Max(L.UVLStartValue, L.UVLEndValue) > LargestLoadValue)
                        {
                            LargestLoad = L;

                            LargestLoadValue = Math.Max(L.UVLStartValue, L.UVLEndValue);

                        }
                    }


                }

                return LargestLoad;
            }

            /// <summary>
            /// Mirror of MaxDistributedLoad that uses the smaller UVL end value and strict
            /// less-than. The variable names are reused from the maximum search.
            /// </summary>
            public Load MinDistributedLoad()
            {
                Load LargestLoad = null;

                decimal LargestLoadValue = 0;

                bool FirstLoad = false;

                foreach (Load L in this._Loads)
                {
                    if (L.Type == Load.Types.UDL)
                    {
                        if (FirstLoad == false)
                        {
                            LargestLoad = L;

                            LargestLoadValue = L.Value;

                            FirstLoad = true;
                        }
                        else if (FirstLoad == true && L.Value < LargestLoadValue)
                        {
                            LargestLoad = L;

                            LargestLoadValue = L.Value;

                        }
                    }
                    else if (L.Type == Load.Types.UVL)
                    {
                        if (FirstLoad == false)
                        {
                            LargestLoad = L;

                            LargestLoadValue = Math.Min(L.UVLStartValue, L.UVLEndValue);

                            FirstLoad = true;
                        }
                        else if (FirstLoad == true && Math.Min(L.UVLStartValue, L.UVLEndValue) < LargestLoadValue)
                        {
                            LargestLoad = L;

                            LargestLoadValue = Math.Min(L.UVLStartValue, L.UVLEndValue);

                        }
                    }

                }

                return LargestLoad;
            }

            /// <summary>
            /// Among loads of LoadType, returns the one with the greatest Value; on ties the first
            /// one stays. Returns null when none of that type exists.
            /// </summary>
            public Load MaxLoad(Load.Types LoadType)
            {
                Load LargestLoad = null;

                decimal LargestLoadValue = 0;

                bool FirstLoad = false;

                foreach (Load L in this._Loads)
                {
                    if (L.Type == LoadType)
                    {
                        if (FirstLoad == false)
                        {
                            LargestLoad = L;

                            LargestLoadValue = L.Value;

                            FirstLoad = true;
                        }
                        else if (FirstLoad == true && L.Value > LargestLoadValue)
                        {
                            LargestLoad = L;

                            LargestLoadValue = L.Value;

                        }
                    }
                }

                return LargestLoad;
            }

            /// <summary>
            /// Same as MaxLoad, but keeps the load with the smallest Value.
            /// </summary>
            public Load MinLoad(Load.Types LoadType)
            {
                Load LargestLoad = null;

                decimal LargestLoadValue = 0;

                bool FirstLoad = false;

                foreach (Load L in this._Loads)
                {
                    if (L.Type == LoadType)
                    {
                        if (FirstLoad == false)
                        {
                            LargestLoad = L;

                            LargestLoadValue = L.Value;

                            FirstLoad = true;
                        }
                        else if (FirstLoad == true && L.Value < LargestLoadValue)
                        {
                            LargestLoad = L;

                            LargestLoadValue = L.Value;

                        }
                    }
                }

                return LargestLoad;
            }

            /// <summary>
            /// Looks for a point load on the same segment with the same distance and angle. j is a
            /// zero-based list position, and ExceptionIndex and MatchingLoadIndex use the same
            /// scale, not Load.Index. MatchingLoadIndex is written only on a match; ExceptionIndex
            /// is read but not changed.
            /// </summary>
            public bool MatchExists(int SpanIndex, decimal DistanceFromLeft, decimal InclineAngle, ref int ExceptionIndex, ref int MatchingLoadIndex)
            {
                bool MatchFound = false;


                MatchFound = false;


                for (int j = 0, loopTo = this.Count - 1; j <= loopTo; j++)
                {
                    if (this._Loads[j].Type == Load.Types.PointLoad)
                    {
                        if (j != ExceptionIndex)
                        {

                            if (this._Loads[j].Orientation.DistanceFromLeft == DistanceFromLeft && this._Loads[j].Orientation.InclineAngle == InclineAngle && this._Loads[j].OnSpan.Index == SpanIndex)
                            {
                                MatchingLoadIndex = j;

                                return true;
                            }
                        }
                    }
                }

                return MatchFound;
            }

            /// <summary>
            /// UDL version: a match needs equal left distance, right distance and span on the same
            /// segment. UVLs are not considered.
            /// </summary>
            public bool MatchExists(int SpanIndex, decimal DistanceFromLeft, decimal DistanceFromRight, decimal Span, ref int ExceptionIndex, ref int MatchingLoadIndex)
            {
                bool MatchFound = false;


                MatchFound = false;


                for (int j = 0, loopTo = this.Count - 1; j <= loopTo; j++)
                {
                    if (this._Loads[j].Type == Load.Types.UDL)
                    {
                        if (j != ExceptionIndex)
                        {
                            if (this._Loads[j].Orientation.DistanceFromLeft == DistanceFromLeft && this._Loads[j].Orientation.DistanceFromRight == DistanceFromRight && this._Loads[j].Orientation.Span == Span && this._Loads[j].OnSpan.Index == SpanIndex)
                            {
                                MatchingLoadIndex = j;

                                return true;
                            }
                        }
                    }

                }

                return MatchFound;
            }

            /// <summary>
            /// Moment version: a match needs the same distance and the same Direction on the same
            /// segment.
            /// </summary>
            public bool MatchExists(int SpanIndex, decimal DistanceFromLeft, Load.Directions Direction, ref int ExceptionIndex, ref int MatchingLoadIndex)
            {
                bool MatchFound = false;



                MatchFound = false;

                for (int j = 0, loopTo = this.Count - 1; j <= loopTo; j++)
                {
                    if (this._Loads[j].Type == Load.Types.Moment)
                    {
                        if (j != ExceptionIndex)
                        {
                            if (this._Loads[j].Orientation.DistanceFromLeft == DistanceFromLeft && this._Loads[j].Orientation.Direction == Direction && this._Loads[j].OnSpan.Index == SpanIndex)
                            {
                                MatchingLoadIndex = j;

                                return true;
                            }
                        }

                    }

                }

                return MatchFound;
            }

            /// <summary>
            /// Convenience overload that drops the index of the overlapping load.
            /// </summary>
            public bool IsDistributedLoadOverlapping(decimal StartPoint, decimal EndPoint, int OnSpanIndex, int ExceptionIndex = -1)
            {
                int OverLapUDLIndex = -1;

                return this.IsDistributedLoadOverlapping(StartPoint, EndPoint, OnSpanIndex, ExceptionIndex, out OverLapUDLIndex);
            }

            /// <summary>
            /// StartPoint and EndPoint are measured along the segment, as the Validate...Change
            /// methods pass them. OverLapUDLIndex returns the Load.Index of the first overlapping
            /// load, unlike the list positions of MatchExists, and is -1 when nothing overlaps.
            /// </summary>
            public bool IsDistributedLoadOverlapping(decimal StartPoint, decimal EndPoint, int OnSpanIndex, int ExceptionIndex, out int OverLapUDLIndex)
            {
                OverLapUDLIndex = -1;

                for (int i = 0; i < this.Count; i++)
                {
                    if (this._Loads[i].IsDistributedLoad && this._Loads[i].Index != ExceptionIndex && this._Loads[i].IsDistributedLoad && this._Loads[i].OnSpan.Index == OnSpanIndex)
                    {
                        // A load counts as overlapping when either new end lies within its span,
                        // or when it shares the same start or the same end.
                        if ((this._Loads[i].Orientation.IsPointWithinDistributedLoadSpan(StartPoint) || this._Loads[i].Orientation.IsPointWithinDistributedLoadSpan(EndPoint)) || (this._Loads[i].Orientation.DistributedLoadStartPoint() == StartPoint || this._Loads[i].Orientation.DistributedLoadEndPoint() == EndPoint))
                        {
                            OverLapUDLIndex = this._Loads[i].Index;

                            return true;
                        }

                    }
                }

                return false;
            }

            /// <summary>
            /// Only point loads have a horizontal component here; distributed loads and moments add
            /// nothing.
            /// </summary>
            public decimal SumHorizontalLoads()
            {
                decimal HorizontalLoadSum = 0;

                foreach (Load p in this._Loads)
                {
                    if (p.Type == Load.Types.PointLoad)
                    {
                        HorizontalLoadSum = HorizontalLoadSum + p.HorizontalComponent();
                    }
                }

                return HorizontalLoadSum;
            }

            /// <summary>
            /// Moments are left out, because they carry no vertical force.
            /// </summary>
            public decimal SumVerticalLoads()
            {
                decimal VerticalLoadSum = 0;

                foreach (Load p in this._Loads)
                {
                    if (p.Type == Load.Types.PointLoad || p.Type == Load.Types.UDL || p.Type == Load.Types.UVL)
                    {
                        VerticalLoadSum = VerticalLoadSum + p.VerticalComponent();
                    }
                }

                return VerticalLoadSum;
            }

            /// <summary>
            /// Sums moments about the beam's left end, with clockwise positive. The lever arm is
            /// the beam coordinate of each load's point of action.
            /// </summary>
            public decimal SumMomentsAtLeft()
            {
                decimal MomentSumAtLeft = 0;

                foreach (Load p in this._Loads)
                {
                    if (p.Type == Load.Types.PointLoad)
                    {
                        // The lever arm is the beam coordinate: span start plus the load's
                        // distance from the left. The vertical component is negated, so a downward
                        // load turns clockwise (positive) and an upward one the other way. Example:
                        // 10 down at 2 + 3 gives 50.
                        MomentSumAtLeft = MomentSumAtLeft + (-p.VerticalComponent() * (p.OnSpan.StartPoint + p.Orientation.DistanceFromLeft));
                    }
                    else if (p.Type == Load.Types.UDL)
                    {
                        // The arm adds the UDL's point of action to its start position. Example:
                        // with the segment starting at 2, the load starting at 1 and
                        // UDLPointOfAction giving 1.5, a vertical component of -12 adds 12 × 4.5 =
                        // 54.
                        MomentSumAtLeft = MomentSumAtLeft + (-p.VerticalComponent() * (p.OnSpan.StartPoint + p.Orientation.DistanceFromLeft + p.UDLPointOfAction()));

                    }
                    else if (p.Type == Load.Types.UVL)
                    {
                        MomentSumAtLeft = MomentSumAtLeft + (-p.VerticalComponent() * (p.OnSpan.StartPoint + p.Orientation.DistanceFromLeft + p.UVLPointOfAction()));

                    }
                    else if (p.Type == Load.Types.Moment)
                    {
                        // Only Clockwise adds Value. Any other Direction subtracts it.
                        MomentSumAtLeft = MomentSumAtLeft + (p.Orientation.Direction == Load.Directions.Clockwise ? p.Value : -p.Value);
                    }

                }

                return MomentSumAtLeft;
            }

            /// <summary>
            /// Convenience overload that discards the symbol text.
            /// </summary>
            public string SumHorizontalLoadsText(int Precision = 2)
            {
                string SymbolText = "";

                return this.SumHorizontalLoadsText(out SymbolText, Precision);
            }

            public string SumHorizontalLoadsText(out string SymbolText, int Precision = 2, string Symbol = "L")
            {

                SymbolText = "0";

                return Utility.FormatNumber(0, Precision);


            }

            public string SumVerticalLoadsText(int Precision = 2)
            {
                string SymbolText = "";

                return this.SumVerticalLoadsText(out SymbolText, Precision);
            }

            /// <summary>
            /// Builds two matching sums, returning the numbers and giving the symbols through
            /// SymbolText, for every load except moments. Example: load 1 with a negative vertical
            /// component and value 10, then load 2 with a resultant 6, give "[(-10) + 6]" (number
            /// format from Utility.FormatNumber). Both results are empty when only moments exist.
            /// </summary>
            public string SumVerticalLoadsText(out string SymbolText, int Precision = 2, string LoadSymbol = "L", string DistanceSymbol = "d")
            {
                decimal LoadValue = 0;

                decimal LoadVerticalComponent = 0;

                string LoadValueText = "";

                string SubscriptIndexText = "";

                string SvSymbol = "ᵛ";

                SymbolText = "";

                foreach (Load p in this._Loads)
                {
                    if (p.Type != Load.Types.Moment)
                    {
                       

                        SubscriptIndexText = Utility.IndexToSubscript(p.Index);

                        LoadVerticalComponent = p.VerticalComponent();

                        // Spot loads show their Value, UDLs their UDLResultantValue and UVLs their
                        // UVLResultantValue.
                        if (p.IsDistributedLoad == false)
                        {
                            LoadValue = p.Value;
                        }
                        else if (p.Type == Load.Types.UDL)
                        {
                            LoadValue = p.UDLResultantValue();

                        }
                        else
                        {
                            LoadValue = p.UVLResultantValue();

                        }

                        // A negative vertical component wraps the term as "(-…)" both here and in
                        // the value text, so the two strings stay in step.
                        SymbolText = SymbolText + (string.IsNullOrEmpty(SymbolText) ? "" : " + ") + (LoadVerticalComponent < 0 ? "(-" + LoadSymbol + SubscriptIndexText + SvSymbol + ")" : LoadSymbol + SubscriptIndexText + SvSymbol);

                        LoadValueText = LoadValueText + (string.IsNullOrEmpty(LoadValueText) ? "" : " + ") + (LoadVerticalComponent < 0 ? "(-" + Utility.FormatNumber(LoadValue, Precision) + ")" : Utility.FormatNumber(LoadValue, Precision));

                    }
                }

                // Square brackets are used when any term already has parentheses, and round ones
                // otherwise; an empty result stays empty.
                SymbolText = string.IsNullOrEmpty(SymbolText) ? "" : SymbolText.Contains("(") ? "[" + SymbolText + "]" : "(" + SymbolText + ")";

                if (!string.IsNullOrEmpty(LoadValueText))
                {
                    return LoadValueText.Contains("(") ? "[" + LoadValueText + "]" : "(" + LoadValueText + ")"; 

                }
                else
                {
                    return "";
                }


            }



            /// <summary>
            /// Convenience overload that discards the symbol text.
            /// </summary>
            public string SumMomentsAtLeftText(int Precision = 2)
            {
                string SymbolText = "";

                return this.SumMomentsAtLeftText(out SymbolText, Precision);
            }
        }
    }
}
