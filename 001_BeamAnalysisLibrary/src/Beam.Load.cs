using System;
using System.Collections.Generic;

namespace BeamAnalysisLibrary
{
    public partial class Beam
    {
        /// <summary>
        /// A load of a loadcase on one span: a point load, a moment, a uniformly distributed load (UDL) or a uniformly
        /// varying load (UVL). A positive value acts downward (a moment: in its direction).
        /// </summary>
        public partial class Load
        {
            private Loadcase _OfLoadcase;
            private int _Index;
            private Types _Type;
            private decimal _Value;
            private decimal _UVLStartValue;
            private decimal _UVLEndValue;
            private LoadOrientation _Orientation;
            private string _Tag = "";

            #region "Constructors"

            public Load(Loadcase OfLoadcase, Types Type, decimal Value, ref LoadOrientation Orientation, ref Segment OnSpan, int Index = 0, string Tag = "")
            {
                _OfLoadcase = OfLoadcase;
                _Type = Type;
                _Value = Value;
                _Orientation = Orientation;
                _Orientation.OnSpan = OnSpan;
                _Index = Index;
                _Tag = Tag;
                _Orientation.UpdateParent(this);
            }

            /// <summary>
            /// A UVL from UVLStartValue at its start to UVLEndValue at its end; Value holds the larger of the two.
            /// </summary>
            public Load(Loadcase OfLoadcase, decimal UVLStartValue, decimal UVLEndValue, ref LoadOrientation Orientation, ref Segment OnSpan, int Index = 0, string Tag = "")
                : this(OfLoadcase, Types.UVL, Math.Max(UVLStartValue, UVLEndValue), ref Orientation, ref OnSpan, Index, Tag)
            {
                _UVLStartValue = UVLStartValue;
                _UVLEndValue = UVLEndValue;
            }

            internal Load(Beam Beam, Loadcase OfLoadcase, string DataSource)
            {
                _OfLoadcase = OfLoadcase;
                FromString(Beam, DataSource);
            }

            #endregion

            #region "Properties"

            public Loadcase OfLoadcase
            {
                get { return _OfLoadcase; }
            }

            public int Index
            {
                get { return _Index; }
            }

            /// <summary>
            /// A new type moves the load to a valid default place for it; a UVL with no values takes Value at its end.
            /// </summary>
            public Types Type
            {
                get { return _Type; }
                set
                {
                    _Type = value;
                    if (value == Types.UVL && _UVLStartValue == 0 && _UVLEndValue == 0) _UVLEndValue = _Value;
                    _Orientation.UpdateToDefault(value);
                }
            }

            public decimal Value
            {
                get { return _Value; }
                set { _Value = value; }
            }

            public decimal UVLStartValue
            {
                get { return _UVLStartValue; }
            }

            public decimal UVLEndValue
            {
                get { return _UVLEndValue; }
            }

            /// <summary>
            /// Moving the load to another span revalidates the loadcase, which keeps the load within the new span.
            /// </summary>
            public Segment OnSpan
            {
                get { return _Orientation.OnSpan; }
                set { _Orientation.UpdateToSpanChange(value); }
            }

            public LoadOrientation Orientation
            {
                get { return _Orientation; }
            }

            public bool IsDistributedLoad
            {
                get { return _Type == Types.UDL || _Type == Types.UVL; }
            }

            public bool IsSpotLoad
            {
                get { return _Type == Types.PointLoad || _Type == Types.Moment; }
            }

            #endregion

            #region "Methods"

            /// <summary>
            /// A UVL is normal when it rises (or stays level) from its start to its end.
            /// </summary>
            public bool IsUVLNormal()
            {
                return _UVLStartValue <= _UVLEndValue;
            }

            public decimal StartPointOnBeam()
            {
                return OnSpan.StartPoint + _Orientation.DistanceFromLeft;
            }

            public decimal EndPointOnBeam()
            {
                return StartPointOnBeam() + (IsDistributedLoad ? _Orientation.Span : 0);
            }

            /// <summary>
            /// Upward positive: a downward load gives a negative value. A point load acts at its incline angle (90 = down).
            /// </summary>
            public decimal VerticalComponent()
            {
                switch (_Type)
                {
                    case Types.PointLoad:
                        return -_Value * (decimal)Math.Sin((double)_Orientation.InclineAngle * Math.PI / 180);
                    case Types.UDL:
                        return -UDLResultantValue();
                    case Types.UVL:
                        return -UVLResultantValue();
                    default:
                        return 0;
                }
            }

            /// <summary>
            /// Only an inclined point load has a horizontal component (angle 0 points right).
            /// </summary>
            public decimal HorizontalComponent()
            {
                if (_Type != Types.PointLoad) return 0;
                return Utility.ToZero(_Value * (decimal)Math.Cos((double)_Orientation.InclineAngle * Math.PI / 180), 10);
            }

            public decimal UDLResultantValue()
            {
                return _Value * _Orientation.Span;
            }

            public decimal UVLResultantValue()
            {
                return (_UVLStartValue + _UVLEndValue) / 2 * _Orientation.Span;
            }

            /// <summary>
            /// Distance of the UDL resultant from the load's start.
            /// </summary>
            public decimal UDLPointOfAction()
            {
                return _Orientation.Span / 2;
            }

            /// <summary>
            /// Distance of the UVL resultant (the trapezium's centroid) from the load's start.
            /// </summary>
            public decimal UVLPointOfAction()
            {
                if (_UVLStartValue + _UVLEndValue == 0) return _Orientation.Span / 2;
                return _Orientation.Span * (_UVLStartValue + 2 * _UVLEndValue) / (3 * (_UVLStartValue + _UVLEndValue));
            }

            /// <summary>
            /// The kind of load, e.g. "UDL", or in full, e.g. "Uniformly Distributed Load".
            /// </summary>
            public string Name(bool ShortName = false)
            {
                switch (_Type)
                {
                    case Types.PointLoad:
                        return "Point Load";
                    case Types.UDL:
                        return ShortName ? "UDL" : "Uniformly Distributed Load";
                    case Types.Moment:
                        return ShortName ? "Moment" : "Moment Load";
                    default:
                        return ShortName ? "UVL" : "Uniformly Varying Load";
                }
            }

            /// <summary>
            /// The value with its unit, LoadFormat choosing the format for the load type; a UVL gives "start --> end".
            /// </summary>
            public string FormattedValue(Func<int, decimal, string> Formatter, Func<int, int> LoadFormat)
            {
                int Format = LoadFormat((int)_Type);
                if (_Type == Types.UVL)
                    return Formatter(Format, _UVLStartValue) + " --> " + Formatter(Format, _UVLEndValue);
                return Formatter(Format, _Value);
            }

            /// <summary>
            /// Where the load stands, e.g. "On 1st Span, at 2.50 m from left end".
            /// </summary>
            public string Summary(Func<int, decimal, string> Formatter, int LengthFormat)
            {
                string Result = "On " + OnSpan.Name() + ", ";
                if (IsDistributedLoad)
                    return Result + "from " + Formatter(LengthFormat, _Orientation.DistributedLoadStartPoint()) + " to " + Formatter(LengthFormat, _Orientation.DistributedLoadEndPoint());
                Result += "at " + Formatter(LengthFormat, _Orientation.DistanceFromLeft) + " from left end";
                return _Type == Types.Moment ? Result + ", " + _Orientation.DirectionName() : Result;
            }

            /// <summary>
            /// Sets the start or end value of a UVL; a negative value, or both ends zero, is refused with a notice.
            /// </summary>
            public bool ValidateUVLValueChange(bool IsStartValue, decimal NewValue, out string NoticeMessage)
            {
                NoticeMessage = "";
                if (NewValue < 0)
                {
                    NoticeMessage = "Invalid! The load value cannot be negative.";
                    return false;
                }
                if (NewValue == 0 && (IsStartValue ? _UVLEndValue : _UVLStartValue) == 0)
                {
                    NoticeMessage = "Invalid! The start and end values of a UVL cannot both be zero.";
                    return false;
                }
                if (IsStartValue)
                    _UVLStartValue = NewValue;
                else
                    _UVLEndValue = NewValue;
                _Value = Math.Max(_UVLStartValue, _UVLEndValue);
                return true;
            }

            internal void SetIndex(int Index)
            {
                _Index = Index;
            }

            /// <summary>
            /// Fields joined by "¢" in the order FromString reads them; the span is saved as its index.
            /// </summary>
            public new string ToString()
            {
                List<string> Fields = new List<string>();
                Fields.Add(_Index.ToString());
                Fields.Add(((int)_Type).ToString());
                Fields.Add(_Value.ToString());
                Fields.Add(_UVLStartValue.ToString());
                Fields.Add(_UVLEndValue.ToString());
                Fields.Add(OnSpan.Index.ToString());
                Fields.Add(_Orientation.ToString());
                Fields.Add(_Tag);
                return Utility.ListToString(Fields, "¢");
            }

            /// <summary>
            /// Beam.BeamSegments must already be loaded, because the span is looked up by its index.
            /// </summary>
            public void FromString(Beam Beam, string DataSource)
            {
                List<string> Fields = Utility.ListFromString(DataSource, "¢");
                _Index = int.Parse(Fields[0]);
                _Type = (Types)int.Parse(Fields[1]);
                _Value = decimal.Parse(Fields[2]);
                _UVLStartValue = decimal.Parse(Fields[3]);
                _UVLEndValue = decimal.Parse(Fields[4]);
                _Orientation = new LoadOrientation(Beam.BeamSegments[int.Parse(Fields[5])], 0);
                _Orientation.FromString(Fields[6]);
                _Tag = Fields[7];
                _Orientation.UpdateParent(this);
            }

            #endregion
        }
    }
}
