/*
 * Keeps a reinforced beam's supports, spans and span ends consistent and works out cover
 * requirements as they change. The private Update overloads store a new exposure class, fire
 * rating, span list, load case list, span length or end type. Each one then refreshes what depends
 * on it, in a fixed order: supports first, then dead load, then load cases. A Support refers to
 * the Segment on each side of it. Changing a support's type pushes a matching end type into those
 * segments and then asks the owning Beam for a full UpdateAll. Segment setters call back into the
 * Beam in the same way. Supports, segments and ends save themselves as "÷"-separated fields, and
 * Supports joins its items with "ø". Supports are numbered from 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeamAnalysisLibrary
{
    public partial class Beam
    {

        /// <summary>
        /// Sets the concrete cover from the exposure class and the stored _Fcu, so _Fcu must
        /// already hold the strength before this runs. Only the strengths listed under each class
        /// change _Cover. Any other value, such as 37 under Mild or 55 under any class, leaves the
        /// previous cover in place. Example: Moderate with _Fcu 45 assigns 25, and Severe with _Fcu
        /// 30 falls into the "&lt;= 40" row and assigns 40.
        /// </summary>
        private void Update(EnvironmentalConditions NewEnvironCondition)
        {
            _EnvironmentalCondition = NewEnvironCondition;

            // Each case assigns _Cover outright and can lower it. If this runs after
            // Update(decimal), the fire minimum set there can be replaced, so the call order
            // matters.
            switch (NewEnvironCondition)
            {
                case EnvironmentalConditions.Mild:
                    // Under Mild, strengths up to 30 give 25, and 35, 40, 45 and 50 all give 20.
                    if (_Fcu <= 30)
                        _Cover = Convert.ToDecimal(25);
                    if (_Fcu == 35)
                        _Cover = Convert.ToDecimal(20);
                    if (_Fcu == 40)
                        _Cover = Convert.ToDecimal(20);
                    if (_Fcu == 45)
                        _Cover = Convert.ToDecimal(20);
                    if (_Fcu == 50)
                        _Cover = Convert.ToDecimal(20);
                    break;
                case EnvironmentalConditions.Moderate:
                    // Under Moderate the cover drops as strength rises: up to 35 gives 35, 40
                    // gives 30, 45 gives 25 and 50 gives 20.
                    if (_Fcu <= 35)
                        _Cover = Convert.ToDecimal(35);
                    if (_Fcu == 40)
                        _Cover = Convert.ToDecimal(30);
                    if (_Fcu == 45)
                        _Cover = Convert.ToDecimal(25);
                    if (_Fcu == 50)
                        _Cover = Convert.ToDecimal(20);
                    break;
                case EnvironmentalConditions.Severe:
                    if (_Fcu <= 40)
                        _Cover = Convert.ToDecimal(40);
                    if (_Fcu == 45)
                        _Cover = Convert.ToDecimal(30);
                    if (_Fcu == 50)
                        _Cover = Convert.ToDecimal(25);
                    break;
                case EnvironmentalConditions.VerySevere:
                    // VerySevere repeats the Severe steps with larger values: up to 40 gives 50,
                    // 45 gives 40 and 50 gives 30.
                    if (_Fcu <= 40)
                        _Cover = Convert.ToDecimal(50);
                    if (_Fcu == 45)
                        _Cover = Convert.ToDecimal(40);
                    if (_Fcu == 50)
                        _Cover = Convert.ToDecimal(30);
                    break;
                case EnvironmentalConditions.MostSevere:
                    // MostSevere and Abrasive give 50 for every strength up to 50 and leave the
                    // cover untouched above that.
                    if (_Fcu <= 50)
                        _Cover = Convert.ToDecimal(50);
                    break;
                case EnvironmentalConditions.Abrasive:
                    if (_Fcu <= 50)
                        _Cover = Convert.ToDecimal(50);
                    break;
            }

        }

        /// <summary>
        /// Sets one end type of a span and copies it to the end of the neighbouring span at the
        /// same joint. This keeps the left end of span n equal to the right end of span n-1, and
        /// the right end of span n equal to the left end of span n+1. The bounds checks stop the
        /// copy at the first and last spans. Supports are rebuilt afterwards because they are
        /// derived from end types.
        /// </summary>
        private void Update(int SegmentIndex, Segment.EndTypes NewEndType, Segment.EndDirections EndSide)
        {
            Segment SegmentToUpdate = _Segments[SegmentIndex];

            if (EndSide == Segment.EndDirections.Left)
            {
                SegmentToUpdate.LeftEnd.Type = NewEndType;
                // The first span has no span to its left, so there is no neighbour to copy to.
                if (SegmentIndex > 1)
                    _Segments[SegmentIndex - 1].RightEnd.Type = NewEndType;
            }
            if (EndSide == Segment.EndDirections.Right)
            {
                SegmentToUpdate.RightEnd.Type = NewEndType;
                // The last span has no span to its right, so the copy is skipped there.
                if (SegmentIndex < _Segments.Count)
                    _Segments[SegmentIndex + 1].LeftEnd.Type = NewEndType;
            }

            UpdateSupports();
        }

        /// <summary>
        /// Takes a new span collection and rebuilds everything derived from it. The Supports object
        /// is recreated before UpdateSupports, so no support that points at an old span survives.
        /// Dead load comes next because it is computed per span. Load cases are refreshed last, and
        /// only if any exist, so a beam that is still being built does not fail here.
        /// </summary>
        private void Update(ref Segments Segments)
        {
            // When a new segment object or a change to segments is passed to the beam, we must update all beam supports
            _Segments = Segments;
            _Supports = new Supports(this);
            UpdateSupports();

            // Because dead loading is automatic, we need to update all segemtn dead load properties
            DeadLoad.Update();

            // If the beam already contains some load cases,
            // the update to beam segments must be reflected on member loads of those load cases
            if (_LoadCases != null)
                UpdateLoadcases();
        }

        /// <summary>
        /// Stores the load case collection and at once re-fits its member loads to the current
        /// spans, so load cases can be assigned before or after the spans change.
        /// </summary>
        private void Update(ref Loadcases Loadcases)
        {
            _LoadCases = Loadcases;
            UpdateLoadcases();
        }

        /// <summary>
        /// Raises the cover to the minimum for the required fire rating and never lowers it.
        /// Example: cover 25 with rating 2 becomes 40, while cover 50 with rating 2 stays 50.
        /// Ratings that fall between the rows, such as 0.75 or 2.5, match no test and leave the
        /// cover unchanged.
        /// </summary>
        private void Update(decimal NewFireResistance)
        {
            this._FireResistance = NewFireResistance;

            // Ratings up to 0.5, and exactly 1 and 1.5, all share the same floor of 20.
            if (NewFireResistance <= 0.5m)
            { if (_Cover < 20) _Cover = 20; }

            if (NewFireResistance == 1)
            { if (_Cover < 20) _Cover = 20; }

            if (NewFireResistance == 1.5m)
            { if (_Cover < 20) _Cover = 20; }

            if (NewFireResistance == 2)
            { if (_Cover < 40) _Cover = 40; }

            if (NewFireResistance == 3)
            { if (_Cover < 60) _Cover = 60; }

            // Any rating of 4 or above uses the highest floor of 70.
            if (NewFireResistance >= 4)
            { if (_Cover < 70) _Cover = 70; }
        }

        /// <summary>
        /// Switches one load case in or out of analysis and keeps the active results consistent.
        /// The change only matters when the beam already holds results. A case switched in is
        /// analysed only if it has not been analysed yet. A case switched out either clears all
        /// results, when no other ready case remains, or hands the active slot to the first
        /// remaining ready case.
        /// </summary>
        internal void Update(int LoadcaseIndex, bool UseInAnalysis)
        {
            _LoadCases[LoadcaseIndex].UseInAnalysis = UseInAnalysis;

            // We must also update the analysis
            if (ContainsAnalysisResults)
            {
                // If the loadcase is now ready
                if (_LoadCases[LoadcaseIndex].UseInAnalysis)
                {
                    // If it has not been analyzed, then analyze the now ready load case
                    if (!_LoadCases[LoadcaseIndex].Analysis.IsAnalyzed)
                        _LoadCases[LoadcaseIndex].Analyze();
                }
                // If the loadcase is not ready
                else if (!_LoadCases[LoadcaseIndex].UseInAnalysis)
                {
                    // If the beam does not have at least one more loadcase ready, then clear analysis
                    if (!_LoadCases.ContainsReadyLoadcases())
                        ClearAnalysis();
                    // ..else set the first ready loadcase as the active loadcase
                    else
                        _LoadCases.ActiveLoadcase = _LoadCases.FirstReadyLoadcase();
                }
            }
        }

        /// <summary>
        /// Changes one span's length. The Length setter already calls _Beam.UpdateAll(true, true,
        /// true) when it stores the value. The refreshes that follow then run again against the new
        /// length, in the order supports, dead load, load cases.
        /// </summary>
        private void Update(int SpanIndex, ref decimal NewLength)
        {
            _Segments[SpanIndex].Length = NewLength;

            // Because supports depend on the length of beam segments, update supports
            UpdateSupports();

            // Because dead loading is automatic, we need to update all segemtn dead load properties
            DeadLoad.Update();

            // Because member loads are dependent on lenght of the segment
            // we need to update all member loads of all loadcases to keep their locations to their respective segments
            UpdateLoadcases();
        }

        /// <summary>
        /// Represents a support at a joint between up to two spans. A support with only one
        /// neighbouring span sits at an end of the beam. That is the case that decides whether it
        /// may be Fixed, may be deleted, and which span is treated as primary.
        /// </summary>
        public class Support
        {

            /// <summary>
            /// This is the position in the owning Supports collection, counted from 1. It is set
            /// through SetIndex by Supports.UpdateIndices, not by the public constructor.
            /// </summary>
            private int _Index;
            private decimal _PointOnBeam;
            private Types _Type;
            private Directions _Direction = Directions.North;
            private Segment _SegmentOnLeft;
            private Segment _SegmentOnRight;
            private string _Tag = "";

            public Support()
            { }
            /// <summary>
            /// The Index argument is not assigned here, so _Index stays 0 until SetIndex runs.
            /// Supports.Add calls UpdateIndices right after construction for that reason.
            /// </summary>
            public Support(Types Type, decimal PointOnBeam, Directions Direction, Segment SegmentOnLeft = null, Segment SegmentOnRight = null, int Index = 0, string Tag = "")
            {
                this._Type = Type;
                this._PointOnBeam = PointOnBeam;
                this._Direction = Direction;
                this._SegmentOnLeft = SegmentOnLeft;
                this._SegmentOnRight = SegmentOnRight;
                this._Tag = Tag;
            }
            /// <summary>
            /// Needs the Beam because the stored data refers to spans by index, and those indices
            /// are resolved through Beam.BeamSegments.
            /// </summary>
            internal Support(Beam Beam, string DataSource)
            {
                this.FromString(Beam, DataSource);
            }
            ~Support()
            {
                _SegmentOnLeft = null;
                _SegmentOnRight = null;
            }

            public int Index
            {
                get
                {
                    return _Index;
                }
                private set
                {
                    _Index = value;
                }
            }
            public decimal PointOnBeam
            {
                get
                {
                    return _PointOnBeam;
                }
                private set
                {
                    _PointOnBeam = value;
                }
            }
            public Segment SegmentOnLeft
            {
                get
                {
                    return _SegmentOnLeft;
                }
                private set
                {
                    _SegmentOnLeft = value;
                }
            }
            public Segment SegmentOnRight
            {
                get
                {
                    return _SegmentOnRight;
                }
                private set
                {
                    _SegmentOnRight = value;
                }
            }
            public Types Type
            {
                get
                {
                    return _Type;
                }
                // An invalid type is ignored silently. A valid one first rewrites the adjacent
                // span ends to match and then triggers a full beam refresh, so one assignment can
                // re-run supports, dead load and load cases.
                set
                {
                    if (IsSupportTypeChangeValid(value))
                    {
                        _Type = value;
                        UpdateAffectedEnds(value);
                        FindBeam().UpdateAll(true, true, true);
                    }
                }
            }
            public Directions Direction
            {
                get
                {
                    return _Direction;
                }
                set
                {
                    _Direction = value;
                }
            }
            public string Tag
            {
                get
                {
                    return _Tag;
                }
                set
                {
                    _Tag = value;
                }
            }
            public string TypeName
            {
                get
                {
                    // Types.None has no case here, so a support of that type shows an empty name.
                    switch (_Type)
                    {
                        case Types.Pin:
                            return "Pin";
                        case Types.Roller:
                            return "Roller";
                        case Types.Fixed:
                            return "Fixed";
                        default:
                            return "";
                    }
                }
            }
            public string DirectionName
            {
                get
                {
                    switch (_Direction)
                    {
                        case Directions.East:
                            return "East";
                        case Directions.North:
                            return "North";
                        case Directions.South:
                            return "South";
                        case Directions.West:
                            return "West";
                        default:
                            return "";
                    }
                }
            }
            public string SegmentOnLeftName
            {
                get
                {
                    if (_SegmentOnLeft != null)
                        return _SegmentOnLeft.Name();
                    else
                        return "(None)";
                }
            }
            public string SegmentOnRightName
            {
                get
                {
                    if (_SegmentOnRight != null)
                        return _SegmentOnRight.Name();
                    else
                        return "(None)";
                }
            }
            /// <summary>
            /// The first support has its span on the right, and every other support takes the span
            /// on its left. At the first support the span on the left is null.
            /// </summary>
            public Segment PrimarySegment
            {
                get
                {
                    if (_Index == 1)
                        return _SegmentOnRight;
                    else
                        return _SegmentOnLeft;
                }
            }
            /// <summary>
            /// Uses the same rule as PrimarySegment and reads that span's end at this joint. The
            /// chosen span must not be null.
            /// </summary>
            public Segment.EndTypes PrimarySegmentEndType
            {
                get
                {
                    if (_Index == 1)
                        return _SegmentOnRight.LeftEnd.Type;
                    else
                        return _SegmentOnLeft.RightEnd.Type;
                }
            }

            /// <summary>
            /// Cycles through Fixed (1), Pin (2) and Roller (3), wrapping from 3 back to 1 and
            /// skipping any type that IsSupportTypeChangeValid rejects. None is never chosen.
            /// Example: an interior Roller moves to 1, Fixed, which is rejected, and then to 2,
            /// Pin. Pin passes every branch of the validity check, so the loop ends within three
            /// steps.
            /// </summary>
            public void ToggleType()
            {
                var NewType = this.Type;
                var NewTypeInt = (int)this.Type;
                do
                {
                    NewTypeInt = NewTypeInt + 1;
                    if (NewTypeInt > 3)
                        NewTypeInt = 1;
                    NewType = (Types)NewTypeInt;
                }
                while (IsSupportTypeChangeValid(NewType) == false);

                this.Type = NewType;
            }

            /// <summary>
            /// Only a support with exactly one neighbouring span, meaning one at a beam end, can be
            /// deleted.
            /// </summary>
            public bool CanDelete()
            {
                if (_SegmentOnRight != null && _SegmentOnLeft == null)
                    return true;
                else if (_SegmentOnLeft != null && _SegmentOnRight == null)
                    return true;

                return false;
            }
            /// <summary>
            /// Deletion does not remove this object from Supports. It sets the adjacent span end to
            /// Free and lets UpdateAll rebuild the supports from the end types.
            /// </summary>
            public void Delete()
            {
                if (!CanDelete())
                    return;

                UpdateAffectedEnds(Types.None);
                FindBeam().UpdateAll(true, true, true);
            }

            // User may directly toggle support type via graphcal interface
            // But this may cause a cantilever beam to be created
            public bool IsSupportTypeChangeValid(Types NewType)
            {
                // First support, with a span only on its right. It may become any type, Fixed
                // included, except None when it is the only support on the beam.
                if (_SegmentOnRight != null && _SegmentOnLeft == null)
                {
                    if (_SegmentOnRight.Beam.BeamSupports.Count == 1 && NewType == Types.None)
                        return false;

                    return true;
                }
                else if (_SegmentOnLeft != null && _SegmentOnRight == null)
                {
                    if (_SegmentOnLeft.Beam.BeamSupports.Count == 1 && NewType == Types.None)
                        return false;

                    return true;
                }
                else if (NewType != Types.Fixed && NewType != Types.None)
                    return true;

                return false;
            }

            public string Name(string Appendix = "Support")
            {
                // The label is the index passed through Utility.FormatCount followed by the
                // appendix, so it changes whenever the supports are renumbered.
                return BeamAnalysisLibrary.Utility.FormatCount(_Index) + " " + Appendix;
            }

            /// <summary>
            /// Formatter receives LengthFormat and the position and returns the text for the
            /// position. Missing spans show as "None", not the "(None)" used by the name
            /// properties.
            /// </summary>
            public string Details(Func<int, decimal, string> Formatter, int LengthFormat = 0)
            {
                var SegmentOnLeftString = "None";
                var SegmentOnRightString = "None";
                if (_SegmentOnLeft != null)
                    SegmentOnLeftString = _SegmentOnLeft.Name();
                if (_SegmentOnRight != null)
                    SegmentOnRightString = _SegmentOnRight.Name();

                return
                    "Position = " + Formatter(LengthFormat, PointOnBeam) +
                    " (Span on Left = " + SegmentOnLeftString +
                    ", Span on Right = " + SegmentOnRightString + ")";
            }
            /// <summary>
            /// Reads the end moment at this joint from the span results. It prefers the span on the
            /// left, taken at its right end at distance Length, and falls back to the span on the
            /// right at distance 0. With neither span it returns a default InternalForce.
            /// </summary>
            public Analysis.InternalForce DesignMoment()
            {
                Analysis.InternalForce Result = new Analysis.InternalForce();

                if (this.SegmentOnLeft != null)
                    Result = new Analysis.InternalForce(this.SegmentOnLeft.RightEnd.Moment, this.SegmentOnLeft.Length, this.SegmentOnLeft.EndPoint, this.SegmentOnLeft);

                else if (this.SegmentOnRight != null)
                    Result = new Analysis.InternalForce(this.SegmentOnRight.LeftEnd.Moment, 0, this.SegmentOnRight.StartPoint, this.SegmentOnRight);

                return Result;
            }
            public string ToString()
            {
                // A value of -1 marks a missing span. FromString treats any index of 0 or below as
                // none.
                var SegmentOnLeftIndex = -1;
                var SegmentOnRightIndex = -1;
                if (_SegmentOnLeft != null)
                    SegmentOnLeftIndex = _SegmentOnLeft.Index;
                if (_SegmentOnRight != null)
                    SegmentOnRightIndex = _SegmentOnRight.Index;

                // The field order here is index, position, type, left span, right span, direction,
                // tag. FromString reads the fields back by the same positions, so the two must
                // change together.
                List<string> StringList = new List<string>();
                StringList.Add(this._Index.ToString());
                StringList.Add(this._PointOnBeam.ToString());
                StringList.Add(((int)this._Type).ToString());
                StringList.Add(SegmentOnLeftIndex.ToString());
                StringList.Add(SegmentOnRightIndex.ToString());
                StringList.Add(((int)this._Direction).ToString());
                StringList.Add((this._Tag).ToString());

                return Utility.ListToString(StringList, "÷");
            }
            public void FromString(Beam Beam, string DataSource)
            {
                int SegmentOnLeftIndex = -1;
                int SegmentOnRightIndex = -1;

                // Spans are looked up by their stored index through Beam.BeamSegments. The beam's
                // spans must therefore be loaded before its supports are parsed.
                List<string> StringList = Utility.ListFromString(DataSource, "÷");

                _Index = int.Parse(StringList[0]);
                _PointOnBeam = decimal.Parse(StringList[1]);
                _Type = (Types)int.Parse(StringList[2]);
                SegmentOnLeftIndex = int.Parse(StringList[3]);
                SegmentOnRightIndex = int.Parse(StringList[4]);
                _Direction = (Directions)int.Parse(StringList[5]);
                _Tag = StringList[6];

                if (SegmentOnLeftIndex > 0)
                    _SegmentOnLeft = Beam.BeamSegments[SegmentOnLeftIndex];
                if (SegmentOnRightIndex > 0)
                    _SegmentOnRight = Beam.BeamSegments[SegmentOnRightIndex];
            }

            internal void SetIndex(int Index)
            {
                _Index = Index;
            }
            /// <summary>
            /// Maps the support type onto the span end or ends it touches. An interior support sets
            /// both sides to the same end type, which keeps the joint consistent. At least one
            /// neighbouring span must be set.
            /// </summary>
            internal void UpdateAffectedEnds(Types NewType)
            {
                if (_SegmentOnRight != null && _SegmentOnLeft == null)
                    _SegmentOnRight.LeftEnd.UpdateType(ToSegmentEndType(NewType));
                else if (_SegmentOnLeft != null && _SegmentOnRight == null)
                    _SegmentOnLeft.RightEnd.UpdateType(ToSegmentEndType(NewType));
                else
                {
                    _SegmentOnLeft.RightEnd.UpdateType(ToSegmentEndType(NewType));
                    _SegmentOnRight.LeftEnd.UpdateType(ToSegmentEndType(NewType));
                }
            }
            internal Segment.EndTypes ToSegmentEndType(Support.Types SourceType)
            {
                // Any value not listed falls back to Free, the same as None.
                var result = Segment.EndTypes.Free;
                switch (SourceType)
                {
                    case Types.None:
                        result = Segment.EndTypes.Free;
                        break;
                    case Types.Fixed:
                        result = Segment.EndTypes.Fixed;
                        break;
                    case Types.Pin:
                        result = Segment.EndTypes.Pinned;
                        break;
                    case Types.Roller:
                        result = Segment.EndTypes.Roller;
                        break;
                }
                return result;
            }
            /// <summary>
            /// The beam is reached through a neighbouring span, because a support holds no
            /// reference to its beam. At least one span must be set.
            /// </summary>
            internal Beam FindBeam()
            {
                if (_SegmentOnLeft != null)
                    return _SegmentOnLeft.Beam;
                else
                    return _SegmentOnRight.Beam;
            }

            /// <summary>
            /// Numbering starts at 1, and the number is what gets saved.
            /// </summary>
            public enum Directions
            {
                North = 1,
                South,
                East,
                West
            }
            /// <summary>
            /// The numbers are saved by ToString, and ToggleType depends on Fixed, Pin and Roller
            /// being 1 to 3. Reordering these members changes both saved data and the toggle order.
            /// </summary>
            public enum Types
            {
                None = 0,
                Fixed,
                Pin,
                Roller
            }
        }

        /// <summary>
        /// Holds a beam's supports in order and exposes them by 1-based position, matching
        /// Support.Index.
        /// </summary>
        public class Supports : System.Collections.IEnumerable
        {

            private Beam _Beam;
            private List<Support> _Supports;

            public Supports(Beam Beam)
            {
                _Beam = Beam;
                this._Supports = new List<Support>();
            }
            internal Supports(Beam Beam, string DataSource)
            {
                this.FromString(Beam, DataSource);
            }
            ~Supports()
            {
                _Supports = null;
                _Beam = null;
            }

            public Support this[int Index]
            {
                // Position 1 maps to list slot 0. Position 0 or Count + 1 makes the List throw
                // ArgumentOutOfRangeException.
                get
                {
                    return _Supports[Index - 1];
                }
            }
            public int Count
            {
                get
                {
                    return _Supports.Count;
                }
            }
            public System.Collections.IEnumerator GetEnumerator()
            {
                return _Supports.GetEnumerator();
            }
            /// <summary>
            /// The new support goes to the end of the list, and the whole list is renumbered so its
            /// Index becomes Count.
            /// </summary>
            internal Support Add(Support.Types Type, Support.Directions Direction, decimal PointOnBeam = 0, Segment SegmentOnLeft = null, Segment SegmentOnRight = null, string Tag = "")
            {
                var support = new Support(Type, PointOnBeam, Direction, SegmentOnLeft, SegmentOnRight, _Supports.Count() + 1, Tag);
                _Supports.Add(support);
                UpdateIndices();
                return support;
            }
            /// <summary>
            /// Index is 1-based, like the indexer. Every support after the removed one shifts down
            /// by one through UpdateIndices.
            /// </summary>
            internal void Remove(int Index)
            {
                _Supports.Remove(_Supports[Index - 1]);
                UpdateIndices();
            }
            internal void RemoveAll()
            {
                _Supports.Clear();
            }

            /// <summary>
            /// Builds names from the count alone, as "Support 1", "Support 2" and so on. It does
            /// not use Utility.FormatCount, so these can differ from Support.Name.
            /// </summary>
            public List<string> GenerateSupportNames(string Prefix = "Support")
            {
                List<string> ListOfSpanNames = new List<string>();

                for (int i = 1; i <= Count; i++)
                    ListOfSpanNames.Add(Prefix + " " + i);

                return ListOfSpanNames;
            }
            /// <summary>
            /// Returns the support moment with the largest magnitude. The first support seeds the
            /// search, and a later one replaces it only if strictly larger. Example: moments -40,
            /// 25 and 40 return the -40 entry, because 40 is not greater than 40. An empty
            /// collection returns a default InternalForce.
            /// </summary>
            public Analysis.InternalForce CriticalDesignMoment()
            {
                var Initilized = false;
                Decimal Moment = default(decimal);
                Analysis.InternalForce CriticalSection = new Analysis.InternalForce();

                foreach (Support support in _Supports)
                {
                    if (!Initilized)
                    {
                        CriticalSection = support.DesignMoment();
                        Moment = Math.Abs(CriticalSection.Value);
                        Initilized = true;
                    }
                    else if (Initilized)
                    {
                        if (Math.Abs(support.DesignMoment().Value) > Moment)
                        {
                            CriticalSection = support.DesignMoment();
                            Moment = Math.Abs(CriticalSection.Value);
                        }
                    }
                }

                return CriticalSection;
            }
            /// <summary>
            /// Adds up the reactions each support provides: Pin 2, Roller 1, Fixed 3 and None 0.
            /// Example: Fixed, Pin and Roller give 3 + 2 + 1 = 6.
            /// </summary>
            public int TotalReactiveForces()
            {
                int Result = 0;
                int TempResult = 0;

                foreach (Support support in _Supports)
                {
                    switch (support.Type)
                    {
                        case Support.Types.Pin:
                            TempResult = 2;
                            break;
                        case Support.Types.Roller:
                            TempResult = 1;
                            break;
                        case Support.Types.Fixed:
                            TempResult = 3;
                            break;
                        default:
                            TempResult = 0;
                            break;
                    }
                    Result = Result + TempResult;
                }

                return Result;
            }

            public bool IsSegmentConnected(int SegmentIndex, int SupportIndex)
            {
                bool SegmentConnected = false;
                SegmentConnected = false;
                // Unlike this[], _Supports is read directly here, so SupportIndex is 0-based.
                if (_Supports[SupportIndex].SegmentOnLeft != null)
                    SegmentConnected = (_Supports[SupportIndex].SegmentOnLeft.Index == SegmentIndex);
                // The span on the right is checked only when the span on the left did not match.
                if (!SegmentConnected && _Supports[SupportIndex].SegmentOnRight != null)
                    SegmentConnected = (_Supports[SupportIndex].SegmentOnRight.Index == SegmentIndex);
                return SegmentConnected;
            }

            /// <summary>
            /// Matches the position by exact decimal equality and returns the first hit, or null
            /// when no support stands at that position.
            /// </summary>
            public Support SupportAtPoint(decimal PointOnBeam)
            {
                Support Result = null;

                foreach (Support support in _Supports)
                {
                    if (support.PointOnBeam == PointOnBeam)
                    {
                        Result = support;
                        break;
                    }
                }

                return Result;
            }
            /// <summary>
            /// A segment's left end stands at the support that has the segment on its right, so with
            /// Left the segment is matched against each support's SegmentOnRight, and with Right
            /// against SegmentOnLeft.
            /// </summary>
            public Support SupportAtSegmentEnd(int SegmentIndex, Segment.EndDirections SegmentEnd)
            {
                // Stays null when no support touches that end, such as the free end of a
                // cantilever.
                Support Result = null;

                foreach (Support support in _Supports)
                {
                    if (SegmentEnd == Segment.EndDirections.Right && support.SegmentOnLeft != null)
                    {
                        if (SegmentIndex != support.SegmentOnLeft.Index)
                            continue;
                        Result = support;
                        break;
                    }
                    if (SegmentEnd == Segment.EndDirections.Left && support.SegmentOnRight != null)
                    {
                        if (SegmentIndex != support.SegmentOnRight.Index)
                            continue;
                        Result = support;
                        break;
                    }
                }

                return Result;
            }
            public int SupportTypeCount(Support.Types SupportType)
            {
                int Result = 0;
                foreach (Support support in _Supports)
                {
                    if (support.Type == SupportType)
                        Result = Result + 1;
                }
                return Result;
            }

            /// <summary>
            /// Supports are separated by "ø" while each support uses "÷" inside, so the two
            /// separators must stay different for FromString to split them back.
            /// </summary>
            public string ToString()
            {
                List<string> StringList = new List<string>();
                foreach (Support support in _Supports)
                    StringList.Add(support.ToString());
                return Utility.ListToString(StringList, "ø");
            }
            /// <summary>
            /// Indices are taken from the saved strings and are not renumbered, and the beam's
            /// spans must already be loaded for the span lookups.
            /// </summary>
            public void FromString(Beam Beam, string DataSource)
            {
                List<string> SourceList = Utility.ListFromString(DataSource, "ø");

                _Beam = Beam;
                _Supports = new List<Support>();

                foreach (string Source in SourceList)
                    _Supports.Add(new Support(Beam, Source));
            }

            /// <summary>
            /// Renumbers from 1 in list order, so after an add or remove the Index values are again
            /// 1 to Count with no gaps.
            /// </summary>
            private void UpdateIndices()
            {
                int i = 0;
                foreach (Support s in _Supports)
                {
                    i += 1;
                    s.SetIndex(i);
                }
            }
        }

        public partial class Segment
        {
            private int _Index;
            private Types _Type = Types.ExternalLeft;
            private decimal _Start;
            private decimal _Length;
            private End _LeftEnd;
            private End _RightEnd;
            private decimal _MidspanMoment;
            private decimal _YoungsModulus = 1;
            private decimal _MomentOfInertia = 1;
            private decimal _CrossSectionalArea = 1;
            private Beam _Beam;
            private string _Tag = "";

            public Segment()
            { }
            public Segment(Beam Beam, int Index, Types Type, decimal Start, decimal Length, ref End LeftEnd, ref End RightEnd, ref Loads Loading, decimal MidspanMoment = 0, decimal YoungsModulus = 0, decimal CrossSectionalArea = 0, decimal MomentOfInertia = 0, string Tag = "")
            {
                this._Beam = Beam;
                this._Index = Index;
                this._Type = Type;
                this._Start = Start;
                this._Length = Length;
                this._LeftEnd = LeftEnd;
                this._RightEnd = RightEnd;
                this._MidspanMoment = MidspanMoment;
                this._YoungsModulus = YoungsModulus;
                this._MomentOfInertia = MomentOfInertia;
                this._CrossSectionalArea = CrossSectionalArea;
                this._Tag = Tag;
            }
            internal Segment(Beam Beam, string DataSource)
            {
                this.FromString(Beam, DataSource);
            }
            ~Segment()
            {
                this._Beam = null;
            }

            public Beam Beam
            {
                get
                {
                    return _Beam;
                }
                internal set
                {
                    _Beam = value;
                }
            }
            public int Index
            {
                get
                {
                    return _Index;
                }
                internal set
                {
                    _Index = value;
                }
            }
            public Types Type
            {
                get
                {
                    return _Type;
                }
                internal set
                {
                    _Type = value;
                }
            }
            public string TypeName
            {
                get
                {
                    switch (_Type)
                    {
                        case Types.ExternalLeft:
                            return "External Span (On Left)";
                        case Types.ExternalRight:
                            return "External Span (On Right)";
                        case Types.Internal:
                            return "Internal Span";
                        default:
                            return "";
                    }
                }
            }
            public decimal StartPoint
            {
                get
                {
                    return _Start;
                }
                internal set
                {
                    _Start = value;
                }
            }
            public decimal EndPoint
            {
                // End position is derived, not stored. Example: start 4 and length 6 give 10.
                get
                {
                    return _Start + _Length;
                }
            }
            public decimal Length
            {
                get
                {
                    return _Length;
                }
                // Change to this could cause changes to sections of all loadcases
                // as well as the beam indeterminacy
                set
                {
                    // Storing a new length runs a full beam refresh at once, so spans, supports
                    // and load cases all follow this one assignment.
                    _Length = value;
                    _Beam.UpdateAll(true, true, true);
                }
            }
            public End LeftEnd
            {
                get
                {
                    return _LeftEnd;
                }
                set
                {
                    // Supports are derived from span ends, so assigning a new End object rebuilds
                    // the beam's supports.
                    _LeftEnd = value;
                    // Because support locations depend on the ends and end types of spans,
                    // we need to update supports
                    _Beam.UpdateSupports();
                }
            }
            public End RightEnd
            {
                get
                {
                    return _RightEnd;
                }
                set
                {
                    _RightEnd = value;
                    // Because support locations depend on the ends and end types of spans,
                    // we need to update supports
                    _Beam.UpdateSupports();
                }
            }
            public decimal MidspanMoment
            {
                get
                {
                    return _MidspanMoment;
                }
                set
                {
                    _MidspanMoment = value;
                }
            }
            public decimal YoungsModulus
            {
                get
                {
                    return _YoungsModulus;
                }
                set
                {
                    _YoungsModulus = value;
                }
            }
            public decimal MomentOfInertia
            {
                get
                {
                    return _MomentOfInertia;
                }
                set
                {
                    _MomentOfInertia = value;
                }
            }
            public decimal CrossSectionalArea
            {
                get
                {
                    return _CrossSectionalArea;
                }
                set
                {
                    _CrossSectionalArea = value;
                }
            }
            public string Tag
            {
                get
                {
                    return _Tag;
                }
                set
                {
                    _Tag = value;
                }
            }
            public bool UserDefinedFlexuralStiffness
            {
                get
                {
                    if (_YoungsModulus != 1 |
                        _MomentOfInertia != 1)
                        return true;
                    else
                        return false;
                }
            }
            public bool ContainsFreeEnd
            {
                get
                {
                    // Both ends must be set, because each is dereferenced.
                    if (_LeftEnd.Type == EndTypes.Free |
                        _RightEnd.Type == EndTypes.Free)
                        return true;
                    else
                        return false;
                }
            }

            public string Name(string Appendix = "Span")
            {
                return BeamAnalysisLibrary.Utility.FormatCount(_Index) + " " + Appendix;
            }
            /// <summary>
            /// Resets the midspan result and each end's results. The length, end types and
            /// stiffness stay as they are.
            /// </summary>
            public void ClearAnalysis()
            {
                this._MidspanMoment = 0;
                this._LeftEnd.Clear();
                this._RightEnd.Clear();
            }

            /// <summary>
            /// Both ends of the span are excluded. Example: for a span from 4 to 10, the points 4
            /// and 10 return false and 7 returns true.
            /// </summary>
            public bool IsPointInSegment(decimal PointOnBeam)
            {
                if (PointOnBeam <= this.StartPoint)
                    return false;
                if (PointOnBeam >= this.EndPoint)
                    return false;
                return true;
            }

            public string ToString()
            {
                // The field order must match the positions FromString reads. Each end is written
                // through End.ToString into a single field.
                List<string> StringList = new List<string>();
                StringList.Add(this._Index.ToString());
                StringList.Add(((int)this._Type).ToString());
                StringList.Add(this._Start.ToString());
                StringList.Add(this._Length.ToString());
                StringList.Add(this._LeftEnd.ToString());
                StringList.Add(this._RightEnd.ToString());
                StringList.Add(this._MidspanMoment.ToString());
                StringList.Add(this._YoungsModulus.ToString());
                StringList.Add(this._MomentOfInertia.ToString());
                StringList.Add(this._CrossSectionalArea.ToString());
                StringList.Add((this._Tag).ToString());

                return Utility.ListToString(StringList, "÷");
            }
            public void FromString(Beam Beam, string DataSource)
            {
                this._Beam = Beam;

                List<string> StringList = Utility.ListFromString(DataSource, "÷");

                _Index = int.Parse(StringList[0]);
                _Type = (Types)int.Parse(StringList[1]);
                _Start = decimal.Parse(StringList[2]);
                _Length = decimal.Parse(StringList[3]);
                // Each End is rebuilt with this span as its owner, so ends never point at a
                // different span after loading.
                _LeftEnd = new End(this, StringList[4]);
                _RightEnd = new End(this, StringList[5]);
                _MidspanMoment = decimal.Parse(StringList[6]);
                _YoungsModulus = decimal.Parse(StringList[7]);
                _MomentOfInertia = decimal.Parse(StringList[8]);
                _CrossSectionalArea = decimal.Parse(StringList[9]);
                _Tag = StringList[10];
            }

            /// <summary>
            /// Assigns every field directly and skips the Length and end setters. No supports, dead
            /// load or load cases are refreshed, so the caller must refresh afterwards. Area comes
            /// before inertia in the signature.
            /// </summary>
            internal void Update(int Index, Types Type, decimal Start, decimal Length, ref End LeftEnd, ref End RightEnd, decimal MidspanMoment = 0, decimal YoungsModulus = 0, decimal CrossSectionalArea = 0, decimal MomentOfInertia = 0, string Tag = "")
            {
                this._Index = Index;
                this._Type = Type;
                this._Start = Start;
                this._Length = Length;
                this._LeftEnd = LeftEnd;
                this._RightEnd = RightEnd;
                this._MidspanMoment = MidspanMoment;
                this._YoungsModulus = YoungsModulus;
                this._MomentOfInertia = MomentOfInertia;
                this._CrossSectionalArea = CrossSectionalArea;
                this._Tag = Tag;
            }

            /// <summary>
            /// Decides whether an end type is allowed at one end of this span. OtherEnd is used
            /// only when the beam has a single span. Otherwise the span's position type decides.
            /// </summary>
            internal bool IsEndValid(EndTypes CheckEnd, EndDirections CheckEndAt, EndTypes OtherEnd, int SpansInBeam)
            {
                bool Result = false;

                if (SpansInBeam == 1)
                {
                    // For a single span, rejected pairs are Free opposite anything but Fixed, and
                    // Roller opposite Roller. Example: Fixed with Free is a valid cantilever,
                    // Pinned with Roller is valid, and Roller with Roller is rejected.
                    if (CheckEnd == EndTypes.Free && OtherEnd != EndTypes.Fixed ||
                        (CheckEnd != EndTypes.Fixed && OtherEnd == EndTypes.Free) ||
                        (CheckEnd == OtherEnd && CheckEnd == EndTypes.Roller) ||
                        (CheckEnd == OtherEnd && CheckEnd == EndTypes.Free))
                    {
                        Result = false;
                    }
                    else
                    {
                        Result = true;
                    }
                }
                else if (this.Type == Types.ExternalLeft && CheckEndAt == EndDirections.Left ||
                    this.Type == Types.ExternalLeft && CheckEndAt == EndDirections.Right && CheckEnd != EndTypes.Fixed && CheckEnd != EndTypes.Free ||
                    this.Type == Types.ExternalRight && CheckEndAt == EndDirections.Right ||
                    this.Type == Types.ExternalRight && CheckEndAt == EndDirections.Left && CheckEnd != EndTypes.Fixed && CheckEnd != EndTypes.Free ||
                    this.Type == Types.Internal && CheckEnd <= EndTypes.Roller ||
                    this.Type == Types.Internal && CheckEnd != EndTypes.Free)
                {
                    Result = true;
                }
                else
                {
                    Result = false;
                }

                return Result;
            }
            internal void SetIndex(int Index)
            {
                _Index = Index;
            }

            public partial class End
            {
                private Segment _OfSegment;
                /// <summary>
                /// A new End defaults to a pinned left end with zero moment and shear.
                /// </summary>
                private EndTypes _Type = EndTypes.Pinned;
                private EndDirections _Direction = EndDirections.Left;
                private decimal _Moment;
                private decimal _Shear;

                public End(Segment OfSegment, EndTypes Type, EndDirections Direction, decimal Moment = 0, decimal Shear = 0)
                {
                    _OfSegment = OfSegment;
                    _Type = Type;
                    _Direction = Direction;
                    _Moment = Moment;
                    _Shear = Shear;
                }
                internal End(Segment OfSegment, string DataSource)
                {
                    this.FromString(OfSegment, DataSource);
                }
                ~End()
                {
                    _OfSegment = null;
                }

                public Segment OfSegment
                {
                    get
                    {
                        return _OfSegment;
                    }
                    internal set
                    {
                        _OfSegment = value;
                    }
                }
                public EndTypes Type
                {
                    get
                    {
                        return _Type;
                    }
                    set
                    {
                        // After the type is stored, UpdateAffectedEnds runs. Setting Type
                        // therefore has effects beyond this field.
                        _Type = value;
                        UpdateAffectedEnds();
                    }
                }
                /// <summary>
                /// Has no setter, so which side an end belongs to is fixed once it is constructed
                /// or loaded.
                /// </summary>
                public EndDirections Direction
                {
                    get
                    {
                        return _Direction;
                    }
                }
                public decimal Moment
                {
                    get
                    {
                        return _Moment;
                    }
                    set
                    {
                        _Moment = value;
                    }
                }
                public decimal Shear
                {
                    get
                    {
                        return _Shear;
                    }
                    set
                    {
                        _Shear = value;
                    }
                }

                public string Name
                {
                    get
                    {
                        // Any value without a case here, None included, gives an empty name.
                        switch (Type)
                        {
                            case EndTypes.Fixed:
                                return "Fixed";
                            case EndTypes.Pinned:
                                return "Pinned";
                            case EndTypes.Roller:
                                return "Roller";
                            case EndTypes.Free:
                                return "Free";
                            case EndTypes.OnMember:
                                return "On Member";
                            default:
                                return "";
                        }
                    }
                }
            }
        }
    }
}
