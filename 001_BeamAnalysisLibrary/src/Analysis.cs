/*
 * Holds the results of analysing a beam under one loadcase and derives reports, equilibrium checks
 * and critical values from them. Results live in a fragment list indexed from 1, where each
 * fragment belongs to one span. Most queries find the fragment that covers a point, convert the
 * beam or span distance into a distance from that fragment's start, and ask the fragment for
 * moment, shear, deflection or slope. Critical values come from scanning all fragments, or only
 * those of one span, and keeping the extreme candidate, tagged with its span and its positions on
 * the span and on the beam. ToString and FromString round-trip all of this state through nested
 * strings, each level with its own separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MatrixLibrary;

namespace BeamAnalysisLibrary
{
    /// <summary>
    /// Keeps only a reference to the loadcase it belongs to, but owns its fragments, reactions,
    /// critical values, matrices and DOF lists. Clear, the constructors and FromString replace that
    /// owned state as a whole.
    /// </summary>
    public class Analysis
    {
        #region Private Members

        /// <summary>
        /// Set by the constructors, FromString or the IsAnalyzed setter, and reset to false by
        /// Clear and InitializeAllObjects. No query in this class checks it before answering.
        /// </summary>
        private bool _IsAnalyzed;
        /// <summary>
        /// Indexed from 1 to Count: the first fragment is read as _Sections[1] and the last as
        /// _Sections[_Sections.Count]. Every moment, shear, deflection and slope query is delegated
        /// to one of these fragments.
        /// </summary>
        private Fragments _Sections;
        /// <summary>
        /// Support reactions whose sums are added to the load sums in AreChecksOK, Report and the
        /// Formatted*Check methods to test equilibrium.
        /// </summary>
        private Reactions _Reactions;
        /// <summary>
        /// A struct, so UpdateCriticalAnalysisValues writes into this field in place, while the
        /// CriticalValues getter hands callers a copy.
        /// </summary>
        private KeyAnalysisValues _CriticalValues;
        private Beam.Loadcase _Loadcase;// reference to the Beam.Loadcase
        /// <summary>
        /// Like the other matrices below, this is only stored here. InitializeAllObjects creates it
        /// as 0x0, its property exposes it, and ToString and FromString serialize it with the |
        /// separator.
        /// </summary>
        private Matrix _SystemKMAT;// collects the System K Matrix
        private Matrix _SystemUMAT;// collects the System U Matrix
        private Matrix _LoadVectorExternal;// collects the load Vector P
        private Matrix _LoadVectorFEF;// collects the load Vector FEF
        private Matrix _LoadVectorEquivalent;// collects the load Vector Peq(overall)
        private Matrix _PartitionSystemKMAT;// collects the Partitioned System K Matrix
        private Matrix _PartitionSystemUMAT;// collects the Partitioned System U Matrix
        private Matrix _PartitionLoadVectorEquivalent;// collects the Partitioned Load Vector Peq
        private Matrix _ArrangedSystemKMAT;// collects the Assembled(Arranged) System K mat
        private Matrix _ArrangedLoadVectorEquivalent;// collects the Assembled(Arranged) Load Vector Peq
        /// <summary>
        /// Degree-of-freedom numbers, empty after initialization and serialized as integer lists
        /// with their own separator.
        /// </summary>
        private List<int> _RestrainedDOFs;
        private List<int> _FreeDOFs;
        #endregion

        #region Constructor

        /// <summary>
        /// Starts with every result object empty for the given loadcase. They stay empty until the
        /// setters, FromString or UpdateCriticalAnalysisValues fill them.
        /// </summary>
        public Analysis(Beam.Loadcase Loadcase)
        {
            _Loadcase = Loadcase;
            InitializeAllObjects();
        }

        /// <summary>
        /// Rebuilds an analysis from parts that are already computed. InitializeAllObjects runs
        /// first so the passed values replace the empty defaults instead of being reset by it. The
        /// matrices and DOF lists stay empty. CriticalValues is a struct, so a copy is stored, and
        /// later changes to the caller's variable are not seen.
        /// </summary>
        public Analysis(bool IsAnalyzed,
            ref Beam.Loadcase Loadcase,
            ref Fragments _Sections,
            ref Reactions SupportReactions,
            ref KeyAnalysisValues CriticalValues)
        {
            InitializeAllObjects();
            _IsAnalyzed = IsAnalyzed;
            _Loadcase = Loadcase;
            this._Sections = _Sections;
            _Reactions = SupportReactions;
            _CriticalValues = CriticalValues;
        }

        /// <summary>
        /// Restores a serialized analysis. The Beam argument lets fragments, critical values and
        /// span references be resolved back to that beam's segments.
        /// </summary>
        internal Analysis(Beam Beam, Beam.Loadcase Loadcase, string DataSource)
        {
            InitializeAllObjects();
            // FromString overwrites the empty defaults that InitializeAllObjects just created, so
            // the two calls must stay in this order.
            FromString(Beam, Loadcase, DataSource);
        }

        #endregion

        #region Destructor

        /// <summary>
        /// When the garbage collector finalizes the instance, drops the references to the owned
        /// objects and to the loadcase.
        /// </summary>
        ~Analysis()
        {
            DestroyAllObjects();
            _Loadcase = null;
        }

        #endregion

        #region Properties

        public bool IsAnalyzed
        {
            get { return _IsAnalyzed; }
            set { _IsAnalyzed = value; }
        }

        public Fragments Sections { get { return _Sections; } }

        public Reactions Reactions { get { return _Reactions; } }

        /// <summary>
        /// Returns a copy of the struct, so changing the copy does not change the stored critical
        /// values.
        /// </summary>
        public KeyAnalysisValues CriticalValues { get { return _CriticalValues; } }

        /// <summary>
        /// A plain get/set holder. Nothing in this class computes the matrix; a caller may replace
        /// it, and ToString writes whatever is set.
        /// </summary>
        public Matrix SystemKMAT
        {
            get { return _SystemKMAT; }
            set { _SystemKMAT = value; }
        }

        public Matrix SystemUMAT
        {
            get { return _SystemUMAT; }
            set { _SystemUMAT = value; }
        }

        public Matrix ArrangedSystemKMAT
        {
            get { return _ArrangedSystemKMAT; }
            set { _ArrangedSystemKMAT = value; }
        }

        public Matrix ArrangedLoadVectorEquivalent
        {
            get { return _ArrangedLoadVectorEquivalent; }
            set { _ArrangedLoadVectorEquivalent = value; }
        }

        public Matrix PartitionSystemKMAT
        {
            get { return _PartitionSystemKMAT; }
            set { _PartitionSystemKMAT = value; }
        }

        public Matrix PartitionSystemUMAT
        {
            get { return _PartitionSystemUMAT; }
            set { _PartitionSystemUMAT = value; }
        }

        public Matrix PartitionLoadVectorEquivalent
        {
            get { return _PartitionLoadVectorEquivalent; }
            set { _PartitionLoadVectorEquivalent = value; }
        }

        public Matrix LoadVectorEquivalent
        {
            get { return _LoadVectorEquivalent; }
            set { _LoadVectorEquivalent = value; }
        }

        public Matrix LoadVectorFEF
        {
            get { return _LoadVectorFEF; }
            set { _LoadVectorFEF = value; }
        }

        public Matrix LoadVectorExternal
        {
            get { return _LoadVectorExternal; }
            set { _LoadVectorExternal = value; }
        }

        /// <summary>
        /// Returns the list itself, not a copy, so changes made by the caller show up in ToString
        /// output.
        /// </summary>
        public List<int> RestrainedDOFs { get { return _RestrainedDOFs; } }

        public List<int> FreeDOFs { get { return _FreeDOFs; } }

        #endregion

        #region Public Subroutines

        /// <summary>
        /// Builds the critical values of one span, identified by the same Index used in
        /// Beam.BeamSegments. End shears and moments come from point queries at the span ends.
        /// Extremes come from scanning only that span's fragments. The deflection and slope fields
        /// are written straight into the local struct through out arguments.
        /// </summary>
        public KeyAnalysisValues CriticalSpanValues(int Index)
        {
            KeyAnalysisValues _SpanCriticalValues;
            _SpanCriticalValues = new KeyAnalysisValues();

            _SpanCriticalValues.ShearAtLeft = ShearInSpan_Left(Index);
            _SpanCriticalValues.ShearAtRight = ShearInSpan_Right(Index);
            _SpanCriticalValues.MaxShear = MaxMinShearInSpan(Index, true);
            _SpanCriticalValues.MinShear = MaxMinShearInSpan(Index, false);
            _SpanCriticalValues.MomentAtLeft = SpanMoment_Left(Index);
            _SpanCriticalValues.MomentAtRight = SpanMoment_Right(Index);
            _SpanCriticalValues.MaxMoment = MaxMinMomentInSpan(Index, true);
            _SpanCriticalValues.MinMoment = MaxMinMomentInSpan(Index, false);
            _SpanCriticalValues.MaxSaggingMoment = MaxSagHogMomentInSpan(Index, true);
            _SpanCriticalValues.MaxHoggingMoment = MaxSagHogMomentInSpan(Index, false);

            // Passing fields of a local struct as out arguments works because the local is a
            // variable; the same call on a property's return value would not compile.
            CriticalSpanDeflectionAndSlopeValues(
                Index,
                out _SpanCriticalValues.MaxDeflection,
                out _SpanCriticalValues.MaxDeflectionPosition,
                out _SpanCriticalValues.LeftEndSlope,
                out _SpanCriticalValues.RightEndSlope
                );

            return _SpanCriticalValues;
        }

        /// <summary>
        /// Resets every result to empty but keeps the loadcase reference. DestroyAllObjects runs
        /// before InitializeAllObjects, so every owned object is replaced by a new empty one.
        /// </summary>
        public void Clear()
        {
            DestroyAllObjects();
            _IsAnalyzed = false;
            InitializeAllObjects();
        }

        /// <summary>
        /// Tests equilibrium: loads plus reactions must sum to zero horizontally, vertically and in
        /// moment about the beam's left end. Each sum is formatted at Precision and compared with
        /// the text of zero, so any residual whose formatted text equals that of zero passes. Needs
        /// a loadcase and reactions to be set.
        /// </summary>
        public bool AreChecksOK(int Precision = 2)
        {
            string L0 = Utility.FormatNumber(0.0M, Precision);
            // Adds the horizontal load sum and the horizontal reaction sum before formatting, so
            // only their total is compared.
            string L1 = Utility.FormatNumber(_Loadcase.Loading.SumHorizontalLoads() + _Reactions.SumHorizontalReactions(), Precision);
            string L2 = Utility.FormatNumber(_Loadcase.Loading.SumVerticalLoads() + _Reactions.SumVerticalReactions(), Precision);
            // Moments of loads and reactions are both taken about the beam's left end, so the two
            // sums can be added directly.
            string L3 = Utility.FormatNumber(_Loadcase.Loading.SumMomentsAtLeft() + _Reactions.SumMomentsAtLeft(), Precision);

            // All three directions must match; one unbalanced direction makes the check fail.
            if (L1 == L0 && L2 == L0 && L3 == L0) return true;
            return false;
        }

        /// <summary>
        /// Builds the analysis report as HTML or as plain text. Sections are A loading, B support
        /// reactions, C equilibrium checks, D beam critical values and, only when
        /// IncludeSegmentReport is set, E per-span values. Formatter takes a format code and a
        /// number, and the *Format arguments pick the code for each kind of quantity. Bold and
        /// italic tags are always written and are removed at the end for plain text.
        /// </summary>
        public string Report(
            bool FormatWithHTML,
            int Precision,
            bool ShowTitle,
            bool IncludeSegmentReport,
            bool IncludeDeflectionAndSlope,
            Func<int, decimal, string> Formatter,
            Func<int, int> LoadFormatter,
            Func<int, string> SymbolFormatter,
            int LengthFormat = 0,
            int SmallLengthFormat = 0,
            int AngleFormat = 0,
            int PointLoadFormat = 0,
            int UDLOrUVLFormat = 0,
            int MomentFormat = 0)
        {
            // The beam is reached through the first fragment's span, so the report needs at least
            // one fragment.
            Beam _Beam = _Sections[1].OnSpan.Beam;

            Dictionary<Beam.Load.Types, int> _RLFormats = new Dictionary<Beam.Load.Types, int>();
            _RLFormats.Add(Beam.Load.Types.PointLoad, PointLoadFormat);
            _RLFormats.Add(Beam.Load.Types.UDL, UDLOrUVLFormat);
            _RLFormats.Add(Beam.Load.Types.UVL, UDLOrUVLFormat);
            _RLFormats.Add(Beam.Load.Types.Moment, MomentFormat);

            KeyAnalysisValues Crit;

            string r = "";
            string Subscript = "";
            int Counter = 0;
            // Tab, NL and BR switch between HTML entities or tags and tab or newline characters,
            // so one concatenation serves both outputs. NL is a line break and BR a paragraph
            // break.
            string Tab = FormatWithHTML ? "&nbsp;&nbsp;&nbsp;&nbsp;" : "\t";
            string NL = FormatWithHTML ? "<br>" : Environment.NewLine;
            string BR = FormatWithHTML ? "<p>" : Environment.NewLine + Environment.NewLine;

            // The title is optional, and its bold tags are removed later in plain-text mode.
            if (ShowTitle)
                r += (NL + "<b>STRUCTURAL ANALYSIS REPORT</b>" + NL + "BEAM:" + Tab + Tab + _Beam.Name + NL + "LOADCASE:" + Tab + _Loadcase.Title + BR);

            r += NL + "<b>A." + Tab + "LOADING</b>" + BR;
            Counter = 0;
            // Loads are numbered from 1 in the loadcase's enumeration order. Each gets the symbol
            // L with that number as a subscript, and the same L prefix is passed to the load text
            // helpers in the checks section.
            foreach (Beam.Load Load in _Loadcase.Loading)
            {
                Counter += 1;
                // Distributed loads get a second line with the resultant: UDLResultantValue or
                // UVLResultantValue, located at the load's start point on the beam plus its point
                // of action. For example, a UDL that starts at 2 with point of action 1.5 is
                // reported at 3.5. The resultant is formatted with the point-load code.
                r += Counter + "." + Tab + Load.Name(false) +
                    " (L" + Utility.IndexToSubscript(Counter) + " = " + Load.FormattedValue(Formatter, LoadFormatter) + ")" + NL + Tab + Tab +
                    "[" + Load.Summary(Formatter, LengthFormat) + "]" +
                    (Load.IsDistributedLoad ? NL + Tab + Tab + "[Resultant Load = " + Formatter(PointLoadFormat, Load.Type == Beam.Load.Types.UDL ? Load.UDLResultantValue() : Load.UVLResultantValue()) +
                    " @ " + Formatter(LengthFormat, Load.Type == Beam.Load.Types.UDL ? Load.StartPointOnBeam() + Load.UDLPointOfAction() : Load.StartPointOnBeam() + Load.UVLPointOfAction()) : "") + BR;
            }

            r += NL + "<b>B." + Tab + "SUPPORT REACTIONS</b>" + BR;
            Counter = 0;
            // Reactions are numbered the same way, with the symbol S. Horizontal and vertical
            // components are always printed, but the support moment only for a Fixed support; any
            // other support prints "(None)".
            foreach (Reaction Reaction in _Reactions)
            {
                Counter += 1;
                Subscript = Utility.IndexToSubscript(Counter);
                r += Counter + "." + Tab + Utility.FormatCount(Counter) + " Support (S" + Subscript + " - " + Reaction.PointTypeName + ")" + NL + Tab + Tab +
                "Horizontal, H" + Subscript + " = " + Formatter(PointLoadFormat, Reaction.HorizontalComponent) + NL + Tab + Tab +
                "Vertical, V" + Subscript + " = " + Formatter(PointLoadFormat, Reaction.VerticalComponent) + NL + Tab + Tab +
                "Support Moment, M" + Subscript + " = " + (Reaction.PointType == Beam.Segment.EndTypes.Fixed ? Formatter(MomentFormat, Reaction.MomentComponent) : "(None)") + BR;
            }
            // The sign convention is printed once, after all reactions.
            r += "<i>(<b>Sign Convention:</b> Upward vertical forces are positive. Clockwise moments are positive.)</i>" + BR;

            //SumHorizontalForcesCheck and the text
            string SumHL = "";
            string SumHLTxt = "";
            string SumHLTxt2 = "";
            // Each text helper returns one form of the sum expression and hands a second form back
            // through its out argument. Load helpers use the L prefix and d for distances, and
            // reaction helpers use S and ds.
            string SumHLText = _Loadcase.Loading.SumHorizontalLoadsText(out SumHL, Precision, "L");
            string SumVL = "";
            string SumVLTxt = "";
            string SumVLTxt2 = "";
            //SumVerticalForcesCheck and the text
            string SumVLText = _Loadcase.Loading.SumVerticalLoadsText(out SumVL, Precision, "L", "d");
            string SumMLAL = "";
            string SumMLALTxt = "";
            string SumMLALTxt2 = "";
            //SumMomentsAtLeft and the text
            string SumMLALText = _Loadcase.Loading.SumMomentsAtLeftText(out SumMLAL, Precision, "L", "d");

            // The reaction forms are gathered here so that each check can pair them with the
            // matching load form below.
            SumHLTxt2 = _Reactions.SumHorizontalReactionsText(out SumHLTxt, Precision, "S");
            SumVLTxt2 = _Reactions.SumVerticalReactionsText(out SumVLTxt, Precision, "S");
            SumMLALTxt2 = _Reactions.SumMomentsAtLeftText(out SumMLALTxt, Precision, "S", "ds");

            // Each check prints three lines: the two out-argument forms, then the two returned
            // forms, then the numeric load sum, the reaction sum and their total. An empty load
            // form is replaced by a formatted zero so the line still reads "0 + reactions = 0". In
            // the moment check, a negative reaction sum is wrapped in parentheses so that "a +
            // (-b)" reads correctly.
            r += NL + "<b>C." + Tab + "CHECKS</b>" + BR +
                "<b>(i)" + Tab + "Sum of Horizontal Forces (Loads + Reactions) = 0</b>" +
                NL +
                (string.IsNullOrEmpty(SumHL) ? Utility.FormatNumber(0.0M, Precision) + " + " : SumHL + " + ") + SumHLTxt + " = " + Utility.FormatNumber(0.0M, Precision) + BR +
                (string.IsNullOrEmpty(SumHLText) ? Utility.FormatNumber(0.0M, Precision) + " + " : SumHLText + " + ") + SumHLTxt2 + " = " + Utility.FormatNumber(0.0M, Precision) + BR +

                Formatter(PointLoadFormat, _Loadcase.Loading.SumHorizontalLoads()) + " + " +
                Formatter(PointLoadFormat, _Reactions.SumHorizontalReactions()) + " = " +
                Utility.FormatNumber(_Loadcase.Loading.SumHorizontalLoads() + _Reactions.SumHorizontalReactions(), Precision) + BR +
                NL + "<b>(ii)" + Tab + "Sum of Vertical Forces (Loads + Reactions) = 0</b>" + NL +
                (string.IsNullOrEmpty(SumVL) ? Utility.FormatNumber(0.0M, Precision) + " + " : SumVL + " + ") + SumVLTxt + " = " + Utility.FormatNumber(0.0M, Precision) + BR +
                (string.IsNullOrEmpty(SumVLText) ? Utility.FormatNumber(0.0M, Precision) + " + " : SumVLText + " + ") + SumVLTxt2 + " = " + Utility.FormatNumber(0.0M, Precision) + BR +
                Formatter(PointLoadFormat, _Loadcase.Loading.SumVerticalLoads()) + " + " +
                Formatter(PointLoadFormat, _Reactions.SumVerticalReactions()) + " = " +
                Utility.FormatNumber(_Loadcase.Loading.SumVerticalLoads() + _Reactions.SumVerticalReactions(), Precision) + BR +
                NL + "<b>(iii)" + Tab + "Sum of Moments about left end of beam = 0</b>" + NL +
                (string.IsNullOrEmpty(SumMLAL) ? Utility.FormatNumber(0.0M, Precision) + " + " : SumMLAL + " + ") + SumMLALTxt + " = " + Utility.FormatNumber(0.0M, Precision) + BR +
                (string.IsNullOrEmpty(SumMLALText) ? Utility.FormatNumber(0.0M, Precision) + " + " : SumMLALText + " + ") + SumMLALTxt2 + " = " + Utility.FormatNumber(0.0M, Precision) + BR +
                Formatter(MomentFormat, _Loadcase.Loading.SumMomentsAtLeft()) + " + " +
                (_Reactions.SumMomentsAtLeft() < 0M ? "(" : "") + Formatter(MomentFormat, _Reactions.SumMomentsAtLeft()) + (_Reactions.SumMomentsAtLeft() < 0M ? ")" : "") + " = " +
                Utility.FormatNumber(_Loadcase.Loading.SumMomentsAtLeft() + _Reactions.SumMomentsAtLeft(), Precision) + BR;



            // Beam-level values come from the stored struct, so they reflect the last
            // UpdateCriticalAnalysisValues call or the restored data. A sagging or hogging value
            // of exactly zero means none was found, because MaxSagHogMomentInBeam clears the
            // result when the extreme has the wrong sign.
            Crit = CriticalValues;
            r += NL + "<b>D." + Tab + "CRITICAL VALUES</b>" + BR;
            if (Crit.MaxSaggingMoment.Value == 0M)
                r += "<b>Max. Moment (Sagging):</b>" + NL + "(None)" + BR;
            else
                r += "<b>Max. Moment (Sagging):</b>" + NL + "Value = " + Formatter(MomentFormat, Crit.MaxSaggingMoment.Value) + NL +
                "On Span = " + Utility.FormatCount(Crit.MaxSaggingMoment.OnSpan.Index) + " Span" + NL +
                "Distance (From Left End of Beam) = " + Formatter(LengthFormat, Crit.MaxSaggingMoment.PositionToBeam) + BR;

            if (Crit.MaxHoggingMoment.Value == 0M)
                r += "<b>Max. Moment (Hogging):</b>" + NL + "(None)" + BR;
            else
                r += "<b>Max. Moment (Hogging):</b>" + NL + "Value = " + Formatter(MomentFormat, Crit.MaxHoggingMoment.Value) + NL +
                "On Span = " + Utility.FormatCount(Crit.MaxHoggingMoment.OnSpan.Index) + " Span" + NL +
                "Distance (From Left End of Beam) = " + Formatter(LengthFormat, Crit.MaxHoggingMoment.PositionToBeam) + BR;

            // Maximum shear reports only which end of its span it sits at: a span position of 0
            // prints Left, and any other position prints Right.
            r += "<b>Max. Shear:</b>" + NL + "Value = " + Formatter(PointLoadFormat, Crit.MaxShear.Value) + NL +
                "On Span = " + Utility.FormatCount(Crit.MaxShear.OnSpan.Index) + " Span" + NL +
                "Span End = " + (Crit.MaxShear.PositionToSpan == 0M ? "Left" : "Right") + BR;

            // Deflection is multiplied by 1000 before formatting. The whole block is skipped when
            // that scaled value formats the same as zero, so tiny deflections print neither values
            // nor the stiffness prompt.
            if (
                    IncludeDeflectionAndSlope &&
                    Formatter(LengthFormat, Crit.MaxDeflection * 1000M) != Formatter(LengthFormat, 0M)
                    )
            {
                // The beam's UserDefinedFlexuralStiffness flag decides between showing numbers and
                // showing only a prompt. Slopes are printed in radians, at a precision chosen by
                // FindSmallNumberPrecision for small values, and again in degrees through ToDeg.
                if (_Beam.UserDefinedFlexuralStiffness)
                {
                    r += "<b>Max. Deflection and End Slope:</b>" + NL + "Value = " + Formatter(SmallLengthFormat, Crit.MaxDeflection * 1000M) + NL + "Distance (From Left End of Beam) = " + Formatter(LengthFormat, Crit.MaxDeflectionPosition) + NL +
                        "Slope at Left End of Beam = " + Utility.FormatNumber(Crit.LeftEndSlope, Utility.FindSmallNumberPrecision(Precision, Crit.LeftEndSlope)) + " rads (" + Formatter(AngleFormat, (decimal)Utility.ToDeg((double)Crit.LeftEndSlope)) + ")" + NL +
                        "Slope at Right End of Beam = " + Utility.FormatNumber(Crit.RightEndSlope, Utility.FindSmallNumberPrecision(Precision, Crit.RightEndSlope)) + " rads (" + Formatter(AngleFormat, (decimal)Utility.ToDeg((double)Crit.RightEndSlope)) + ")" + BR +
                        "<i>(<b>*Flexural Stiffness:</b> Provide practical values for Young's Modulus of Elasticity (E) and Second Moment of Area (I) for realistic deflection and slope calculations.)</i>" + BR;
                }
                else
                    r += "<b>Max. Deflection and End Slope:</b>" + NL + "<i>(*Specify values for Young's Modulus of Elasticity (E) and Second Moment of Area (I) in the beam's material properties to view accurate deflection and slope calculations here.)</i>" + BR;
            }


            // For each segment of the beam, the per-span section recomputes CriticalSpanValues.
            // Positions in this section are measured from the span's left end, not the beam's.
            if (IncludeSegmentReport)
            {
                r += NL + "<b>E." + Tab + "CRITICAL SPAN VALUES</b>" + BR;
                Counter = 0;
                foreach (Beam.Segment Segment in _Beam.BeamSegments)
                {
                    // Crit is reused here, so after the loop it no longer holds the beam-level
                    // values.
                    Crit = CriticalSpanValues(Segment.Index);
                    Counter += 1;
                    r += Counter + "." + Tab + Utility.FormatCount(Counter) + " Span [" + Segment.TypeName + "]" + NL + Tab + Tab + "Left End:" + NL + Tab + Tab + Tab +
                    "M₀ = " + Formatter(MomentFormat, Crit.MomentAtLeft.Value) + NL + Tab + Tab + Tab +
                    "Q₀ = " + Formatter(PointLoadFormat, Crit.ShearAtLeft.Value) + NL + Tab + Tab + "Right End:" + NL + Tab + Tab + Tab +
                    "M˪ = " + Formatter(MomentFormat, Crit.MomentAtRight.Value) + NL + Tab + Tab + Tab +
                    "Q˪ = " + Formatter(PointLoadFormat, Crit.ShearAtRight.Value) + NL;

                    // As in the beam section, a zero value means the span has no moment of that
                    // sign.
                    if (Crit.MaxSaggingMoment.Value == 0M)
                        r += Tab + Tab + "Max. Moment (Sagging):" + NL + Tab + Tab + Tab + "(None)" + NL;
                    else
                        r += Tab + Tab + "Max. Moment (Sagging):" + NL + Tab + Tab + Tab +
                        "M(max) = " + Formatter(MomentFormat, Crit.MaxSaggingMoment.Value) + NL + Tab + Tab + Tab +
                        "Distance (From Left End of Span) = " + Formatter(LengthFormat, Crit.MaxSaggingMoment.PositionToSpan) + NL;

                    if (Crit.MaxHoggingMoment.Value == 0M)
                        r += Tab + Tab + "Max. Moment (Hogging):" + NL + Tab + Tab + Tab + "(None)" + NL;
                    else
                        r += Tab + Tab + "Max. Moment (Hogging):" + NL + Tab + Tab + Tab +
                        "M(min) = " + Formatter(MomentFormat, Crit.MaxHoggingMoment.Value) + NL + Tab + Tab + Tab +
                        "Distance (From Left End of Span) = " + Formatter(LengthFormat, Crit.MaxHoggingMoment.PositionToSpan) + NL;


                    // Uses the same deflection gate as the beam section, but stiffness is checked
                    // per segment, so spans can differ in what they print.
                    if (
                        IncludeDeflectionAndSlope &&
                        Formatter(LengthFormat, Crit.MaxDeflection * 1000M) != Formatter(LengthFormat, 0M)
                        )
                    {

                        if (Segment.UserDefinedFlexuralStiffness)
                        {
                            r += Tab + Tab + "Max. Span Deflection/End Slope:" + NL + Tab + Tab + Tab + "Value = " + Formatter(SmallLengthFormat, Crit.MaxDeflection * 1000M) + NL + Tab +
                                Tab + Tab + "Distance (From Left End of Span) = " + Formatter(LengthFormat, Crit.MaxDeflectionPosition) + NL + Tab + Tab + Tab +
                                "Slope at Left End = " + Utility.FormatNumber(Crit.LeftEndSlope, Utility.FindSmallNumberPrecision(Precision, Crit.LeftEndSlope)) + " rads (" + Formatter(AngleFormat, (decimal)Utility.ToDeg((double)Crit.LeftEndSlope)) + ")" + NL +
                                Tab + Tab + Tab + "Slope at Right End = " + Utility.FormatNumber(Crit.RightEndSlope, Utility.FindSmallNumberPrecision(Precision, Crit.RightEndSlope)) + " rads (" + Formatter(AngleFormat, (decimal)Utility.ToDeg((double)Crit.RightEndSlope)) + ")" + BR;
                        }
                        else
                            r += Tab + Tab + "Max. Span Deflection/End Slope:" + NL + Tab + Tab + Tab + "<i>(Please, set (E) and (I) material properties.)</i>" + BR;
                    }
                }
            }

            // Plain text keeps the same content with only bold and italic tags removed. No other
            // markup needs removing, because NL, BR and Tab are already plain characters in this
            // mode.
            if (!FormatWithHTML)
            {
                r = r.Replace("<b>", "");
                r = r.Replace("</b>", "");
                r = r.Replace("<i>", "");
                r = r.Replace("</i>", "");
            }

            return r;
        }

        /// <summary>
        /// Two-line plain-text horizontal check. The first line gives the symbolic terms of loads
        /// and reactions equal to zero; the second gives the numeric load sum, the reaction sum and
        /// their total. A formatted zero stands in when the load text is empty.
        /// </summary>
        public string FormattedSumHorizontalForcesCheck(int Precision = 2)
        {
            string r = _Loadcase.Loading.SumHorizontalLoadsText(Precision);
            return r + (string.IsNullOrEmpty(r) ? Utility.FormatNumber(0.0M, Precision) + " + " : " + ") + _Reactions.SumHorizontalReactionsText(2) + " = " +
            Utility.FormatNumber(0.0M, Precision) + Environment.NewLine +
            Utility.FormatLoadValue(_Loadcase.Loading.SumHorizontalLoads(), Beam.Load.Types.PointLoad, Precision) + " + " +
            Utility.FormatLoadValue(_Reactions.SumHorizontalReactions(), Beam.Load.Types.PointLoad, Precision) + " = " +
            Utility.FormatNumber(_Loadcase.Loading.SumHorizontalLoads() + _Reactions.SumHorizontalReactions(), Precision);
        }

        /// <summary>
        /// Same layout as the horizontal check, using the vertical sums.
        /// </summary>
        public string FormattedSumVerticalForcesCheck(int Precision = 2)
        {
            string r = _Loadcase.Loading.SumVerticalLoadsText(Precision);
            return r + (string.IsNullOrEmpty(r) ? Utility.FormatNumber(0.0M, Precision) + " + " : " + ") + _Reactions.SumVerticalReactionsText(2) + " = " +
            Utility.FormatNumber(0.0M, Precision) + Environment.NewLine +
            Utility.FormatLoadValue(_Loadcase.Loading.SumVerticalLoads(), Beam.Load.Types.PointLoad, Precision) + " + " +
            Utility.FormatLoadValue(_Reactions.SumVerticalReactions(), Beam.Load.Types.PointLoad, Precision) + " = " +
            Utility.FormatNumber(_Loadcase.Loading.SumVerticalLoads() + _Reactions.SumVerticalReactions(), Precision);
        }

        /// <summary>
        /// Same layout for moments about the left end, with a negative reaction sum wrapped in
        /// parentheses.
        /// </summary>
        public string FormattedSumMomentsCheck(int Precision = 2)
        {
            string r = _Loadcase.Loading.SumMomentsAtLeftText(Precision);
            return r + (string.IsNullOrEmpty(r) ? Utility.FormatNumber(0.0M, Precision) + " + " : " + ") + _Reactions.SumMomentsAtLeftText(2) + " = " +
            Utility.FormatNumber(0.0M, Precision) + Environment.NewLine +
            Utility.FormatLoadValue(_Loadcase.Loading.SumMomentsAtLeft(), Beam.Load.Types.Moment, Precision) + " + " + (_Reactions.SumMomentsAtLeft() < 0M ? "(" : "") + Utility.FormatLoadValue(_Reactions.SumMomentsAtLeft(), Beam.Load.Types.Moment, Precision) + (_Reactions.SumMomentsAtLeft() < 0M ? ")" : "") + " = " +
            Utility.FormatNumber(_Loadcase.Loading.SumMomentsAtLeft() + _Reactions.SumMomentsAtLeft(), Precision);
        }

        /// <summary>
        /// Finds the fragment covering the beam position and asks it at the distance from that
        /// fragment's own start. Any result whose 12-decimal text equals that of zero is then set
        /// to exactly 0, so tiny round-off values report as zero.
        /// </summary>
        public void DeflectionAndSlopeAt(decimal DistanceFromBeamLeft, out decimal Deflection, out decimal Slope)
        {
            Fragment _Section = _Sections.FragmentAtPoint(DistanceFromBeamLeft);
            _Section.DeflectionAndSlopeAt(DistanceFromBeamLeft - _Section.StartPoint, out Deflection, out Slope);


            if (Utility.FormatNumber(Deflection, 12) ==
                Utility.FormatNumber(0.0M, 12))
                Deflection = 0.0M;
            if (Utility.FormatNumber(Slope, 12) ==
                Utility.FormatNumber(0.0M, 12))
                Slope = 0.0M;
        }

        /// <summary>
        /// Moment at a distance from the beam's left end. The fragment is given its local distance,
        /// and the returned record carries the position both from the span's left end and from the
        /// beam's left end.
        /// </summary>
        public InternalForce MomentAt(decimal DistanceFromBeamLeft)
        {
            Fragment _Section = null;
            _Section = _Sections.FragmentAtPoint(DistanceFromBeamLeft);
            // Example: for a fragment starting at 6 on a span starting at 4, a query at 7.5 asks
            // the fragment at 1.5 and records PositionToSpan 3.5 and PositionToBeam 7.5.
            return new InternalForce(_Section.MomentAt(DistanceFromBeamLeft - _Section.StartPoint), DistanceFromBeamLeft - _Section.OnSpan.StartPoint, DistanceFromBeamLeft, _Section.OnSpan);
        }

        /// <summary>
        /// Same as MomentAt for shear. At a point shared by two fragments, the result is the value
        /// of whichever fragment FragmentAtPoint returns.
        /// </summary>
        public InternalForce ShearAt(decimal DistanceFromBeamLeft)
        {
            Fragment _Section = null;
            _Section = _Sections.FragmentAtPoint(DistanceFromBeamLeft);
            return new InternalForce(_Section.ShearAt(DistanceFromBeamLeft - _Section.StartPoint), DistanceFromBeamLeft - _Section.OnSpan.StartPoint, DistanceFromBeamLeft, _Section.OnSpan);
        }

        /// <summary>
        /// DistanceFromLeft is measured from the span's left end and is passed to the fragment
        /// as a distance from the fragment's own start.
        /// </summary>
        public decimal SegmentMomentAt(int Index, decimal DistanceFromLeft)
        {
            // Example: with the span starting at 4 and the found fragment starting at 6, a
            // DistanceFromLeft of 3 reaches the fragment as 3 + 4 - 6 = 1.
            Fragment _Section = _Sections.FragmentAtPoint(Index, DistanceFromLeft);
            return _Section.MomentAt(DistanceFromLeft + _Section.OnSpan.StartPoint - _Section.StartPoint);
        }

        /// <summary>
        /// Shear counterpart of SegmentMomentAt, using the same span-to-fragment distance
        /// conversion.
        /// </summary>
        public decimal SegmentShearAt(int Index, decimal DistanceFromLeft)
        {
            Fragment _Section = _Sections.FragmentAtPoint(Index, DistanceFromLeft);
            return _Section.ShearAt(DistanceFromLeft + _Section.OnSpan.StartPoint - _Section.StartPoint);
        }

        /// <summary>
        /// Replaces only the loadcase reference. Stored results are not recomputed, so checks and
        /// reports then pair the new loads with the old reactions.
        /// </summary>
        public void SetLoadcase(ref Beam.Loadcase Loadcase)
        {
            _Loadcase = Loadcase;
        }

        /// <summary>
        /// Serializes all state as 17 fields joined by one separator, in a fixed order that
        /// FromString reads back by position. Nested values use separators of their own, so their
        /// content does not split the outer list.
        /// </summary>
        public string ToString()
        {
            // The loadcase is stored only as its Index, with -1 when no loadcase is set.
            int _Index = -1;

            if (_Loadcase != null)
                _Index = _Loadcase.Index;

            List<string> _Result = new List<string>();
            _Result.Add(_IsAnalyzed.ToString());
            _Result.Add(_Sections.ToString());
            _Result.Add(_Reactions.ToString());
            _Result.Add(_CriticalValues.ToString());
            // Field 4 is the loadcase index. FromString skips it and takes the loadcase from its
            // argument instead.
            _Result.Add(_Index.ToString());
            _Result.Add(_SystemKMAT.ToString("|"));
            _Result.Add(_SystemUMAT.ToString("|"));
            _Result.Add(_LoadVectorExternal.ToString("|"));
            _Result.Add(_LoadVectorFEF.ToString("|"));
            _Result.Add(_LoadVectorEquivalent.ToString("|"));
            _Result.Add(_PartitionSystemKMAT.ToString("|"));
            _Result.Add(_PartitionSystemUMAT.ToString("|"));
            _Result.Add(_PartitionLoadVectorEquivalent.ToString("|"));
            _Result.Add(_ArrangedSystemKMAT.ToString("|"));
            _Result.Add(_ArrangedLoadVectorEquivalent.ToString("|"));
            // DOF lists use a separator different from the matrices and the outer list.
            _Result.Add(Utility.ListToString(_RestrainedDOFs, "Ï"));
            _Result.Add(Utility.ListToString(_FreeDOFs, "Ï"));

            return Utility.ListToString(_Result, "¤");
        }

        /// <summary>
        /// Reads the fields written by ToString by position, so the two orders must stay in step,
        /// and at least 17 fields must be present. bool.Parse expects the "True" or "False" text
        /// that bool.ToString produced.
        /// </summary>
        public void FromString(Beam Beam, Beam.Loadcase Loadcase, string DataSource)
        {
            _Loadcase = Loadcase;
            // Splits only on the outer separator; each field is then handed to the constructor of
            // its own type, which splits on that type's separator.
            List<string> _DefinitionList = Utility.ListFromString(DataSource, "¤");
            _IsAnalyzed = bool.Parse(_DefinitionList[0]);
            // Fragments and critical values need the beam to resolve their span references;
            // reactions and matrices are rebuilt from text alone.
            _Sections = new Fragments(Beam, _DefinitionList[1]);
            _Reactions = new Reactions(_DefinitionList[2]);
            _CriticalValues = new KeyAnalysisValues(Beam, _DefinitionList[3]);
            _SystemKMAT = new Matrix(_DefinitionList[5], "|");
            _SystemUMAT = new Matrix(_DefinitionList[6], "|");
            _LoadVectorExternal = new Matrix(_DefinitionList[7], "|");
            _LoadVectorFEF = new Matrix(_DefinitionList[8], "|");
            _LoadVectorEquivalent = new Matrix(_DefinitionList[9], "|");
            _PartitionSystemKMAT = new Matrix(_DefinitionList[10], "|");
            _PartitionSystemUMAT = new Matrix(_DefinitionList[11], "|");
            _PartitionLoadVectorEquivalent = new Matrix(_DefinitionList[12], "|");
            _ArrangedSystemKMAT = new Matrix(_DefinitionList[13], "|");
            _ArrangedLoadVectorEquivalent = new Matrix(_DefinitionList[14], "|");
            // DOF lists are parsed back into integer lists.
            _RestrainedDOFs = Utility.NumericListFromString(_DefinitionList[15], "Ï");
            _FreeDOFs = Utility.NumericListFromString(_DefinitionList[16], "Ï");
        }

        #endregion

        #region Internal Subroutines

        /// <summary>
        /// Recomputes the beam-level critical values from the current fragments. End moments and
        /// shears are taken at 0 and at the last fragment's end, extremes by scanning every
        /// fragment, and finally deflection and end slopes. The stored values are not refreshed on
        /// their own, so this must run again after the fragments change.
        /// </summary>
        internal void UpdateCriticalAnalysisValues()
        {
            _CriticalValues.MomentAtLeft = MomentAt(0M);
            // Beam length is the last fragment's StartPoint plus its Length; for example, a last
            // fragment starting at 8 with length 2 gives 10.
            _CriticalValues.MomentAtRight = MomentAt(_Sections[_Sections.Count].StartPoint + _Sections[_Sections.Count].Length);
            _CriticalValues.ShearAtLeft = ShearAt(0M);
            _CriticalValues.ShearAtRight = ShearAt(_Sections[_Sections.Count].StartPoint + _Sections[_Sections.Count].Length);
            // Sagging and hogging values are derived from the same scans as MaxMoment and
            // MinMoment, filtered by sign.
            _CriticalValues.MaxSaggingMoment = MaxSagHogMomentInBeam(true);
            _CriticalValues.MaxHoggingMoment = MaxSagHogMomentInBeam(false);
            _CriticalValues.MaxMoment = MaxMinMomentInBeam(true);
            _CriticalValues.MinMoment = MaxMinMomentInBeam(false);
            _CriticalValues.MaxShear = MaxMinShearInBeam(true);
            _CriticalValues.MinShear = MaxMinShearInBeam(false);

            CriticalBeamDeflectionAndSlopeValues(
                out _CriticalValues.MaxDeflection,
                out _CriticalValues.MaxDeflectionPosition,
                out _CriticalValues.LeftEndSlope,
                out _CriticalValues.RightEndSlope
                );
        }

        #endregion

        #region Private Subroutines

        /// <summary>
        /// Uses the span-scoped lookup at distance 0, so the fragment is taken from this span even
        /// where the point is shared with the previous span. The record gets span position 0 and
        /// the span's start as its beam position.
        /// </summary>
        private InternalForce ShearInSpan_Left(int SpanIndex)
        {
            decimal Position = _Sections[1].OnSpan.Beam.BeamSegments[SpanIndex].StartPoint;
            return new InternalForce(SegmentShearAt(SpanIndex, 0M), 0M, Position, _Sections[1].OnSpan.Beam.BeamSegments[SpanIndex]);
        }

        /// <summary>
        /// Beam-level lookup at the span's end point, so the record's span is the span of the
        /// fragment FragmentAtPoint returns there.
        /// </summary>
        private InternalForce ShearInSpan_Right(int SpanIndex)
        {
            decimal Position = _Sections[1].OnSpan.Beam.BeamSegments[SpanIndex].EndPoint;
            return ShearAt(Position);
        }

        /// <summary>
        /// Moment at the span's start, taken through the beam-level lookup.
        /// </summary>
        private InternalForce SpanMoment_Left(int SpanIndex)
        {
            decimal Position = _Sections[1].OnSpan.Beam.BeamSegments[SpanIndex].StartPoint;
            return MomentAt(Position);
        }

        /// <summary>
        /// Moment at the span's end, taken through the beam-level lookup.
        /// </summary>
        private InternalForce SpanMoment_Right(int SpanIndex)
        {
            decimal Position = _Sections[1].OnSpan.Beam.BeamSegments[SpanIndex].EndPoint;
            return MomentAt(Position);
        }

        /// <summary>
        /// Scans only the fragments whose span has this Index. The first match seeds the result,
        /// and later ones replace it only when strictly larger, or strictly smaller when Max is
        /// false, so ties keep the first fragment in enumeration order. With no matching fragment,
        /// the cleared result (zero value, null span) is returned.
        /// </summary>
        private InternalForce MaxMinShearInSpan(int SpanIndex, bool Max = true)
        {
            InternalForce _Result = new InternalForce();
            bool _FirstFound = false;
            decimal _CalcValue = 0M;
            decimal _FoundValue = 0M;
            decimal _DistanceValue = 0M;
            _Result.Clear();
            foreach (Fragment _Section in _Sections)
            {
                if (_Section.OnSpan.Index == SpanIndex)
                {
                    if (Max)
                    {
                        // The fragment reports its extreme shear and that extreme's distance from
                        // the fragment's start through the ref arguments.
                        _Section.GetMaxShearParameters(ref _CalcValue, ref _DistanceValue);
                        if (!_FirstFound)
                        {
                            _FoundValue = _CalcValue;
                            // Converts the local distance into span and beam positions. For
                            // example, a fragment at 10 on a span starting at 8 with its extreme
                            // at 0.5 gives PositionToSpan 2.5 and PositionToBeam 10.5.
                            _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                            _FirstFound = true;
                        }
                        else
                        {
                            if (_CalcValue > _FoundValue)
                            {
                                _FoundValue = _CalcValue;
                                _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                            }
                        }
                    }
                    else
                    {
                        // Minimum branch: each fragment's min shear candidate is used, with the
                        // same seeding and strict comparison.
                        _Section.GetMinShearParameters(ref _CalcValue, ref _DistanceValue);
                        if (!_FirstFound)
                        {
                            _FoundValue = _CalcValue;
                            _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                            _FirstFound = true;
                        }
                        else
                        {
                            if (_CalcValue < _FoundValue)
                            {
                                _FoundValue = _CalcValue;
                                _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                            }
                        }
                    }
                }
            }
            return _Result;
        }

        /// <summary>
        /// Beam-wide version of MaxMinShearInSpan: every fragment is scanned, with the same
        /// seeding, strict comparison and tie rule.
        /// </summary>
        private InternalForce MaxMinShearInBeam(bool Max = true)
        {
            InternalForce _Result = new InternalForce();
            bool _FirstFound = false;
            decimal _CalcValue = 0M;
            decimal _FoundValue = 0M;
            decimal _DistanceValue = 0M;
            _Result.Clear();
            foreach (Fragment _Section in _Sections)
            {
                if (Max)
                {
                    _Section.GetMaxShearParameters(ref _CalcValue, ref _DistanceValue);
                    if (!_FirstFound)
                    {
                        _FoundValue = _CalcValue;
                        _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                        _FirstFound = true;
                    }
                    else
                    {
                        if (_CalcValue > _FoundValue)
                        {
                            _FoundValue = _CalcValue;
                            _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                        }
                    }
                }
                else
                {
                    _Section.GetMinShearParameters(ref _CalcValue, ref _DistanceValue);
                    if (!_FirstFound)
                    {
                        _FoundValue = _CalcValue;
                        _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                        _FirstFound = true;
                    }
                    else
                    {
                        if (_CalcValue < _FoundValue)
                        {
                            _FoundValue = _CalcValue;
                            _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                        }
                    }
                }
            }
            return _Result;
        }

        /// <summary>
        /// Sagging is only a positive span maximum, and hogging only a negative span minimum;
        /// otherwise the result is cleared, which the report prints as "(None)". For example,
        /// moments between -12 and -3 give no sagging, because the maximum is -3, and give hogging
        /// -12.
        /// </summary>
        private InternalForce MaxSagHogMomentInSpan(int SpanIndex, bool Sag = true)
        {
            InternalForce _SagMoment;
            InternalForce _HogMoment;
            InternalForce _Result = new InternalForce();

            if (Sag)
            {
                _SagMoment = MaxMinMomentInSpan(SpanIndex, true);
                if (_SagMoment.Value > 0M)
                    _Result = _SagMoment;
                else
                    _Result.Clear();
            }
            else
            {
                _HogMoment = MaxMinMomentInSpan(SpanIndex, false);
                if (_HogMoment.Value < 0M)
                    _Result = _HogMoment;
                else
                    _Result.Clear();
            }

            return _Result;
        }

        /// <summary>
        /// Finds the span's moment extreme. For the maximum, each fragment's max candidate is
        /// compared. For the minimum, both its max and its min candidates are compared and the
        /// lowest is kept, with one running value shared across all fragments. The result is
        /// updated field by field on a default struct, so with no match it comes back with zero
        /// value and a null span.
        /// </summary>
        private InternalForce MaxMinMomentInSpan(int SpanIndex, bool Max = true)
        {
            InternalForce _Result = new InternalForce();
            bool _FirstFound = false;
            decimal _CalcValue = 0M;
            decimal _FoundValue = 0M;
            decimal _DistanceValue = 0M;

            foreach (Fragment _Section in _Sections)
            {
                if (_Section.OnSpan.Index == SpanIndex)
                {
                    if (Max)
                    {
                        _Section.GetMaxMomentParameters(ref _CalcValue, ref _DistanceValue);
                        if (!_FirstFound)
                        {
                            _FoundValue = _CalcValue;
                            _Result.Value = _CalcValue;
                            _Result.PositionToSpan = _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint;
                            _Result.PositionToBeam = _Section.StartPoint + _DistanceValue;
                            _Result.OnSpan = _Section.OnSpan;
                            _FirstFound = true;
                        }
                        else
                        {
                            if (_CalcValue > _FoundValue)
                            {
                                _FoundValue = _CalcValue;
                                _Result.Value = _CalcValue;
                                _Result.PositionToSpan = _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint;
                                _Result.PositionToBeam = _Section.StartPoint + _DistanceValue;
                                _Result.OnSpan = _Section.OnSpan;
                            }
                        }
                    }
                    else
                    {
                        // The minimum branch first offers the fragment's max candidate, so a
                        // fragment whose min query is higher still cannot lower the result with
                        // it.
                        _Section.GetMaxMomentParameters(ref _CalcValue, ref _DistanceValue);
                        if (!_FirstFound)
                        {
                            _FoundValue = _CalcValue;
                            _Result.Value = _CalcValue;
                            _Result.PositionToSpan = _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint;
                            _Result.PositionToBeam = _Section.StartPoint + _DistanceValue;
                            _Result.OnSpan = _Section.OnSpan;
                            _FirstFound = true;
                        }
                        else
                        {
                            if (_CalcValue < _FoundValue)
                            {
                                _FoundValue = _CalcValue;
                                _Result.Value = _CalcValue;
                                _Result.PositionToSpan = _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint;
                                _Result.PositionToBeam = _Section.StartPoint + _DistanceValue;
                                _Result.OnSpan = _Section.OnSpan;
                            }
                        }
                        // Then offers the min candidate. It is compared against a running value
                        // that may have just been set from this same fragment's maximum.
                        _Section.GetMinMomentParameters(ref _CalcValue, ref _DistanceValue);
                        if (!_FirstFound)
                        {
                            _FoundValue = _CalcValue;
                            _Result.Value = _CalcValue;
                            _Result.PositionToSpan = _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint;
                            _Result.PositionToBeam = _Section.StartPoint + _DistanceValue;
                            _Result.OnSpan = _Section.OnSpan;
                            _FirstFound = true;
                        }
                        else
                        {
                            if (_CalcValue < _FoundValue)
                            {
                                _FoundValue = _CalcValue;
                                _Result.Value = _CalcValue;
                                _Result.PositionToSpan = _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint;
                                _Result.PositionToBeam = _Section.StartPoint + _DistanceValue;
                                _Result.OnSpan = _Section.OnSpan;
                            }
                        }
                    }
                }
            }
            return _Result;
        }

        /// <summary>
        /// Beam-wide version of the sign filter in MaxSagHogMomentInSpan, built on
        /// MaxMinMomentInBeam.
        /// </summary>
        private InternalForce MaxSagHogMomentInBeam(bool Sag = true)
        {
            InternalForce _SagMoment;
            InternalForce _HogMoment;
            InternalForce _Result = new InternalForce();

            if (Sag)
            {
                _SagMoment = MaxMinMomentInBeam(true);
                if (_SagMoment.Value > 0M)
                    _Result = _SagMoment;
                else
                    _Result.Clear();
            }
            else
            {
                _HogMoment = MaxMinMomentInBeam(false);
                if (_HogMoment.Value < 0M)
                    _Result = _HogMoment;
                else
                    _Result.Clear();
            }

            return _Result;
        }

        /// <summary>
        /// Beam-wide moment extreme. Only max candidates are used for Max and only min candidates
        /// otherwise; ties keep the first fragment in enumeration order.
        /// </summary>
        private InternalForce MaxMinMomentInBeam(bool Max = true)
        {
            InternalForce _Result = new InternalForce();
            bool _FirstFound = false;
            decimal _CalcValue = 0M;
            decimal _FoundValue = 0M;
            decimal _DistanceValue = 0M;
            _Result.Clear();
            foreach (Fragment _Section in _Sections)
            {
                if (Max)
                {
                    _Section.GetMaxMomentParameters(ref _CalcValue, ref _DistanceValue);
                    if (!_FirstFound)
                    {
                        _FoundValue = _CalcValue;
                        _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                        _FirstFound = true;
                    }
                    else
                    {
                        if (_CalcValue > _FoundValue)
                        {
                            _FoundValue = _CalcValue;
                            _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                        }
                    }
                }
                else
                {
                    _Section.GetMinMomentParameters(ref _CalcValue, ref _DistanceValue);
                    if (!_FirstFound)
                    {
                        _FoundValue = _CalcValue;
                        _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                        _FirstFound = true;
                    }
                    else
                    {
                        if (_CalcValue < _FoundValue)
                        {
                            _FoundValue = _CalcValue;
                            _Result = new InternalForce(_CalcValue, _Section.StartPoint + _DistanceValue - _Section.OnSpan.StartPoint, _Section.StartPoint + _DistanceValue, _Section.OnSpan);
                        }
                    }
                }
            }
            return _Result;
        }

        /// <summary>
        /// Keeps the deflection with the largest absolute value over all fragments, with its sign,
        /// and measures its position from the beam's left end. End slopes come from the first and
        /// the last fragment. For example, -0.002 in fragment 1 and 0.0015 elsewhere keeps -0.002.
        /// </summary>
        private void CriticalBeamDeflectionAndSlopeValues(out decimal MaxDeflection, out decimal MaxDeflectionPosition, out decimal LeftEndSlope, out decimal RightEndSlope)
        {
            MaxDeflection = 0.0M;
            MaxDeflectionPosition = 0.0M;
            LeftEndSlope = 0.0M;
            RightEndSlope = 0.0M;

            foreach (Fragment _Section in this.Sections)
            {
                // The fragment whose Index is 1 sets the starting value without any comparison.
                if (_Section.Index == 1)
                {
                    MaxDeflection = _Section.MaxDeflection;
                    MaxDeflectionPosition = _Section.StartPoint + _Section.MaxDeflectionPosition;
                }
                else
                {
                    // Strict comparison, so an equal magnitude found later does not move the
                    // reported position.
                    if (Math.Abs(_Section.MaxDeflection) > Math.Abs(MaxDeflection))
                    {
                        MaxDeflection = _Section.MaxDeflection;
                        MaxDeflectionPosition = _Section.StartPoint + _Section.MaxDeflectionPosition;
                    }
                }
            }

            // Assigned after the loop, so the slopes do not depend on which fragment held the
            // deflection.
            LeftEndSlope = this.Sections[1].LeftEndSlope;
            RightEndSlope = this.Sections[this.Sections.Count].RightEndSlope;
        }

        /// <summary>
        /// Span version of the search. Position is measured from the span's left end, LeftEndSlope
        /// comes from the first matching fragment, and RightEndSlope is overwritten on each match
        /// so it ends as the last one's. All four outputs stay zero when no fragment belongs to the
        /// span.
        /// </summary>
        private void CriticalSpanDeflectionAndSlopeValues(int SpanIndex, out decimal MaxDeflection, out decimal MaxDeflectionPosition, out decimal LeftEndSlope, out decimal RightEndSlope)
        {
            MaxDeflection = 0.0M;
            MaxDeflectionPosition = 0.0M;
            LeftEndSlope = 0.0M;
            RightEndSlope = 0.0M;

            bool _Found = false;

            foreach (Fragment _Section in this.Sections)
            {
                if (_Section.OnSpan.Index == SpanIndex)
                {
                    if (!_Found)
                    {
                        MaxDeflection = _Section.MaxDeflection;
                        MaxDeflectionPosition = _Section.StartPoint + _Section.MaxDeflectionPosition - _Section.OnSpan.StartPoint;
                        // Only the first matching fragment supplies the left slope.
                        LeftEndSlope = _Section.LeftEndSlope;
                        _Found = true;
                    }
                    else
                    {
                        if (Math.Abs(_Section.MaxDeflection) > Math.Abs(MaxDeflection))
                        {
                            MaxDeflection = _Section.MaxDeflection;
                            MaxDeflectionPosition = _Section.StartPoint + _Section.MaxDeflectionPosition - _Section.OnSpan.StartPoint;
                        }
                    }

                    // Runs for every matching fragment, so the last match wins.
                    RightEndSlope = _Section.RightEndSlope;
                }
            }
        }

        /// <summary>
        /// Reports whether the fragment at the given point has any entries in its Loading
        /// collection. A fragment index of 0 yields false without a lookup.
        /// </summary>
        private bool UDLAtPoint(ref decimal PointFromLeftOfBeam)
        {
            bool _Result = false;
            int _Index = SectionIndexFromDistance(PointFromLeftOfBeam);

            if (_Index == 0)
                _Result = false;
            else
                _Result = _Sections[_Index].Loading.Count > 0 ? true : false;

            return _Result;
        }

        /// <summary>
        /// Returns the Index of the first fragment whose closed range from StartPoint to EndPoint
        /// contains the distance. A boundary shared by two fragments therefore resolves to the one
        /// enumerated first. Returns -1 when no fragment covers the distance.
        /// </summary>
        private int SectionIndexFromDistance(decimal DistanceFromBeamLeft)
        {
            foreach (Fragment _Section in _Sections)
            {
                if (DistanceFromBeamLeft >= _Section.StartPoint && DistanceFromBeamLeft <= _Section.EndPoint)
                    return _Section.Index;
            }
            return -1;
        }

        #endregion

        #region "Private Memory Management Subroutines"

        /// <summary>
        /// Puts every owned object into its empty state: new empty collections, 0x0 matrices,
        /// cleared critical values and IsAnalyzed false. The loadcase reference is left as it is.
        /// </summary>
        private void InitializeAllObjects()
        {
            _IsAnalyzed = false;
            // Clear acts on the struct field in place, because a field is a variable rather than a
            // copy.
            _CriticalValues.Clear();
            _Sections = new Fragments();
            _Reactions = new Reactions();
            _SystemKMAT = new Matrix(0, 0);
            _SystemUMAT = new Matrix(0, 0);
            _LoadVectorExternal = new Matrix(0, 0);
            _LoadVectorFEF = new Matrix(0, 0);
            _LoadVectorEquivalent = new Matrix(0, 0);
            _PartitionSystemKMAT = new Matrix(0, 0);
            _PartitionSystemUMAT = new Matrix(0, 0);
            _PartitionLoadVectorEquivalent = new Matrix(0, 0);
            _ArrangedSystemKMAT = new Matrix(0, 0);
            _ArrangedLoadVectorEquivalent = new Matrix(0, 0);
            _RestrainedDOFs = new List<int>();
            _FreeDOFs = new List<int>();
        }

        /// <summary>
        /// Clears the critical values and sets every other owned reference to null. Clear
        /// immediately follows it with InitializeAllObjects, so only the finalizer leaves the
        /// instance in this state.
        /// </summary>
        private void DestroyAllObjects()
        {
            _CriticalValues.Clear();
            _Sections = null;
            _Reactions = null;
            _SystemKMAT = null;
            _SystemUMAT = null;
            _LoadVectorExternal = null;
            _LoadVectorFEF = null;
            _LoadVectorEquivalent = null;
            _PartitionSystemKMAT = null;
            _PartitionSystemUMAT = null;
            _PartitionLoadVectorEquivalent = null;
            _ArrangedSystemKMAT = null;
            _ArrangedLoadVectorEquivalent = null;
            _RestrainedDOFs = null;
            _FreeDOFs = null;
        }

        #endregion

        #region Auxialliary Class "InternalForce"
        /// <summary>
        /// A value together with where it occurs: its distance from its span's left end, its
        /// distance from the beam's left end, and the span itself. Being a struct, each assignment
        /// copies it, so changing one copy leaves the others unchanged.
        /// </summary>
        public struct InternalForce
        {
            public decimal Value;
            public decimal PositionToSpan;
            public decimal PositionToBeam;
            public Beam.Segment OnSpan;

            /// <summary>
            /// ": this()" gives every field its default before the body runs, as struct
            /// constructors require.
            /// </summary>
            public InternalForce(decimal Value, decimal PositionToSpan, decimal PositionToBeam, Beam.Segment OnSpan)
                : this()
            {
                this.Value = Value;
                this.PositionToSpan = PositionToSpan;
                this.PositionToBeam = PositionToBeam;
                this.OnSpan = OnSpan;
            }

            /// <summary>
            /// Every field is assigned before FromString because a struct constructor may call an
            /// instance method only once all fields are set. OnSpan stays null unless the stored
            /// span index is positive.
            /// </summary>
            internal InternalForce(Beam Beam, string DataSource)
            {
                Value = 0.0M;
                PositionToSpan = 0.0M;
                PositionToBeam = 0.0M;
                OnSpan = null;
                FromString(Beam, DataSource);
            }

            /// <summary>
            /// Counts as "no value" only when all four fields are at their defaults; a zero value
            /// placed on a span still counts as present.
            /// </summary>
            public bool IsNull()
            {
                if (Value == 0M && PositionToSpan == 0M && PositionToBeam == 0M && OnSpan == null)
                    return true;
                return false;
            }

            /// <summary>
            /// Prints "(None)" for a null record. Otherwise it prints the load-formatted value and,
            /// when ShowDetails is set, the beam position in metres followed by the span name.
            /// </summary>
            public string FormatValue(Beam.Load.Types Type, int Precision = 2, bool ShowDetails = true)
            {
                return IsNull() ? "(None)" : Utility.FormatLoadValue(Value, Type, Precision) + (ShowDetails ? "  At " + Utility.FormatNumber(PositionToBeam, Precision) + " m (" + OnSpan.Name("Span") + ")" : "");
            }

            /// <summary>
            /// Prints "-" for a null record, otherwise the beam position and span name without the
            /// value.
            /// </summary>
            public string FormatLocation(int Precision = 2)
            {
                return IsNull() ? "-" : Utility.FormatNumber(PositionToBeam, Precision) + " m (" + OnSpan.Name("Span") + ")";
            }

            /// <summary>
            /// Resets all four fields, which makes IsNull true afterwards.
            /// </summary>
            public void Clear()
            {
                Value = 0.0M;
                PositionToBeam = 0.0M;
                PositionToSpan = 0.0M;
                OnSpan = null;
            }

            /// <summary>
            /// Writes the four fields, joined by their own separator, in the order FromString reads
            /// them. A null span is written as index -1.
            /// </summary>
            public string ToString()
            {
                int _Index = -1;

                if (OnSpan != null)
                    _Index = OnSpan.Index;

                List<string> _Result = new List<string>();
                _Result.Add(Value.ToString());
                _Result.Add(PositionToSpan.ToString());
                _Result.Add(PositionToBeam.ToString());
                _Result.Add(_Index.ToString());

                return Utility.ListToString(_Result, "ð");
            }

            /// <summary>
            /// Reads the four fields by position. An index of 0 or less leaves OnSpan unchanged, so
            /// when this is called on an existing value, its previous span is kept.
            /// </summary>
            public void FromString(Beam Beam, string DataSource)
            {
                int _Index = -1;
                List<string> _DefinitionList = Utility.ListFromString(DataSource, "ð");
                Value = decimal.Parse(_DefinitionList[0]);
                PositionToSpan = decimal.Parse(_DefinitionList[1]);
                PositionToBeam = decimal.Parse(_DefinitionList[2]);
                _Index = int.Parse(_DefinitionList[3]);

                // Positive indices are looked up in the beam's segments, the same indexing used
                // for span Index elsewhere in this class.
                if (_Index > 0)
                    OnSpan = Beam.BeamSegments[_Index];
            }
        }
        #endregion

        #region Auxialliary Class "KeyAnalysisValues"
        /// <summary>
        /// All critical quantities of a beam or a span: ten InternalForce records plus four
        /// decimals for the largest deflection, its position and the two end slopes.
        /// </summary>
        public struct KeyAnalysisValues
        {
            public InternalForce MaxSaggingMoment;
            public InternalForce MaxHoggingMoment;
            public InternalForce MaxMoment;
            public InternalForce MinMoment;
            public InternalForce MaxShear;
            public InternalForce MinShear;
            public InternalForce MomentAtLeft;
            public InternalForce MomentAtRight;
            public InternalForce ShearAtLeft;
            public InternalForce ShearAtRight;
            public decimal MaxDeflection;
            public decimal MaxDeflectionPosition;
            public decimal LeftEndSlope;
            public decimal RightEndSlope;

            /// <summary>
            /// Assigns every field first, as a struct constructor must before calling FromString.
            /// The deflection fields stay zero when the data holds only the ten force records.
            /// </summary>
            internal KeyAnalysisValues(Beam Beam, string DataSource)
            {
                MaxSaggingMoment = new InternalForce();
                MaxHoggingMoment = new InternalForce();
                MaxMoment = new InternalForce();
                MinMoment = new InternalForce();
                MaxShear = new InternalForce();
                MinShear = new InternalForce();
                MomentAtLeft = new InternalForce();
                MomentAtRight = new InternalForce();
                ShearAtLeft = new InternalForce();
                ShearAtRight = new InternalForce();
                MaxDeflection = 0.0M;
                MaxDeflectionPosition = 0.0M;
                LeftEndSlope = 0.0M;
                RightEndSlope = 0.0M;
                FromString(Beam, DataSource);
            }

            /// <summary>
            /// Picks whichever of MaxMoment and MinMoment has the larger magnitude, taking
            /// MaxMoment on a tie. AbsoluteValue removes the sign only on the returned copy. For
            /// example, Max 40 and Min -55 return MinMoment, or 55 when AbsoluteValue is set.
            /// </summary>
            public InternalForce CriticalMoment(bool AbsoluteValue = false)
            {
                InternalForce _Result = Math.Abs(MaxMoment.Value) >= Math.Abs(MinMoment.Value) ? MaxMoment : MinMoment;

                if (AbsoluteValue)
                    _Result.Value = Math.Abs(_Result.Value);

                return _Result;
            }

            /// <summary>
            /// Uses the same choice as CriticalMoment. Hogging is returned only when the governing
            /// moment is negative; zero counts as sagging.
            /// </summary>
            public MomentTypes CriticalMomentType()
            {
                InternalForce _Result = Math.Abs(MaxMoment.Value) >= Math.Abs(MinMoment.Value) ? MaxMoment : MinMoment;

                if (_Result.Value < 0)
                    return MomentTypes.Hogging;
                else
                    return MomentTypes.Sagging;
            }

            /// <summary>
            /// Same selection rule as CriticalMoment, applied to MaxShear and MinShear.
            /// </summary>
            public InternalForce CriticalShear(bool AbsoluteValue = false)
            {
                InternalForce _Result = Math.Abs(MaxShear.Value) >= Math.Abs(MinShear.Value) ? MaxShear : MinShear;

                if (AbsoluteValue)
                    _Result.Value = Math.Abs(_Result.Value);

                return _Result;
            }

            /// <summary>
            /// Assigns the named record. The deflection and slope values have no enum member, and
            /// any value outside the listed members changes nothing.
            /// </summary>
            public void SetValue(KeyAnalysisValueTypes ValueType, InternalForce NewValue)
            {
                if (ValueType == KeyAnalysisValueTypes.MaxSaggingMoment)
                    MaxSaggingMoment = NewValue;
                else if (ValueType == KeyAnalysisValueTypes.MaxHoggingMoment)
                    MaxHoggingMoment = NewValue;
                else if (ValueType == KeyAnalysisValueTypes.MaxMoment)
                    MaxMoment = NewValue;
                else if (ValueType == KeyAnalysisValueTypes.MinMoment)
                    MinMoment = NewValue;
                else if (ValueType == KeyAnalysisValueTypes.MaxShear)
                    MaxShear = NewValue;
                else if (ValueType == KeyAnalysisValueTypes.MinShear)
                    MinShear = NewValue;
                else if (ValueType == KeyAnalysisValueTypes.MomentAtLeft)
                    MomentAtLeft = NewValue;
                else if (ValueType == KeyAnalysisValueTypes.MomentAtRight)
                    MomentAtRight = NewValue;
                else if (ValueType == KeyAnalysisValueTypes.ShearAtLeft)
                    ShearAtLeft = NewValue;
                else if (ValueType == KeyAnalysisValueTypes.ShearAtRight)
                    ShearAtRight = NewValue;
            }

            /// <summary>
            /// Each InternalForce.Clear call resets that struct field in place, because fields are
            /// variables.
            /// </summary>
            public void Clear()
            {
                MaxSaggingMoment.Clear();
                MaxHoggingMoment.Clear();
                MaxMoment.Clear();
                MinMoment.Clear();
                MaxShear.Clear();
                MinShear.Clear();
                MomentAtLeft.Clear();
                MomentAtRight.Clear();
                ShearAtLeft.Clear();
                ShearAtRight.Clear();
                MaxDeflection = 0.0M;
                MaxDeflectionPosition = 0.0M;
                LeftEndSlope = 0.0M;
                RightEndSlope = 0.0M;
            }

            /// <summary>
            /// Writes 14 fields, ten nested records followed by four decimals, joined by a
            /// separator different from the one inside InternalForce. FromString relies on this
            /// order.
            /// </summary>
            public string ToString()
            {
                List<string> _Result = new List<string>();
                _Result.Add(MaxSaggingMoment.ToString());
                _Result.Add(MaxHoggingMoment.ToString());
                _Result.Add(MaxMoment.ToString());
                _Result.Add(MinMoment.ToString());
                _Result.Add(MaxShear.ToString());
                _Result.Add(MinShear.ToString());
                _Result.Add(MomentAtLeft.ToString());
                _Result.Add(MomentAtRight.ToString());
                _Result.Add(ShearAtLeft.ToString());
                _Result.Add(ShearAtRight.ToString());

                _Result.Add(MaxDeflection.ToString());
                _Result.Add(MaxDeflectionPosition.ToString());
                _Result.Add(LeftEndSlope.ToString());
                _Result.Add(RightEndSlope.ToString());

                return Utility.ListToString(_Result, "ç");
            }

            /// <summary>
            /// Reads the ten records by position. The four deflection fields are read only when
            /// more than ten entries exist, and then all 14 must be present.
            /// </summary>
            public void FromString(Beam Beam, string DataSource)
            {
                List<string> _DefinitionList = Utility.ListFromString(DataSource, "ç");
                MaxSaggingMoment = new InternalForce(Beam, _DefinitionList[0]);
                MaxHoggingMoment = new InternalForce(Beam, _DefinitionList[1]);
                MaxMoment = new InternalForce(Beam, _DefinitionList[2]);
                MinMoment = new InternalForce(Beam, _DefinitionList[3]);
                MaxShear = new InternalForce(Beam, _DefinitionList[4]);
                MinShear = new InternalForce(Beam, _DefinitionList[5]);
                MomentAtLeft = new InternalForce(Beam, _DefinitionList[6]);
                MomentAtRight = new InternalForce(Beam, _DefinitionList[7]);
                ShearAtLeft = new InternalForce(Beam, _DefinitionList[8]);
                ShearAtRight = new InternalForce(Beam, _DefinitionList[9]);

                // Shorter data that holds only the force records leaves the deflection fields as
                // they were.
                if (_DefinitionList.Count > 10)
                {
                    MaxDeflection = decimal.Parse(_DefinitionList[10]);
                    MaxDeflectionPosition = decimal.Parse(_DefinitionList[11]);
                    LeftEndSlope = decimal.Parse(_DefinitionList[12]);
                    RightEndSlope = decimal.Parse(_DefinitionList[13]);
                }
            }
        }
        #endregion

        /// <summary>
        /// Explicit values from 3 to 12 name the ten force records of KeyAnalysisValues, as used by
        /// SetValue.
        /// </summary>
        public enum KeyAnalysisValueTypes
        {
            MaxSaggingMoment = 3,
            MaxHoggingMoment = 4,
            MaxMoment = 5,
            MinMoment = 6,
            MaxShear = 7,
            MinShear = 8,
            MomentAtLeft = 9,
            MomentAtRight = 10,
            ShearAtLeft = 11,
            ShearAtRight = 12,
        }

        /// <summary>
        /// Sagging stands for a positive governing moment and Hogging for a negative one, as
        /// CriticalMomentType decides.
        /// </summary>
        public enum MomentTypes
        {
            Sagging = 1,
            Hogging = 2
        }
    }
}
