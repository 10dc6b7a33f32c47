/*
 * Holds one support reaction on a beam: its position, support type, horizontal, vertical and
 * moment components, a flag and a tag. Values come from the public constructor or setters, or are
 * rebuilt from a delimited string by FromString. ToString writes the same eight fields in the
 * order FromString reads them, so the two round-trip. The Format methods hand components to
 * Utility.FormatLoadValue, as point loads for forces and as a moment for the moment. Callers can
 * only read Index; library code changes it through SetIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeamAnalysisLibrary
{
    public class Reaction
    {
        private int _Index;
        private decimal _Point;
        private decimal _HorizontalComponent;
        private decimal _VerticalComponent;
        private decimal _MomentComponent;
        private bool _ReactionOnReaction;
        /// <summary>
        /// Defaults to OnMember, so a reaction built with the parameterless constructor reads as
        /// lying on the member.
        /// </summary>
        private Beam.Segment.EndTypes _PointType = Beam.Segment.EndTypes.OnMember;
        private String _Tag = "";

        public Reaction() { }
        public Reaction(decimal Point, Beam.Segment.EndTypes PointType, decimal HorizontalComponent = 0, decimal VerticalComponent = 0, decimal MomentComponent = 0, bool ReactionOnReaction = false, int Index = 0, String Tag = "")
        {
            _Point = Point;
            _PointType = PointType;
            _HorizontalComponent = HorizontalComponent;
            _VerticalComponent = VerticalComponent;
            _MomentComponent = MomentComponent;
            _ReactionOnReaction = ReactionOnReaction;
            _Index = Index;
            _Tag = Tag;
        }

        /// <summary>
        /// Builds the reaction from the string layout that ToString produces; any parse error
        /// raised in FromString propagates out of this constructor.
        /// </summary>
        internal Reaction(String DataSource)
        {
            FromString(DataSource);
        }

        ~Reaction() { }

        // Getters
        public int Index
        {
            get { return _Index; }
        }

        public decimal Point
        {
            get { return _Point; }
            set { _Point = value; }
        }

        public Beam.Segment.EndTypes PointType
        {
            get { return _PointType; }
            set { _PointType = value; }
        }

        public String PointTypeName
        {
            get { 
                // Pinned maps to "Pin" rather than to its enum name, and any value outside these
                // five cases yields an empty string.
                if (_PointType == Beam.Segment.EndTypes.Fixed) {return "Fixed";}
                else if (_PointType == Beam.Segment.EndTypes.Free) {return "Free";}
                else if (_PointType == Beam.Segment.EndTypes.Roller) {return "Roller";}
                else if (_PointType == Beam.Segment.EndTypes.Pinned) { return "Pin"; }
                else if (_PointType == Beam.Segment.EndTypes.OnMember) {return "On Member";}
                else {return "";}
            }
        }
        
        public decimal HorizontalComponent
        {
            get { return _HorizontalComponent; }
            set { _HorizontalComponent = value; }
        }

        public decimal VerticalComponent
        {
            get { return _VerticalComponent; }
            set { _VerticalComponent = value; }
        }

        public decimal MomentComponent
        {
            get { return _MomentComponent; }
            set { _MomentComponent = value; }
        }

        public bool ReactionOnReaction
        {
            get { return _ReactionOnReaction; }
            set { _ReactionOnReaction = value; }
        }

        public String Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        // Methods
        public String FormatHorizontalComponent(int Precision = 2)
        {
            return Utility.FormatLoadValue(_HorizontalComponent, BeamAnalysisLibrary.Beam.Load.Types.PointLoad, Precision);
        }

        public String FormatVerticalComponent(int Precision = 2)
        {
            return Utility.FormatLoadValue(_VerticalComponent, BeamAnalysisLibrary.Beam.Load.Types.PointLoad, Precision);
        }

        public String FormatMomentComponent(int Precision = 2)
        {
            // Only Fixed supports report a moment; for example, a Pinned reaction with
            // MomentComponent 5 still shows "(None)".
            if (PointType != BeamAnalysisLibrary.Beam.Segment.EndTypes.Fixed)
            {
                return "(None)";
            }
            return Utility.FormatLoadValue(_MomentComponent, BeamAnalysisLibrary.Beam.Load.Types.Moment, Precision);
        }

        /// <summary>
        /// Fields are joined in a fixed order: index, point, point type, horizontal, vertical,
        /// moment, flag, tag. FromString reads them back by position, so any change to the order
        /// must be made in both methods.
        /// </summary>
        public String ToString()
        {
            List<String> s = new List<string>();
            s.Add(_Index.ToString());
            s.Add(_Point.ToString());
            // The enum is stored as its integer so that FromString can cast it straight back.
            s.Add(((int)_PointType).ToString());
            s.Add(_HorizontalComponent.ToString());
            s.Add(_VerticalComponent.ToString());
            s.Add(_MomentComponent.ToString());
            s.Add(_ReactionOnReaction.ToString());
            s.Add(_Tag.ToString());
            return Utility.ListToString(s, "ª");
        }
        public void FromString(String DataSource)
        {
            // Expects at least eight items, since ElementAt throws on fewer; a malformed number or
            // flag makes Parse throw. Parsing uses the current culture, as ToString does, so a
            // round trip matches when both run under the same culture.
            List<String> Data = Utility.ListFromString(DataSource, "ª");
            _Index = int.Parse(Data.ElementAt(0));
            _Point = decimal.Parse(Data.ElementAt(1));
            _PointType = (BeamAnalysisLibrary.Beam.Segment.EndTypes)int.Parse(Data.ElementAt(2));
            _HorizontalComponent = decimal.Parse(Data.ElementAt(3));
            _VerticalComponent = decimal.Parse(Data.ElementAt(4));
            _MomentComponent = decimal.Parse(Data.ElementAt(5));
            _ReactionOnReaction = bool.Parse(Data.ElementAt(6));
            _Tag = Data.ElementAt(7);
        }

        /// <summary>
        /// Lets library code renumber reactions even though the public Index property is read-only.
        /// </summary>
        internal void SetIndex(int Index)
        {
            _Index = Index;
        }
    }
}
