using System.Collections.Generic;

namespace BeamAnalysisLibrary
{
    public partial class Beam
    {
        public partial class Segment
        {
            public partial class End
            {
                /// <summary>
                /// Clears the analysis results held by the end.
                /// </summary>
                public void Clear()
                {
                    _Moment = 0;
                    _Shear = 0;
                }

                /// <summary>
                /// An end at a joint between two spans.
                /// </summary>
                public bool IsInternal()
                {
                    if (_Direction == EndDirections.Left)
                        return _OfSegment.Index > 1;
                    return _OfSegment.Index < _OfSegment.Beam.BeamSegments.Count;
                }

                /// <summary>
                /// The support this end stands for; Free and OnMember give None.
                /// </summary>
                public Support.Types SupportType()
                {
                    switch (_Type)
                    {
                        case EndTypes.Fixed:
                            return Support.Types.Fixed;
                        case EndTypes.Pinned:
                            return Support.Types.Pin;
                        case EndTypes.Roller:
                            return Support.Types.Roller;
                        default:
                            return Support.Types.None;
                    }
                }

                /// <summary>
                /// Sets the type alone, without touching the neighbouring span or the beam.
                /// </summary>
                internal void UpdateType(EndTypes NewType)
                {
                    _Type = NewType;
                }

                /// <summary>
                /// Gives the facing end of the neighbouring span the same type, then refreshes the beam.
                /// </summary>
                public void UpdateAffectedEnds()
                {
                    Segments Spans = _OfSegment.Beam.BeamSegments;
                    if (_Direction == EndDirections.Left && _OfSegment.Index > 1)
                        Spans[_OfSegment.Index - 1].RightEnd.UpdateType(_Type);
                    if (_Direction == EndDirections.Right && _OfSegment.Index < Spans.Count)
                        Spans[_OfSegment.Index + 1].LeftEnd.UpdateType(_Type);
                    _OfSegment.Beam.UpdateAll();
                }

                /// <summary>
                /// Type, direction, moment and shear joined by "ç", which the segment's "÷" record holds.
                /// </summary>
                public new string ToString()
                {
                    List<string> Fields = new List<string>();
                    Fields.Add(((int)_Type).ToString());
                    Fields.Add(((int)_Direction).ToString());
                    Fields.Add(_Moment.ToString());
                    Fields.Add(_Shear.ToString());
                    return Utility.ListToString(Fields, "ç");
                }

                public void FromString(Segment OfSegment, string DataSource)
                {
                    List<string> Fields = Utility.ListFromString(DataSource, "ç");
                    _OfSegment = OfSegment;
                    _Type = (EndTypes)int.Parse(Fields[0]);
                    _Direction = (EndDirections)int.Parse(Fields[1]);
                    _Moment = decimal.Parse(Fields[2]);
                    _Shear = decimal.Parse(Fields[3]);
                }
            }
        }
    }
}
