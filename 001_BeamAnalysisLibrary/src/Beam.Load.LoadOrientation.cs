namespace BeamAnalysisLibrary
{
    public partial class Beam
    {
        public partial class Load
        {
            /// <summary>
            /// Where a load stands on its span: distances are measured from the span's left end.
            /// </summary>
            public partial class LoadOrientation
            {
                private decimal _DistanceFromLeft;
                private decimal _Span;

                /// <summary>
                /// Span is the length of a distributed load (0 for spot loads). InclineAngle 90 is a vertical point load.
                /// </summary>
                public LoadOrientation(Segment OnSpan, decimal DistanceFromLeft, decimal Span = 0, decimal InclineAngle = 90, Directions Direction = Directions.Down)
                {
                    this.OnSpan = OnSpan;
                    _DistanceFromLeft = DistanceFromLeft;
                    _Span = Span;
                    this.InclineAngle = InclineAngle;
                    this.Direction = Direction;
                }

                public Segment OnSpan { get; internal set; }

                public Load OfLoad { get; private set; }

                public Directions Direction { get; set; }

                public decimal InclineAngle { get; set; }

                public decimal DistanceFromLeft
                {
                    get { return _DistanceFromLeft; }
                }

                public decimal Span
                {
                    get { return _Span; }
                }

                public decimal DistanceFromRight
                {
                    get { return OnSpan.Length - _DistanceFromLeft - _Span; }
                }

                public decimal DistributedLoadStartPoint()
                {
                    return _DistanceFromLeft;
                }

                public decimal DistributedLoadEndPoint()
                {
                    return _DistanceFromLeft + _Span;
                }

                /// <summary>
                /// True for a point (span coordinates) strictly inside the distributed load.
                /// </summary>
                public bool IsPointWithinDistributedLoadSpan(decimal Point)
                {
                    return Point > DistributedLoadStartPoint() && Point < DistributedLoadEndPoint();
                }
            }
        }
    }
}
