using System;
using System.Collections.Generic;

namespace BeamAnalysisLibrary
{
    public partial class Beam
    {
        /// <summary>
        /// The spans of a beam, left to right, indexed from 1. Adding, inserting or removing a span refreshes the beam
        /// unless an update is suspended.
        /// </summary>
        public class Segments : System.Collections.IEnumerable
        {
            private Beam _Beam;
            private List<Segment> _Segments;

            #region "Constructors"

            public Segments(Beam Beam)
            {
                _Beam = Beam;
                _Segments = new List<Segment>();
            }

            internal Segments(Beam Beam, string DataSource)
            {
                _Beam = Beam;
                _Segments = new List<Segment>();
                foreach (string Source in Utility.ListFromString(DataSource, "ø"))
                    _Segments.Add(new Segment(Beam, Source));
            }

            #endregion

            #region "Properties"

            /// <summary>
            /// 1-based indexer.
            /// </summary>
            public Segment this[int Index]
            {
                get { return _Segments[Index - 1]; }
            }

            public int Count
            {
                get { return _Segments.Count; }
            }

            public System.Collections.IEnumerator GetEnumerator()
            {
                return _Segments.GetEnumerator();
            }

            #endregion

            #region "Methods"

            /// <summary>
            /// Appends a span at the right end of the beam.
            /// </summary>
            public Segment Add(decimal Length, Segment.EndTypes LeftEndType, Segment.EndTypes RightEndType, decimal YoungsModulus = 1, decimal MomentOfInertia = 1, decimal CrossSectionalArea = 1)
            {
                return Insert(Count + 1, Length, LeftEndType, RightEndType, YoungsModulus, MomentOfInertia, CrossSectionalArea, "");
            }

            /// <summary>
            /// Inserts a span so that it becomes span SpanIndex; the spans from there on move one place to the right.
            /// </summary>
            public Segment Insert(int SpanIndex, decimal Length, Segment.EndTypes LeftEndType, Segment.EndTypes RightEndType, decimal YoungsModulus, decimal MomentOfInertia, decimal CrossSectionalArea, string Tag)
            {
                Segment NewSpan = new Segment();
                NewSpan.Beam = _Beam;
                Segment.End LeftEnd = new Segment.End(NewSpan, LeftEndType, Segment.EndDirections.Left);
                Segment.End RightEnd = new Segment.End(NewSpan, RightEndType, Segment.EndDirections.Right);
                decimal Start = SpanIndex > 1 ? this[SpanIndex - 1].EndPoint : 0;
                NewSpan.Update(SpanIndex, Segment.Types.Internal, Start, Length, ref LeftEnd, ref RightEnd, 0, YoungsModulus, CrossSectionalArea, MomentOfInertia, Tag);
                _Segments.Insert(SpanIndex - 1, NewSpan);
                _Beam.UpdateAll();
                return NewSpan;
            }

            public void Remove(int Index)
            {
                _Segments.RemoveAt(Index - 1);
                _Beam.UpdateAll();
            }

            public void RemoveAll()
            {
                _Segments.Clear();
            }

            /// <summary>
            /// The span after span Index, or null after the last one.
            /// </summary>
            public Segment NextSegment(int Index)
            {
                return Index < Count ? this[Index + 1] : null;
            }

            public Segment LastSegment()
            {
                return Count > 0 ? this[Count] : null;
            }

            public bool ContainsSegment(Segment Span)
            {
                return _Segments.Contains(Span);
            }

            /// <summary>
            /// The span that starts and ends exactly at the given points, or null.
            /// </summary>
            public Segment FindSegmentFromEndPoints(decimal StartPoint, decimal EndPoint)
            {
                return _Segments.Find(Span => Span.StartPoint == StartPoint && Span.EndPoint == EndPoint);
            }

            /// <summary>
            /// The span holding the point strictly inside it, or null.
            /// </summary>
            public Segment FindSegmentContainingPoint(decimal PointOnBeam)
            {
                return _Segments.Find(Span => Span.IsPointInSegment(PointOnBeam));
            }

            /// <summary>
            /// The midspan moment with the largest absolute value, sign kept; the first span wins a tie.
            /// </summary>
            public Analysis.InternalForce CriticalDesignMoment()
            {
                Analysis.InternalForce Result = new Analysis.InternalForce();
                foreach (Segment Span in _Segments)
                {
                    if (Result.OnSpan == null || Math.Abs(Span.MidspanMoment) > Math.Abs(Result.Value))
                        Result = new Analysis.InternalForce(Span.MidspanMoment, Span.Length / 2, Span.StartPoint + Span.Length / 2, Span);
                }
                return Result;
            }

            public void ClearAnalysisData()
            {
                foreach (Segment Span in _Segments)
                    Span.ClearAnalysis();
            }

            /// <summary>
            /// Span names such as "Span 1", with the lengths when ShowLengths is set and a Formatter is given.
            /// </summary>
            public List<string> GenerateSpanNames(string Prefix, bool ShowLengths, Func<int, decimal, string> Formatter, int LengthFormat)
            {
                List<string> Names = new List<string>();
                foreach (Segment Span in _Segments)
                    Names.Add(Prefix + " " + Span.Index + (ShowLengths && Formatter != null ? " (" + Formatter(LengthFormat, Span.Length) + ")" : ""));
                return Names;
            }

            /// <summary>
            /// The spans' own records joined by "ø".
            /// </summary>
            public new string ToString()
            {
                List<string> Records = new List<string>();
                foreach (Segment Span in _Segments)
                    Records.Add(Span.ToString());
                return Utility.ListToString(Records, "ø");
            }

            #endregion
        }
    }
}
