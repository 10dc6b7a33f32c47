/*
 * Holds the enumerations for load kinds and directions, and the placement of one load on a beam
 * segment, kept by LoadOrientation. Positions are measured from the left end of the segment in
 * OnSpan, and distributed loads also carry a length in _Span. Defaults and span changes are
 * written directly and then passed to the owning loadcase's ValidateLoading. The Validate...Change
 * methods check a proposed value against the segment and the loadcase's other loads, and store it
 * only when every check passes. ToString and FromString turn the placement into a "≠"-separated
 * text record and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeamAnalysisLibrary
{
    public partial class Beam
    {
        public partial class Load
        {
            /// <summary>
            /// Values are grouped in numeric ranges: 0 to 2 for rotation, 11 and 12 for vertical,
            /// 20 and 21 for horizontal. ToString writes these numbers, so renumbering a member
            /// changes how existing records read back.
            /// </summary>
            public enum Directions
            {
                Other,
                Clockwise,
                AntiClockwise,
                Up = 11,
                Down,
                Left = 20,
                Right
            }

            /// <summary>
            /// Numbering starts at 1, so default(Types) is 0 and matches no member; UDL follows as
            /// 2, Moment as 3 and UVL as 4. These numbers are what Loads.GenerateLoadNames passes
            /// to its format callback.
            /// </summary>
            public enum Types
            {
                PointLoad = 1,
                UDL,
                Moment,
                UVL
            }

            public partial class LoadOrientation
            {
                /// <summary>
                /// Sets the placement a load of NewType starts with. With Reset every position is
                /// overwritten; without it only a start outside the segment is replaced, so an
                /// in-range position survives a type change. In each branch Direction and
                /// InclineAngle are always overwritten. Example on a 6-long segment without Reset:
                /// a point load at 8 moves to 3, while one at 2 stays at 2.
                /// </summary>
                public void UpdateToDefault(Load.Types NewType, bool Reset = false)
                {
                   
                        if (NewType == Types.PointLoad)
                        {

                            if (Reset)
                            {
                                _DistanceFromLeft = OnSpan.Length / 2;

                            }
                            else if (_DistanceFromLeft < 0 || _DistanceFromLeft > OnSpan.Length)
                            {
                                _DistanceFromLeft = OnSpan.Length / 2;

                            }

                            Direction = Directions.Down;

                            // A point load starts at 90°, while distributed loads and moments
                            // below start at 0°.
                            InclineAngle = 90;
                        }
                        else if (NewType == Types.UDL || NewType == Types.UVL)
                        {

                            if (Reset)
                            {
                                _DistanceFromLeft = 0;

                                _Span = OnSpan.Length;
                            }
                            else
                            {
                                if (_DistanceFromLeft < 0 || _DistanceFromLeft > OnSpan.Length)
                                {
                                    _DistanceFromLeft = 0;

                                }

                                // A zero length counts as unset and is filled with the rest of the
                                // segment: a start of 2 on a 6-long segment gives a span of 4. A
                                // non-zero span is kept as it is, even when start plus span passes
                                // the segment end.
                                if (_Span == 0)
                                {
                                    _Span = OnSpan.Length - _DistanceFromLeft;

                                }
                            }


                            InclineAngle = 0;

                            Direction = Directions.Down;
                        }
                        else if (NewType == Types.Moment)
                        {
                            if (Reset)
                            {

                                _DistanceFromLeft = OnSpan.Length / 2;
                            }
                            else if (_DistanceFromLeft < 0 || _DistanceFromLeft > OnSpan.Length)
                            {
                                _DistanceFromLeft = OnSpan.Length / 2;

                            }



                            Direction = Directions.Clockwise;

                            InclineAngle = 0;
                        }
                    

                    // Runs after whichever branch was taken, so the loadcase re-checks the whole
                    // loading with the new values already in place.
                    OfLoad.OfLoadcase.ValidateLoading();
                }

                /// <summary>
                /// Only the segment reference changes. Distance and span keep their numbers and are
                /// read relative to the new segment when the loadcase validates.
                /// </summary>
                public void UpdateToSpanChange(Segment NewSpan)
                {
                    OnSpan = NewSpan;


                    OfLoad.OfLoadcase.ValidateLoading();
                }

                /// <summary>
                /// The checks run in order. The first failure sets NoticeMessage and returns false,
                /// leaving _DistanceFromLeft unchanged; only a value that passes every check is
                /// stored. NoticeMessage is empty on success.
                /// </summary>
                public bool ValidateDistanceFromLeftChange(decimal NewValue, out string NoticeMessage)
                {
                    NoticeMessage = "";

                    if (NewValue < 0 || NewValue > OnSpan.Length)
                    {
                        NoticeMessage = "Invalid! The value specified is outside the beam segment or span.";

                        return false;
                    }

                    // A distributed load may not start exactly at the segment end, since it would
                    // have no length left there; a spot load may sit at the end.
                    if (NewValue >= OnSpan.Length && OfLoad.IsDistributedLoad == true)
                    {
                        NoticeMessage = "Invalid! Distributed load start point is either at end point or outside beam segment or span.";

                        return false;
                    }


                    // Uses the current Span. On a 6-long segment a 2-long load may start at 4 at
                    // most: 4.5 gives an end of 6.5 and fails.
                    if (OfLoad.IsDistributedLoad == true && NewValue + this.Span > OnSpan.Length)
                    {
                        NoticeMessage = "Invalid! Distributed load end point is outside beam segment or span. Change load span.";

                        return false;
                    }



                    // UDLs skip this check. Point loads, moments and UVLs are rejected when
                    // another load of the same type on this segment sits at NewValue. Passing this
                    // load's own Index keeps it from clashing with itself.
                    if (OfLoad.Type != Types.UDL)
                    {
                        if (OfLoad.OfLoadcase.Loading.FindSpotLoadOnPoint(OfLoad.Type, OnSpan.Index, NewValue, OfLoad.Index) != null)
                        {
                            NoticeMessage = "Invalid! Another " + OfLoad.Name(true) + " is on the specified point.";

                            return false;

                        }
                    }


                    if (OfLoad.IsDistributedLoad == true)
                    {
                        // The range tested runs from NewValue to NewValue + Span in segment
                        // coordinates, and this load is again excluded by its Index.
                        if (OfLoad.OfLoadcase.Loading.IsDistributedLoadOverlapping(NewValue, NewValue + Span, this.OnSpan.Index, this.OfLoad.Index))
                        {
                            NoticeMessage = "Invalid! The distributed load span overlaps with another distributed load.";

                            return false;
                        }
                    }

                    this._DistanceFromLeft = NewValue;

                    return true;

                }

                /// <summary>
                /// Only distributed loads are checked against the segment end and against other
                /// distributed loads. For any other type the value is stored without a check.
                /// </summary>
                public bool ValidateDistributedLoadSpanChange(decimal NewValue, out string NoticeMessage)
                {
                    NoticeMessage = "";



                    if (OfLoad.IsDistributedLoad == true && _DistanceFromLeft + NewValue > OnSpan.Length)
                    {
                        NoticeMessage = "Invalid! The distributed load span exceeds the length of beam segment.";

                        return false;
                    }

                    if (OfLoad.IsDistributedLoad == true)
                    {
                        if (OfLoad.OfLoadcase.Loading.IsDistributedLoadOverlapping(this.DistanceFromLeft, this.DistanceFromLeft + NewValue, this.OnSpan.Index, this.OfLoad.Index))
                        {
                            NoticeMessage = "Invalid! The load span overlaps with another distributed load.";

                            return false;
                        }
                    }

                    this._Span = NewValue;

                    return true;

                }

                public bool ValidateAngleChange(decimal NewValue, out string NoticeMessage)
                {
                    NoticeMessage = "";

                    // Both bounds are inclusive, so 0 and 360 are accepted.
                    if (NewValue < 0 || NewValue > 360)
                    {
                        NoticeMessage = "Invalid! Load angle outside valid range (0 to 360°)";

                        return false;
                    }

                    this.InclineAngle = NewValue;

                    return true;
                }

                public string DirectionName()
                {
                    // Other and any unnamed numeric value fall to the default case and give an
                    // empty string.
                    switch (Direction)
                    {
                        case Directions.Clockwise:
                            return "Clockwise";

                        case Directions.AntiClockwise:
                            return "Anti-Clockwise";

                        case Directions.Up:
                            return "Up";

                        case Directions.Down:
                            return "Down";

                        case Directions.Left:
                            return "Left";

                        case Directions.Right:
                            return "Right";

                        default:
                            return "";

                    }
                }

                /// <summary>
                /// Looks only at Direction, so it also returns true for a non-moment load whose
                /// Direction is Clockwise.
                /// </summary>
                public bool IsMomentClockwise()
                {
                    if (Direction != Directions.Clockwise)
                    {
                        return false;

                    }

                    return true;
                }

                /// <summary>
                /// Declared with new, so it hides object.ToString: only calls made through a
                /// LoadOrientation reference reach it. The field order is left distance, right
                /// distance, span, angle and direction number, and FromString reads by these
                /// positions.
                /// </summary>
                public new string ToString()
                {

                    List<string> OrientationAsString = new List<string>();


                    OrientationAsString.Add(this.DistanceFromLeft.ToString());


                    OrientationAsString.Add(this.DistanceFromRight.ToString());


                    OrientationAsString.Add(this.Span.ToString());


                    OrientationAsString.Add(this.InclineAngle.ToString());


                    // The direction is stored as its number, for example 12 for Down.
                    OrientationAsString.Add(((int)this.Direction).ToString());






                    return Utility.ListToString(OrientationAsString, "≠");

                }

                /// <summary>
                /// Reads positions 0, 2, 3 and 4 and skips the right distance at position 1. Values
                /// go straight into the backing fields, with no range checks and no ValidateLoading
                /// call. Fewer than five parts throws ArgumentOutOfRangeException, and a
                /// non-numeric part throws FormatException. Both decimal.Parse here and
                /// decimal.ToString in ToString use the current culture.
                /// </summary>
                public void FromString(string DataSource)
                {
                    List<string> OrientationAsString = Utility.ListFromString(DataSource, "≠");



                    this._DistanceFromLeft = decimal.Parse(OrientationAsString[0]);

                    this._Span = decimal.Parse(OrientationAsString[2]);

                    this.InclineAngle = decimal.Parse(OrientationAsString[3]);

                    this.Direction = (Load.Directions)int.Parse(OrientationAsString[4]);


                }

                internal void UpdateParent(Load Parent)
                {
                    this.OfLoad = Parent;
                }

                /// <summary>
                /// Like the two setters below, this writes without validation or ValidateLoading,
                /// so the caller must keep the value inside the segment.
                /// </summary>
                internal void UpdateDistanceFromLeft(decimal NewValue)
                {
                    this._DistanceFromLeft = NewValue;
                }

                internal void UpdateDistributedLoadSpan(decimal NewValue)
                {
                    this._Span = NewValue;
                }

                internal void Update(decimal DistanceFromLeft, decimal SpanningLength)
                {
                    this._DistanceFromLeft = DistanceFromLeft;

                    this._Span = SpanningLength;
                }
            }
        }
    }
}
