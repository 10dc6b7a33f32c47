using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MatrixLibrary;

/// \mainpage Beam Analysis Solver Library
/// 
/// A simply-supported and continuous beam analysis solver library.
/// This beam analysis solver library performs a first-order beam analysis.
/// The object oriented library can be used for simply-supported and continuous beams and
/// for determining maximum deflections, slopes, and maximum support reactions inclusive
/// of maximum bending moments and shear forces along the beam.
/// The library contains a Solver class for performing the analysis on the beam object.
/// The beam object is made up of a set of segments and  a set of support objects.
/// These object classes are structured to suit engineering deterministic beam analysis..
/// 
/// In order to calculate the beam support reactions, we use the stiffness method.
/// This approach results in a set of 'n' simultaneous equations.
/// Where we are working with a determinate system, the number of simultaneous equations are equivalent to the number of external forces.
/// In the indeterminate system, the number of simultaneous equations are equivalent to the number of redundant forces on the structure.

namespace BeamAnalysisLibrary
{
    /// <summary>
    /// A Beam object is simply a lineal structure that is carefully defined.
    /// <![CDATA[
    /// The ordering of the direction of the beam segment is left to right for direction = East.
    /// The ordering of the direction of the beam segment is right to left for direction = West.
    /// This frame work can be improved further for direction = North.
    /// ]]>
    /// A beam is limited to two forms of supports Prime or Auxiliary, on opposite ends of the beam segment.
    /// A Beam object can have at least 1 to an unlimited number of segments.
    /// <![CDATA[
    ///   0              1              2                                  n-1             n
    /// |°|--------------°--------------°-------------- ..... --------------°-------------<°>--------------°|°|
    /// ]]>
    /// </summary>
    public partial class Beam
    {
        /// <summary>
        /// Solver.
        /// </summary>
        private AnalysisSolver Solver;

        /// <summary>
        /// Name of beam, if exists.
        /// </summary>
        private string _Name = "";

        /// <summary>
        /// Breadth of beam section.
        /// </summary>
        private decimal _Breadth = 300;

        /// <summary>
        /// Depth of beam section.
        /// </summary>
        private decimal _Depth = 600;

        /// <summary>
        /// Effective depth of beam section.
        /// </summary>
        private decimal _EffectiveDepth = 545;

        /// <summary>
        /// Effective depth of compression steel. Default = 35mm.
        /// </summary>
        private decimal _CompressionSteelDepth = 35;

        /// <summary>
        /// Concrete cover.
        /// </summary>
        private decimal _Cover = 25;

        /// <summary>
        /// Concrete compressive strength at 28 days.
        /// </summary>
        private decimal _Fcu = 30;

        /// <summary>
        /// Grade of steel.
        /// </summary>
        private decimal _Fy = 460;

        /// <summary>
        /// Grade of steel, if different.
        /// </summary>
        private decimal _Fyv = 250;

        /// <summary>
        /// Fire resistance in hours.
        /// </summary>
        private decimal _FireResistance = 1;

        /// <summary>
        /// Environmental Condition.
        /// </summary>
        private EnvironmentalConditions _EnvironmentalCondition = EnvironmentalConditions.Mild;

        /// <summary>
        /// AnalysisMethod.
        /// </summary>
        private MatrixSolver.MatrixSolutionMethods _AnalysisMethod = MatrixSolver.MatrixSolutionMethods.GaussLuSeidalMethod;

        /// <summary>
        /// AutoDefineLoadCases.
        /// </summary>
        private bool _AutoDefineLoadCases = true;

        /// <summary>
        /// EstimateLoadsAutomatically.
        /// </summary>
        private bool _EstimateLoadsAutomatically = true;

        /// <summary>
        /// DefaultSegmentLength.
        /// </summary>
        private decimal _DefaultSegmentLength = 5;

        /// <summary>
        /// Segments.
        /// </summary>
        private Segments _Segments;

        /// <summary>
        /// Supports.
        /// </summary>
        private Supports _Supports;

        /// <summary>
        /// Load cases.
        /// </summary>
        private Loadcases _LoadCases;

        /// <summary>
        /// DeadLoad.
        /// </summary>
        public DeadLoading DeadLoad;

        /// <summary>
        /// LiveLoad.
        /// </summary>
        public LiveLoading LiveLoad;

        /// <summary>
        /// Tag.
        /// </summary>
        private string _Tag = "";

        /// <summary>
        /// PerformedAnalysis.
        /// </summary>
        private bool _PerformedAnalysis = false;

        /// <summary>
        /// SuspendUpdate.
        /// </summary>
        private bool SuspendUpdate = false;

        /// <summary>
        /// E.
        /// </summary>
        private decimal _E = 1;

        /// <summary>
        /// I.
        /// </summary>
        private decimal _I = 1;

        /// <summary>
        /// A.
        /// </summary>
        private decimal _A = 1;

        /// <summary>
        /// Beam Identification Token.
        /// </summary>
        public string Token = "";

        /// <summary>
        /// Maximum color count..
        /// </summary>
        internal int MAX_COLOR_COUNT = 90;

        #region "Constructors & Destructors"

        /// <summary>
        /// Constructor for the Beam class; the beam may be customized in one call to the constructor.
        /// Any number of segements may be added: NoOfSpans (integer) - No of Spans.
        /// The default starting length of the segments is set to 5 metres: DefaultSegmentLength (decimal).
        /// The bean takes the user-Name parameter: Name (string).
        /// The beam has a beamform or segment-setup and can simply be specified by passing on
        /// the form type: DefaultType (Beam.Types).
        /// </summary>
        /// <param name="Token">Beam Identification Token.</param>
        /// <param name="Name">Name of Beam.</param>
        /// <param name="DefaultType">Specify a Beam Type ie Simply-Supported or Fixed-Ended supported beam.</param>
        /// <param name="DefaultNoOfSpans">Initialize the Number of spans ie segments on a beam.</param>
        /// <param name="DefaultSegmentLength">Set the length of the segment.</param>
        /// <param name="TotalColorCount">Total beam colors.</param>
        public Beam(string Token,string Name = "RC. Beam", Types DefaultType = Types.SimplySupported, int DefaultNoOfSpans = 1, decimal DefaultSegmentLength = 5,int TotalColorCount = 90)
        {
            MAX_COLOR_COUNT = TotalColorCount;
            this.Token = Token;
            _Name = Name;
            _DefaultSegmentLength = DefaultSegmentLength;

            _Cover = 25;
            _Fcu = 30;
            _Fy = 460;
            _Fyv = 250;

            _FireResistance = 1;
            _EnvironmentalCondition = EnvironmentalConditions.Mild;

            _Breadth = 300;
            _Depth = 600;
            _EffectiveDepth = 545;
            _CompressionSteelDepth = 35;

            _AutoDefineLoadCases = true;
            _EstimateLoadsAutomatically = true;

            _AnalysisMethod = MatrixSolver.MatrixSolutionMethods.GaussLuSeidalMethod;
            
            
            // The collections must exist before the loads and before Create, because both use this
            // beam's segments.
            _Segments = new Segments(this);
            _Supports = new Supports(this);
            _LoadCases = new Loadcases(this);

            LiveLoad = new LiveLoading(this, 10);
            DeadLoad = new DeadLoading(this, 10);

            // AutoUpdate is set before the first Update so that the initial dead load follows the
            // automatic-estimation setting.
            DeadLoad.AutoUpdate = _EstimateLoadsAutomatically;
            DeadLoad.Update();

            // A Custom type skips Create and leaves the beam with no segments.
            if (DefaultType != Types.Custom)
                Create(DefaultType, DefaultNoOfSpans);
        }

        /// <summary>
        /// Create Beam From String..
        /// </summary>
        /// <param name="Token">Beam Identification Token.</param>
        /// <param name="DataSource">Beam Data Source.</param>
        /// <param name="TotalColorCount">Total Color Counts.</param>
        public Beam(string Token,string DataSource,int TotalColorCount)
        {        
            // The colour count and token are set first. Everything else comes from the data
            // source.
            MAX_COLOR_COUNT = TotalColorCount;
            this.Token = Token;
            FromString(DataSource);
        }
        
        /// <summary>
        /// Beam destructor.
        /// </summary>
        ~Beam()
        {
            // The finalizer only drops references. It releases no other resources.
            _LoadCases = null;
            _Supports = null;
            _Segments = null;
        }

        #endregion

        #region "Beam Properties"

        /// <summary>
        /// Gets or sets a string value containing the name of the Beam object.
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }


        /// <summary>
        /// Gets the beam form based on the number of segments and their corresponding properties, ie support types.
        /// <Example> 
        /// <para> If 1 segment: LeftSupportType = FixedEnded, RightSupportType = FixedEnded => Form = FixedEnded </para>
        /// <para> If 1 segment: LeftSupportType = FixedEnded, RightSupportType = Free => Form = LeftCantilever </para>
        /// <para> If 1 segment: LeftSupportType = Free, RightSupportType = FixedEnded => Form = RightCantilever </para>
        /// <para> If 1 segment: LeftSupportType = FixedEnded, RightSupportType <> Free => Form = LeftProppedCantilever </para>
        /// <para> If 1 segment: LeftSupportType <> Free, RightSupportType = FixedEnded => Form = RightProppedCantilever </para>
        /// <para> If 1 segment: LeftSupportType = Pinned, RightSupportType = Roller => Form = SimplySupported </para>
        /// <para> OR If 1 segment: LeftSupportType = Roller, RightSupportType = Pinned => Form = SimplySupported </para>
        /// <para> If 2 segments: Form = TwoSpanContinuousBeam </para>
        /// <para> If 3 segments: Form = ThreeSpanContinuousBeam </para>
        /// <para> If 4 segments: Form = FourSpanContinuousBeam </para>
        /// <para> If 5 segments: Form = FiveSpanContinuousBeam </para>
        /// <para> Else: Form = Custom </para>
        /// <para>The Beam is a Custom Type if there are no segments</para>
        /// </Example>
        /// </summary>
        public Forms Form
        {
            get
            {
                return BeamForm();
            }
        }


        /// <summary>
        /// Gets the beam type based on the number of segments and their corresponding properties, ie support types.
        /// <Example> 
        /// <para>Custom: if there are no segments.</para>
        /// <para> Where 1 segment: Type = FixedEnded if LeftSupportType = FixedEnded and RightSupportType = FixedEnded.</para>
        /// <para> Where 1 segment: Type = Cantilever if LeftSupportType = FixedEnded and RightSupportType = Free.</para>
        /// <para> Where 1 segment: Type = Cantilever if RightSupportType = FixedEnded and LeftSupportType = Free.</para>
        /// <para> Where 1 segment: Type = ProppedCantilever if LeftSupportType = FixedEnded and RightSupportType <> Free.</para>
        /// <para> Where 1 segment: Type = ProppedCantilever if RightSupportType = FixedEnded and LeftSupportType <> Free.</para>
        /// <para> Where 1 segment: Type = SimplySupported if LeftSupportType = Pinned, RightSupportType = Roller.</para>
        /// <para> Where 1 segment: Type = SimplySupported if LeftSupportType = Roller, RightSupportType = Pinned.</para>
        /// <para> Where more than 1 segment: Type = Continuous.</para>
        /// <para> Else: Type = Custom.</para>
        /// </Example>
        /// </summary>
        public Types Type
        {
            get
            {
                return BeamType();
            }
        }

        /// <summary>
        /// This property gets the beam type as a string description.
        /// </summary>
        public string TypeName
        {
            get
            {
                return BeamTypeName();
            }
        }

        /// <summary>
        /// Number of Spans on a beam, that is the number of segments.
        /// </summary>
        public int NoOfSpans
        {
            get { return _Segments.Count; }
            set
            {
                Update(value);
            }
        }


        /// <summary>
        /// This Property gets the type of segment end on the leftmost (zero) end of the beam.
        /// THe segment on the leftmost end is the first segment in the beam segments collection.
        /// </summary>
        public Segment.EndTypes LeftEnd
        {
            get
            {
                // Segments are indexed from 1, so index 1 is the leftmost span and index Count is
                // the rightmost.
                return _Segments[1].LeftEnd.Type;
            }
        }


        /// <summary>
        /// This Property gets the type of segment end on the rightmost (last-end) of the beam.
        /// The segment on the rightmost end is the last segment in the beam segments collection.
        /// </summary>
        public Segment.EndTypes RightEnd
        {
            get
            {
                return _Segments[_Segments.Count].RightEnd.Type;
            }
        }


        /// <summary>
        /// This property gets the total length of all segments in the beam.
        /// </summary>
        public decimal Length
        {
            get { return BeamLength(); }
        }

        /// <summary>
        /// Gets or sets a decimal value containing beam breadth in mm of beam section.
        /// </summary>
        public decimal Breadth
        {
            get { return _Breadth; }
            set　
            {
                // A change of section breadth or depth refreshes the dead load first, and only
                // then rebuilds the load cases that are built from it.
                _Breadth = value;
                DeadLoad.Update();
                if (_AutoDefineLoadCases == true)
                    UpdateLoadcases();
            }
        }

        /// <summary>
        /// Gets or sets a decimal value containing beam depth in mm of beam section.
        /// </summary>
        public decimal Depth
        {
            get { return _Depth; }
            set
            {
                _Depth = value;
                DeadLoad.Update();
                if (_AutoDefineLoadCases == true)
                    UpdateLoadcases();
            }
        }

        /// <summary>
        /// Gets or sets a decimal value containing beam effective depth in mm of beam section.
        /// </summary>
        public decimal EffectiveDepth
        {
            get { return _EffectiveDepth; }
            set　{　_EffectiveDepth = value;　}
        }

        /// <summary>
        /// Gets or sets a decimal value containing desing strenght of concrete in N/mm2.
        /// </summary>
        public decimal Fcu
        {
            get { return _Fcu; }
            set　{　_Fcu = value;　}
        }

        /// <summary>
        /// Gets or sets a decimal value containing yield strength of reinforcement in N/mm2.
        /// </summary>
        public decimal Fy
        {
            get { return _Fy; }
            set　{　_Fy = value;　}
        }

        /// <summary>
        /// Gets or sets a decimal value containing yield strength of stirrups in N/mm2.
        /// </summary>
        public decimal Fyv
        {
            get { return _Fyv; }
            set　{　_Fyv = value;　}
        }

        /// <summary>
        /// Gets or sets a decimal value containing Characteristic Dead Load in kN/m2.
        /// </summary>
        public decimal Gk
        {
            get { return DeadLoad.Gk; }
            set
            {
                // Only Gk and Qk feed UltimateLoad, so changing them rebuilds the load cases when
                // automatic definition is on.
                DeadLoad.Gk = value;
                if (_AutoDefineLoadCases == true)
                    UpdateLoadcases();
            }
        }

        /// <summary>
        /// Gets or sets a decimal value containing Characteristic Live Load in kN/m2.
        /// </summary>
        public decimal Qk
        {
            get { return LiveLoad.Qk; }
            set
            {
                LiveLoad.Qk = value;
                if (_AutoDefineLoadCases == true)
                    UpdateLoadcases();
            }
        }

        /// <summary>
        /// <para>Gets the Ultimate Lo 1.4Gk + 1.6Qk; in kN/m2.</para>
        /// <para>Where Gk is the characteristic dead load.</para>
        /// <para>Where Qk is the characteristic live load.</para>
        /// </summary>
        public decimal UltimateLoad
        {
            // With Gk = 10 and Qk = 5, this gives 1.4 × 10 + 1.6 × 5 = 22.
            get { return 1.4m * Gk + 1.6m * Qk; }
        }

        /// <summary>
        /// Gets or sets a decimal value containing effective depth of compression steel in mm.
        /// </summary>
        public decimal CompressionSteelDepth
        {
            get { return _CompressionSteelDepth; }
            set　{　_CompressionSteelDepth = value;　}
        }

        /// <summary>
        /// Gets or sets a decimal value containing concrete cover in mm.
        /// </summary>
        public decimal Cover
        {
            get { return _Cover; }
            set　{　_Cover = value;　}
        }

        /// <summary>
        /// Gets or sets a decimal value containing fire resistance in hours.
        /// </summary>
        public decimal FireResistance
        {
            get { return _FireResistance; }
            set　{　_FireResistance = value;　}
        }

        /// <summary>
        /// Gets or sets a enumerated value containing environmental in which the member is exposed.
        /// </summary>
        public EnvironmentalConditions EnvironmentalCondition
        {
            get { return _EnvironmentalCondition; }
            set
            {
                Update(value);
            }
        }

        /// <summary>
        /// Gets or sets a string value containing environmental in which the member is exposed.
        /// </summary>
        public string EnvironmentalConditionName
        {
            get
            {
                // An environmental condition not listed below returns this empty string.
                string Result = "";
                if (_EnvironmentalCondition == EnvironmentalConditions.Mild)
                    return "Mild";
                else 
                    if (_EnvironmentalCondition == EnvironmentalConditions.Moderate)
                        return "Moderate";
                    else
                        if (_EnvironmentalCondition == EnvironmentalConditions.Severe)
                            return "Severe";
                        else
                            if (_EnvironmentalCondition == EnvironmentalConditions.VerySevere)
                                return "Very Severe";
                            else
                                 if (_EnvironmentalCondition == EnvironmentalConditions.MostSevere)
                                    return "Most Severe";
                                else
                                     if (_EnvironmentalCondition == EnvironmentalConditions.Abrasive)
                                        return "Abrasive";

                return Result;
            }
        }

        /// <summary>
        ///  <para>Gets or sets the analysis method:  GaussLuSeidalMethod, GaussLuSeidalMethodV2, GaussLuSeidalMethodV3, ExplicitInverse, or PartitionPlusReducedExplicitInverse.</para>
        ///  <para>Default method = GaussLuSeidalMethod</para>
        ///  <para>GaussLuSeidalMethodV2: Matrix A has to be diagonally dominant; first element of each row in Matrix A has to be larger than the sum of the other elements on that same row.</para>
        ///  <para>GaussLuSeidalMethodV3: Matrix A testing for diagonal dominance is skipped and the user has to make sure the matrix is diagonally dominant.</para>
        /// </summary>
        public MatrixSolver.MatrixSolutionMethods AnalysisMethod
        {
            get { return _AnalysisMethod; }
            set
            {
                _AnalysisMethod = value;
            }
        }

        /// <summary>
        /// Gets or sets a boolean value, AutoDefineLoadCases, indicating if the load cases are automatically defined or not.
        /// The default is true.
        /// </summary>
        public bool AutoDefineLoadCases
        {
            get
            {
                return _AutoDefineLoadCases;
            }
            set
            {
                // The setter refreshes the load cases whether the value turns on or off, so
                // switching it off removes the automatic cases straight away.
                _AutoDefineLoadCases = value;
                UpdateLoadcases();
            }
        }


        /// <summary>
        /// Gets or sets a boolean value, EstimateLoadsAutomagically, indicating if toe beam loads are estimated automatically.
        /// The default is true.
        /// </summary>
        public bool EstimateLoadsAutomatically
        {
            get
            {
                return _EstimateLoadsAutomatically;
            }
            set
            {
                // AutoUpdate is set before Update, so the dead-load refresh follows the new
                // setting.
                _EstimateLoadsAutomatically = value;
                DeadLoad.AutoUpdate = value;
                DeadLoad.Update();

                if (_AutoDefineLoadCases == true)
                    UpdateLoadcases();
            }
        }


        /// <summary>
        /// <para>Gets a reference to the beam segments collection.</para>
        /// <para>A beam MUST have at least 1 segment before a valid analysis can be perfomed.</para>
        /// </summary>
        public Segments BeamSegments
        {
            get { return _Segments; }
        }

        /// <summary>
        /// Gets a reference to the beam supports collection object.
        /// </summary>
        public Supports BeamSupports
        {
            get { return _Supports; }
        }


        /// <summary>
        /// <para>Gets a reference to the beam load cases collection object.</para>
        /// <para>A beam MUST have at least 2 load cases: GkSw and QkSw.</para>
        /// <para>Analysis cannot be performed before the load cases have been defined.</para>
        /// </summary>
        public Loadcases BeamLoadcases
        {
            get { return _LoadCases; }
        }



        /// <summary>
        /// Gets or sets the Beam Tag information object.
        /// </summary>
        public string Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }


        /// <summary>
        /// <para>This property gets the degree of indeterminacy of the beam under analysis.</para>
        /// <para>A beam is said to be determinate if the degree of indeterminacy is equal to zero.</para>
        /// <para>A beam is said to be indeterminate if the degree of indeterminacy is greater-than zero.</para>
        /// <para>A beam is a mobile structure if the degree of indeterminacy is below zero.</para>
        /// <para>An indetermical beam must have a degree of indeterminacy ranging from one to infinity: for example,
        /// one to a hundred times or whatever number of redundant forces there are on the beam.</para>
        /// <para>Degree of Indeterminacy equals Total Reactive Forces minus three, the equilibrium equations (horizontal forces, vertical forces, and moments).</para>
        /// </summary>
        public int DegreeOfIndeterminacy
        {
            // Three equilibrium equations are subtracted from the total reactive forces. For
            // example, supports giving 3 reactive forces give 0 (determinate), 4 give 1, and 2
            // give −1 (mobile).
            get { return _Supports.TotalReactiveForces() - 3; }
        }

        /// <summary>
        /// Gets the determinacy caption as a string and a combination of the number of redundant forces
        /// on a beam.
        /// </summary>
        public string DeterminacyCaption
        {
            get
            {
                int Indeterminacy = DegreeOfIndeterminacy;
                if (Indeterminacy < 0)
                    return Indeterminacy + " (Mobile/Invalid)";
                else
                    if (Indeterminacy == 0)
                        return Indeterminacy + " (Determinate)";
                    else
                        return Indeterminacy + " (Indeterminate)";
            }
        }

        /// <summary>
        /// Returns a value indicating if the beam is a mobile structure or not.
        /// </summary>
        public bool IsMobile
        {
            // A negative degree of indeterminacy is reported as mobile. Zero and above are not
            // mobile.
            get  { if (DegreeOfIndeterminacy >= 0)  return false; else return true; }
        }


        /// <summary>
        /// This read-only property returns a true value if the beam analysis method AnalysisSolver.Start(...) has successfully been performed;
        /// in all other cases, the property returns a false value to indicate that no analysis has successfully been performed.
        /// </summary>
        public bool HasPerformedAnalysis
        {
            get { return _PerformedAnalysis; }
            internal set { _PerformedAnalysis = value; }
        }

        /// <summary>
        /// <para>A boolean value indicating if the beam has successfully been analyzed AND has analysis results.</para>
        /// <para>"Analyzed results" refers to:</para>
        /// <para> 1 - Computed displacements (fixed and free degrees of freedom).</para>
        /// <para> 2 - Computed slopes, moments, shear forces, and support reactions.</para>
        /// <para> 3 - OR the beam has only one load-case and it contains analysis information.</para>
        /// </summary>
        public bool ContainsAnalysisResults
        {
            get { return _LoadCases.ContainsAnalyzedLoadcase(); }
        }


        /// <summary>
        /// Gets the Yound's Modulus of the beam, specifically of all segments on the beam.
        /// </summary>
        public decimal YoungsModulus
        {
            get { return _E; }
            set
            {
                _E = value;
                // Setting the beam value pushes it to every existing segment. Segments added later
                // take their properties from the spans around them, not from this field.
                UpdateMaterialProperties(YoungsModulus: _E);
            }
        }


        /// <summary>
        /// Gets the MomentOfInertia of the beam, specifically of all segments on the beam.
        /// </summary>
        public decimal MomentOfInertia
        {
            get { return _I; }
            set
            {
                _I = value;
                UpdateMaterialProperties(MomentOfInertia: _I);
            }
        }

        /// <summary>
        /// Gets the CrossSectionalArea of the beam, specifically of all segments on the beam.
        /// </summary>
        public decimal CrossSectionalArea
        {
            get { return _A; }
            set
            {
                _A = value;
                UpdateMaterialProperties(CrossSectionalArea: _A);
            }
        }


        /// <summary>
        ///  Gets a value indicating whether the user has over-written the default yound's modulus and moment of inertia.
        /// </summary>
        public bool UserDefinedFlexuralStiffness
        {
            get
            {
                // 1 is the default for both E and I, so either value differing from 1 counts as
                // user-defined. Setting a value of exactly 1 reads as not user-defined.
                if (_E != 1 || _I != 1)
                    return true;
                else
                    return false;
            }
        }


		#endregion
 
        #region "Methods"

        #region "Configuration Methods"

        /// <summary>
        /// Create (specify) A Beam based on Beam Types, that is Simply-Supported, FiveSpanContinous, ThreeSpanContinuous, Cantilever, FixedEnded etc.
        /// A total of a maximum of five-span beams can be created; determinate or indeterminate beams.
        /// Args: Type- the new type of beam; NoOfSpans- the number of spans on the new beam if a beam type is continuous.
        /// </summary>
        /// <param name="Type">Beam Type.</param>
        /// <param name="NoOfSpans">No of spans.</param>
        public void Create(Forms Type, int NoOfSpans)
        {
            if (Type == Forms.Custom)
            {
                // A Custom form is turned into a concrete one. One span or fewer becomes
                // SimplySupported. Otherwise the span count minus two selects from the list, with
                // 0 passed as the fallback.
                if (NoOfSpans <= 1)
                    Type = Forms.SimplySupported;
                else
                    Type = (Forms)Utility.Choose(NoOfSpans - 2, new List<int>()
                        {7, 8, 9, 10}, 0);
            }

            // Left forms pass true for FixedEndOnLeft and right forms pass false. Every form not
            // listed here, including the continuous ones, is built as a continuous beam with
            // NoOfSpans spans.
            switch (Type)
            {
                case Forms.SimplySupported:
                    Create(Types.SimplySupported, 1, false);
                    break;
                case Forms.LeftCantilever:
                    Create(Types.Cantilever, 1, true);
                    break;
                case Forms.RightCantilever:
                    Create(Types.Cantilever, 1, false);
                    break;
                case Forms.LeftProppedCantilever:
                    Create(Types.ProppedCantilever, 1, true);
                    break;
                case Forms.RightProppedCantilever:
                    Create(Types.ProppedCantilever, 1, false);
                    break;
                case Forms.FixedEnded:
                    Create(Types.FixedEnded, 1, true);
                    break;
                default:
                    Create(Types.ContinuousBeam, NoOfSpans, false);
                    break;
            }
        }

        /// <summary>
        /// Create (specify) A Beam based on Beam Types, that is Simply-Supported, FiveSpanContinous, ThreeSpanContinuous, Cantilever, FixedEnded etc.
        /// A total of a maximum of five-span beams can be created; determinate or indeterminate beams.
        /// Args: Type- the new type of beam; NoOfSpans- the number of spans on the new beam if a beam type is continuous.
        /// </summary>
        /// <param name="Type">Beam Type.</param>
        /// <param name="NoOfSpans">No of spans.</param>
        /// <param name="FixedEndOnLeft">FixedEnd on Left.</param>
        public void Create(Types Type,int NoOfSpans, bool FixedEndOnLeft = true)
        {
            decimal SegmentLength;
            decimal E = 1, I = 1, A = 1;

            // Updates are suspended while the segments are replaced, so partial beams never
            // trigger support or load-case rebuilds. They resume at the end of this method.
            SuspendUpdate = true;

            SegmentLength = _DefaultSegmentLength;            
            if (_Segments.Count > 0)
            {
                SegmentLength = _Segments[1].Length;
                E = _Segments[1].YoungsModulus;
                I = _Segments[1].MomentOfInertia;
                A = _Segments[1].CrossSectionalArea;
            }

            // Custom with no segments falls back to a simply-supported beam. Custom with segments
            // matches no case below, so the segments stay as they are and only the update runs.
            if (Type == Types.Custom && _Segments.Count == 0) Type = Types.SimplySupported;
            
            switch (Type)
            {
                case Types.SimplySupported:
                    CreateSimplySupportedBeam(SegmentLength, E, I, A);
                    break;
                case Types.Cantilever:
                    CreateCantileverBeam(SegmentLength, FixedEndOnLeft, E, I, A);
                    break;
                case Types.ProppedCantilever:
                    CreateProppedCantileverBeam(SegmentLength, FixedEndOnLeft, E, I, A);
                    break;
                case Types.FixedEnded:
                    CreateFixedEndedBeam(SegmentLength, E, I, A);
                    break;
                case Types.ContinuousBeam:
                    CreateContinuousBeam(SegmentLength, NoOfSpans, E, I, A);
                    break;
            }
            SuspendUpdate = false;
            // This single refresh renumbers the segments, rebuilds the supports and redefines the
            // load cases for the new layout.
            UpdateAll();
        }

        /// <summary>
        /// <para>Update the material properties, such as Youngs Modulus (E), moment of inertia (I), and AxialStrain for all segments.</para>
        /// <para>If YoungsModulus (E) is changed, the beam is updated immediately; simillar to I and A.</para>
        /// </summary>
        public void UpdateMaterialProperties(decimal YoungsModulus = -1, decimal MomentOfInertia = -1, decimal CrossSectionalArea = -1)
        {
            // −1 marks a parameter as not given, so that value can never be written to a segment
            // through this method. Only the properties passed are changed on every span.
            foreach (Segment Span in _Segments)
            {
                if (YoungsModulus != -1)
                    Span.YoungsModulus = YoungsModulus;

                if (MomentOfInertia != -1)
                    Span.MomentOfInertia = MomentOfInertia;

                if (CrossSectionalArea != -1)
                    Span.CrossSectionalArea = CrossSectionalArea;
            }
        }




        /// <summary>
        /// Determines the Maximum Sagging or Hooing Design Moment of the beam.
        /// <para>A positive sgging design moment is the greatest; that is, Maximum of MSpams VS MSupports.</para>
        /// </summary>
        /// <returns></returns>
        public Analysis.InternalForce CriticalDesignMoment()
        {
            Analysis.InternalForce MSpans = this.BeamSegments.CriticalDesignMoment();
            Analysis.InternalForce MSupports = this.BeamSupports.CriticalDesignMoment();

            // When the magnitudes are equal, the span moment is returned. The sign is kept in the
            // returned value.
            if (Math.Abs(MSpans.Value) >= Math.Abs(MSupports.Value))
                return MSpans;
            else
                return MSupports;
        }


        /// <summary>
        /// Performs the beam analysis based on the the settings of the AnalysisMethod etc on default.
        /// </summary>
        public bool PerformAnalysis(string Token)
        {
            return PerformAnalysis(Token, null);
        }

        /// <summary>
        /// Performs the beam analysis based on the user specified method.
        /// Method: AnalysisMethod, which is an enumerated type with the following possible values:
        /// "GaussLuSeidalMethod, GaussLuSeidalMethodV2, GaussLuSeidalMethodV3, ExplicitInverse, or PartitionPlusReducedExplicitInverse."
        /// </summary>
        public bool PerformAnalysis(string Token, AnalysisSolver.SolutionStateCallback OnProgressChanged)
        {
            // The solver is kept in a field so that ClearAnalysis can cancel it.
            Solver = new AnalysisSolver(Token, this);
            _PerformedAnalysis = Solver.Start(OnProgressChanged, false, -1);
            return _PerformedAnalysis;
        }

        /// <summary>
        /// Performs the beam analysis asynchronously.
        /// Method: AnalysisMethod, which is an enumerated type with the following possible values:
        /// "GaussLuSeidalMethod, GaussLuSeidalMethodV2, GaussLuSeidalMethodV3, ExplicitInverse, or PartitionPlusReducedExplicitInverse."
        /// </summary>
        public async Task<bool> PerformAnalysisAsync(string Token, AnalysisSolver.SolutionStateCallback OnProgressChanged = null)
        {
            // The task is created unstarted and started explicitly before it is awaited.
            Task<bool> Result = new Task<bool>(delegate ()
            {
                // The solver is kept in a field so that ClearAnalysis can cancel it. The result
                // flag is written from the task's thread.
                AnalysisSolver AsyncSolver = Solver = new AnalysisSolver(Token, this);
                _PerformedAnalysis = AsyncSolver.Start(OnProgressChanged, false, -1);
                return _PerformedAnalysis;

            });

            // Start queues the task on the default scheduler, so the analysis runs off the calling
            // thread.
            Result.Start();
            return await Result;
        }


        /// <summary>
        /// Clears the current analysis results, if any, in the Beam object.
        /// </summary>
        public void ClearAnalysis()
        {
            // A running solver is cancelled before the stored results are cleared.
            if(Solver != null)
            {
                Solver.Cancel();
                Solver = null;
            }

            _Segments.ClearAnalysisData();
            _LoadCases.ClearAnalysisData();
            // The analysis token is held in Utility, so clearing it affects every use of that
            // shared value, not only this beam.
            Utility.AnalysisToken = "";
            _PerformedAnalysis = false;
        }

        #endregion

        #region "Stringify, ReadFile/WriteFile Methods"

        /// <summary>
        /// This method writes out a string description of the beam object disintigrated into a format that can be read in by another Beam object instance to successfully recreate the stored beam object.
        /// </summary>
        public new string ToString()
        {
            // Every key written here is read back by FromString, so the two key sets must stay in
            // step.
            Dictionary<string, string> Collection = new Dictionary<string, string>();

            Collection.Add("Name", _Name);

            Collection.Add("Breadth", _Breadth.ToString());
            Collection.Add("Depth", _Depth.ToString());

            Collection.Add("EffectiveDepth", _EffectiveDepth.ToString());
            Collection.Add("CompressionSteelDepth", _CompressionSteelDepth.ToString());

            Collection.Add("Cover", _Cover.ToString());
            Collection.Add("Fcu", _Fcu.ToString());
            Collection.Add("Fy", _Fy.ToString());
            Collection.Add("Fyv", _Fyv.ToString());

            Collection.Add("FireResistance", _FireResistance.ToString());

            Collection.Add("DefaultSegmentLength", _DefaultSegmentLength.ToString());

            // Enums are stored as their integer values, so reordering or renumbering the enum
            // members changes how saved text is read.
            Collection.Add("EnvironmentalCondition", ((int)_EnvironmentalCondition).ToString());

            Collection.Add("AnalysisMethod", ((int)_AnalysisMethod).ToString());

            Collection.Add("AutoDefineLoadCases", _AutoDefineLoadCases.ToString());
            Collection.Add("EstimateLoadsAutomatically", _EstimateLoadsAutomatically.ToString());


            Collection.Add("Tag", _Tag);
            Collection.Add("PerformedAnalysis", _PerformedAnalysis.ToString());

            Collection.Add("E", _E.ToString());
            Collection.Add("I", _I.ToString());
            Collection.Add("A", _A.ToString());

            Collection.Add("Segments", _Segments.ToString());
            Collection.Add("Supports", _Supports.ToString());
            Collection.Add("LoadCases", _LoadCases.ToString());

            Collection.Add("DeadLoad", DeadLoad.ToString());
            Collection.Add("LiveLoad", LiveLoad.ToString());


            // "±" and "×" are the separators, and FromString must use the same pair.
            return Utility.DictionaryToString(Collection, "±", "×");
        }

        /// <summary>
        /// This method reads an updates the internal data of the calling instance based on the string description of a beam or beams.
        /// </summary>
        /// <param name="DataSource">Beam Data Source.</param>
        public void FromString(string DataSource)
        {
            // Each key is looked up directly, so a missing key throws KeyNotFoundException. A
            // value that fails decimal, int or bool parsing throws FormatException. Decimals are
            // parsed with the current culture, matching how ToString wrote them.
            Dictionary<string, string> Collection = Utility.DictionaryFromString(DataSource, "±", "×");

            _Name = Collection["Name"];
            _Breadth = decimal.Parse(Collection["Breadth"]);
            _Depth = decimal.Parse(Collection["Depth"]);
            _EffectiveDepth = decimal.Parse(Collection["EffectiveDepth"]);
            _CompressionSteelDepth = decimal.Parse(Collection["CompressionSteelDepth"]);
            _Cover = decimal.Parse(Collection["Cover"]);
            _Fcu = decimal.Parse(Collection["Fcu"]);
            _Fy = decimal.Parse(Collection["Fy"]);
            _Fyv = decimal.Parse(Collection["Fyv"]);
            _FireResistance = decimal.Parse(Collection["FireResistance"]);
            _DefaultSegmentLength = decimal.Parse(Collection["DefaultSegmentLength"]);
            _EnvironmentalCondition = (EnvironmentalConditions)int.Parse(Collection["EnvironmentalCondition"]);
            _AnalysisMethod = (MatrixSolver.MatrixSolutionMethods)int.Parse(Collection["AnalysisMethod"]);

            _AutoDefineLoadCases = bool.Parse(Collection["AutoDefineLoadCases"]);
            _EstimateLoadsAutomatically = bool.Parse(Collection["EstimateLoadsAutomatically"]);
            _Tag = Collection["Tag"];
            _PerformedAnalysis = bool.Parse(Collection["PerformedAnalysis"]);
            _E = decimal.Parse(Collection["E"]);
            _I = decimal.Parse(Collection["I"]);
            _A = decimal.Parse(Collection["A"]);

            // The collections are replaced with new instances. References obtained earlier through
            // BeamSegments, BeamSupports or BeamLoadcases no longer point to this beam's data.
            _Segments = new Segments(this, Collection["Segments"]);
            _Supports = new Supports(this, Collection["Supports"]);
            _LoadCases = new Loadcases(this, Collection["LoadCases"]);

            // DeadLoad and LiveLoad are read into the existing objects rather than replaced.
            DeadLoad.FromString(this, Collection["DeadLoad"]);
            LiveLoad.FromString(this, Collection["LiveLoad"]);
        }


        /// <summary>
        /// Defines the beginning of an update to a Beam properties.  Call this method before perfoming a series of changes to a beam.
        /// For example BeginUpdate(); BeamForm.Create(Types.Continuous); BeamForm.NoOfSpans = 15; EndUpdate();
        /// </summary>
        public void BeginUpdate()
        {
            SuspendUpdate = true;
        }

        /// <summary>
        /// Defines the end of an update to a Beam properties. Updates at the end of properties modifications.
        /// </summary>
        public void EndUpdate(bool AbortUpdate = false)
        {
            // Passing AbortUpdate = true clears the suspension without refreshing, so the beam
            // keeps whatever partial state the edits left.
            SuspendUpdate = false;
            if (!AbortUpdate) UpdateAll();
        }

        /// <summary>
        /// Updates the specified pass-by-value Parameters. For INTERNAL use ONLY.
        /// </summary>
        /// <param name="Params">Token</param>
        public void EndUpdate(string[] Params)
        {
            // Params must hold at least two entries: the beam token first and the analysis token
            // second.
            Token = Params[0];
            Utility.AnalysisToken = Params[1];
        }


        /// <summary>
        /// This method returns a string dump of all beam properties.
        /// <para>This method does not destroy the beam.</para>
        /// </summary>
        public string Dispose()
        {
            // Despite the name, this returns Utility.Dump and leaves the beam usable.
            return 　Utility.Dump;
        }


        /// <summary>
        /// This method gets the beam total length, longest span length, longest span length in relation to the beam,
        /// shortest span length, and shortest span length in relation to the beam.
        /// </summary>
        public void BeamSpanInformation(out decimal BeamLength, out decimal AverageSpanLength, out decimal LongestSpan, out decimal ShortestSpan)
        {
            BeamLength = 0;
            LongestSpan = 0;
            ShortestSpan = 0;
            AverageSpanLength = 0;

            foreach (Segment Span in _Segments)
            {
                BeamLength += Span.Length;
                // The shortest span starts at 0, which means "not set yet", so the first span
                // always sets it.
                if (Span.Length >= LongestSpan) LongestSpan = Span.Length;

                if (ShortestSpan == 0 || Span.Length < ShortestSpan) ShortestSpan = Span.Length;

            }//Next
            // With no segments, the count is zero and decimal division throws
            // DivideByZeroException. For spans of 5, 4 and 6, the total is 15, the average 5, the
            // longest 6 and the shortest 4.
            AverageSpanLength = BeamLength / (decimal)_Segments.Count;
        }


        /// <summary>
        /// Sets the color counts of the beam settings.
        /// </summary>
        /// <param name="TotalColors"></param>
        public void SetTotalColorCount(int TotalColors)
        {
            MAX_COLOR_COUNT = TotalColors;
        }
        #endregion

        #region "Internal Methods"

        /// <summary>
        /// Updates the beam; segments, supports, loadcases,... The default is: true, true, true.
        /// Internal use ONLY.
        /// </summary>
        internal void UpdateAll(bool RefreshSegments = true, bool RefreshSupports = true, bool RefreshLoading = true)
        {
            // While updates are suspended, none of the three refreshes run. EndUpdate or Create
            // must clear the flag and call this again.
            if (SuspendUpdate == true) return;

            if (RefreshSegments) UpdateSegments();
            if (RefreshSupports) UpdateSupports();
            if (RefreshLoading) UpdateLoadcases();
        }

        /// <summary>
        /// Updates the beam segments; appends each segments with important information.
        /// Internal use ONLY.
        /// </summary>
        internal void UpdateSegments()
        {
            decimal SegmentLength;
            if (SuspendUpdate == true) return;

            // Start points accumulate from zero in index order. For example, spans of 5, 4 and 6
            // get start points 0, 5 and 9, and the beam is 15 long.
            SegmentLength = 0;
            for (int Index = 1; Index <= _Segments.Count; Index++)
            {
                // Each segment's Index is reset to its 1-based position, so positions stay
                // consistent after spans are added or removed.
                _Segments[Index].Index = Index;
                _Segments[Index].StartPoint = SegmentLength;
                SegmentLength += _Segments[Index].Length;

                //set direction (left right check)
                if (Index == 1)
                    _Segments[Index].Type = _Segments.Count == 1 ? Segment.Types.Single : Segment.Types.ExternalLeft;
                else
                    if ((_Segments.Count > 1) && (Index == _Segments.Count))
                        _Segments[Index].Type = Segment.Types.ExternalRight;
                    else
                        _Segments[Index].Type = Segment.Types.Internal;
            }
            // The dead load is refreshed only when it is set to update itself, because segment
            // lengths feed into it.
            if (DeadLoad.AutoUpdate) DeadLoad.Update();
        }

        
        /// <summary>
        /// Expilictly Updates all beam supports.
        /// Internal use ONLY.
        /// </summary>
        internal void UpdateSupports()
        {
            bool p = false;
            if (SuspendUpdate == true) return;

            // Supports are rebuilt from scratch from the segment end types every time. Supports
            // edited directly are therefore replaced on the next update.
            _Supports.RemoveAll();
            foreach (Segment Span in _Segments)
            {
                // The flag limits the left-end check to the first segment. Every later joint is
                // added once, through the right end of the span before it, so shared joints are
                // not duplicated.
                if (!p)
                {
                    // Free and OnMember ends produce no support.
                    if (Span.LeftEnd.Type != Segment.EndTypes.Free && Span.LeftEnd.Type != Segment.EndTypes.OnMember)
                        _Supports.Add(Span.LeftEnd.SupportType(), Support.Directions.North, Span.StartPoint, null, Span, "");
                    p = true;
                }
                // A right-end support sits at StartPoint plus Length and is linked to this span
                // and to the next one.
                if (Span.RightEnd.Type != Segment.EndTypes.Free && Span.RightEnd.Type != Segment.EndTypes.OnMember)
                    _Supports.Add(Span.RightEnd.SupportType(), Support.Directions.North, Span.StartPoint + Span.Length, Span, _Segments.NextSegment(Span.Index), "");
            }
        }

        
        /// <summary>
        /// Expilictly Updates all beam loadcases; SwK, GkSw, QkSw...
        /// </summary>
        internal void UpdateLoadcases()
        {
            if (SuspendUpdate == true) return;

            // When automatic definition is off, the automatic cases are removed rather than left
            // stale. Validation runs in both branches.
            if (_AutoDefineLoadCases)
                _LoadCases.CreateAutoLoadCases();
            else
                _LoadCases.RemoveAutoLoadcases();

            _LoadCases.ValidateLoadcases();
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Returns the length of the beam.
        /// </summary>
        private decimal BeamLength()
        {
            decimal Result = 0;
            foreach (Segment Span in _Segments)
            {
                Result += Span.Length;
            }
            return Result;
        }


        /// <summary>
        /// Returns the type of beam form based on the number of beam segments and their properties.
        /// </summary>
        private Forms BeamForm()
        {
            if (BeamSegments.Count == 0) return Forms.Custom;
            // The order of these checks matters. Fixed–Fixed is caught before the propped checks,
            // and Fixed–Free or Free–Fixed before the propped ones, so each single span gets the
            // most specific form.
            if (BeamSegments.Count == 1 && BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Fixed && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Fixed) return Forms.FixedEnded;
            if (BeamSegments.Count == 1 && BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Fixed && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Free) return Forms.LeftCantilever;
            if (BeamSegments.Count == 1 && BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Free && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Fixed) return Forms.RightCantilever;
            if (BeamSegments.Count == 1 && BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Fixed && BeamSegments[1].RightEnd.Type != Segment.EndTypes.Free) return Forms.LeftProppedCantilever;
            if (BeamSegments.Count == 1 && BeamSegments[1].LeftEnd.Type != Segment.EndTypes.Free && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Fixed) return Forms.RightProppedCantilever;
            if (BeamSegments.Count == 1 && ((BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Pinned && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Roller)
                || (BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Roller && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Pinned)))
                return Forms.SimplySupported;
            // For two to five spans, the form depends only on the count, not on the end types. One
            // span with other end pairs, or more than five spans, gives Custom.
            if (BeamSegments.Count == 2) return Forms.TwoSpanContinuousBeam;
            if (BeamSegments.Count == 3) return Forms.ThreeSpanContinuousBeam;
            if (BeamSegments.Count == 4) return Forms.FourSpanContinuousBeam;
            if (BeamSegments.Count == 5) return Forms.FiveSpanContinuousBeam;
            return Forms.Custom;
        }


        /// <summary>
        /// Returns the beam type based on the number of beam segments and their properties.
        /// </summary>
        private Types BeamType()
        {
            Types Result = Types.Custom;

            if (BeamSegments.Count == 0) return Types.Custom;

            // A single span that matches none of these end pairs, such as Pinned–Pinned, stays
            // Custom. Any beam with more than one span is continuous.
            if (BeamSegments.Count == 1 && BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Fixed && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Fixed)
                Result = Types.FixedEnded;
            else
                if (BeamSegments.Count == 1 && ((BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Fixed && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Free) || (BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Free && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Fixed)))
                    Result = Types.Cantilever;
                else
                    if (BeamSegments.Count == 1 && ((BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Fixed && BeamSegments[1].RightEnd.Type != Segment.EndTypes.Free) || (BeamSegments[1].LeftEnd.Type != Segment.EndTypes.Free && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Fixed)))
                        Result = Types.ProppedCantilever;
                    else
                        if (BeamSegments.Count == 1 && ((BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Pinned && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Roller) || (BeamSegments[1].LeftEnd.Type == Segment.EndTypes.Roller && BeamSegments[1].RightEnd.Type == Segment.EndTypes.Pinned)))
                            Result = Types.SimplySupported;
                        else
                            if (BeamSegments.Count > 1)
                                Result = Types.ContinuousBeam;
                            else
                                Result = Types.Custom;
            return Result;
        }


        /// <summary>
        /// Gets the type description of the beam.
        /// </summary>
        private string BeamTypeName()
        {
            switch (this.BeamType())
            {
                case Types.SimplySupported:
                    return "Simply-Supported";
                case Types.Cantilever:
                    return "Cantilever";
                case Types.ProppedCantilever:
                    return "Propped Cantilever";
                case Types.ContinuousBeam:
                    return "Continuous Beam";
                case Types.FixedEnded:
                    return "Fixed Ended";
                default:
                    return "Custom";
            }
        }



        /// <summary>
        /// Internal Use ONLY.
        /// </summary>
        private void CreateSimplySupportedBeam(decimal Length, decimal E=1, decimal I=1, decimal A=1)
        {
            _Segments.RemoveAll();

            _Segments.Add(Length,
                Segment.EndTypes.Pinned,
                Segment.EndTypes.Roller,
                YoungsModulus:E, MomentOfInertia:I, CrossSectionalArea:A);
        }

        /// <summary>
        /// Internal Use ONLY
        /// </summary>
        private void CreateCantileverBeam(decimal Length, bool LeftFacing = true, decimal E = 1, decimal I = 1, decimal A = 1)
        {
            this._Segments.RemoveAll();
            if (LeftFacing == true)
            {
               this._Segments.Add(Length, Segment.EndTypes.Fixed, Segment.EndTypes.Free,
                    YoungsModulus: E, MomentOfInertia: I, CrossSectionalArea: A);
            }
            else
            {
                this._Segments.Add(Length, Segment.EndTypes.Free, Segment.EndTypes.Fixed,
                    YoungsModulus: E, MomentOfInertia: I, CrossSectionalArea: A);
            }
        }

        /// <summary>
        /// Internal Use ONLY
        /// </summary>
        private void CreateProppedCantileverBeam(decimal Length, bool LeftFacing = true, decimal E = 1, decimal I = 1, decimal A = 1)
        {
            this._Segments.RemoveAll();

            if (LeftFacing == true)
            {
                this._Segments.Add(Length, Segment.EndTypes.Fixed, Segment.EndTypes.Roller,
                    YoungsModulus: E, MomentOfInertia: I, CrossSectionalArea: A);
            }
            else
            {
                this._Segments.Add(Length, Segment.EndTypes.Roller, Segment.EndTypes.Fixed,
                    YoungsModulus: E, MomentOfInertia: I, CrossSectionalArea: A);
            }
        }

        /// <summary>
        /// Internal Use ONLY
        /// </summary>
        private void CreateFixedEndedBeam(decimal Length, decimal E = 1, decimal I = 1, decimal A = 1)
        {
            this._Segments.RemoveAll();

            this._Segments.Add(Length,
                 Segment.EndTypes.Fixed,
                 Segment.EndTypes.Fixed,
                 YoungsModulus: E, MomentOfInertia: I, CrossSectionalArea: A);
        }

        /// <summary>
        /// Internal Use ONLY
        /// </summary>
        private void CreateContinuousBeam(decimal Length, int NoOfSpans=3, decimal E = 1, decimal I = 1, decimal A = 1)
        {
            this._Segments.RemoveAll();

            for (int Index = 1; Index <= NoOfSpans; Index++)
            {
                if (Index == 1)
                {
                    // The first span is Pinned–Roller and every later span is Roller–Roller.
                    // Consecutive spans share their joint, so the beam has one pinned support at
                    // its left end.
                    _Segments.Add(Length,
                        Segment.EndTypes.Pinned,
                        Segment.EndTypes.Roller,
                        YoungsModulus: E, MomentOfInertia: I, CrossSectionalArea: A);
                }
                else
                    _Segments.Add(Length,
                        Segment.EndTypes.Roller,
                        Segment.EndTypes.Roller,
                        YoungsModulus: E, MomentOfInertia: I, CrossSectionalArea: A);
            }
        }

        /// <summary>
        /// Update the number of spans on  the beam if the beam is continuous.
        /// </summary>
        private  void Update(int NoOfSpans)
        {
            // Nothing changes when the requested span count equals the current one, so no update
            // pass runs and no segment is touched.
            if (this._Segments.Count == NoOfSpans) return;

            int Action = 0;
            decimal SegmentLength = _DefaultSegmentLength;
            Segment.EndTypes RightEndType = Segment.EndTypes.Roller;
            decimal E = 1, I = 1, A = 1;

            // BeginUpdate suppresses the per-step refreshes while spans are added or removed.
            // EndUpdate then rebuilds segments, supports and load cases once.
            this.BeginUpdate();

            if (this._Segments.Count > 0)
            {
                SegmentLength = this._Segments[this._Segments.Count].Length;
                RightEndType = this._Segments[this._Segments.Count].RightEnd.Type;
                E = this._Segments[this._Segments.Count].YoungsModulus;
                I = this._Segments[this._Segments.Count].MomentOfInertia;
                A = this._Segments[this._Segments.Count].CrossSectionalArea;
            }

            if (this._Segments.Count > NoOfSpans)
            {
                Action = this._Segments.Count - NoOfSpans;
                for (int Index = 1; Index <= Action; Index++)
                {
                    // Segments are indexed from 1 and the count drops after each removal, so
                    // removing at Count always takes the current last span. For example, shrinking
                    // 5 spans to 3 removes span 5 and then span 4.
                    this._Segments.Remove(this._Segments.Count);
                }
            }
            else if (this._Segments.Count < NoOfSpans)
            {
                Action = NoOfSpans - this._Segments.Count;
                // The old far end becomes an interior joint, so it turns Roller like the joints
                // added after it.
                if (this._Segments.Count > 0)
                    this._Segments[this._Segments.Count].RightEnd.UpdateType(Segment.EndTypes.Roller);
                for (int Index = 1; Index <= Action; Index++)
                {
                    // Only the final added span takes the saved right-end type, so the beam's
                    // outer end condition moves to the new far end. All spans added before it are
                    // Roller at both ends. For example, growing 2 spans whose right end is Fixed
                    // to 4 spans gives span 2 a Roller right end, span 3 Roller–Roller and span 4
                    // Roller–Fixed.
                    if (Index == Action)
                    {
                        this._Segments.Add(SegmentLength,
                            Segment.EndTypes.Roller,
                            RightEndType,
                            YoungsModulus: E, MomentOfInertia: I, CrossSectionalArea: A);
                    }
                    else
                        this._Segments.Add(SegmentLength,
                            Segment.EndTypes.Roller,
                            Segment.EndTypes.Roller,
                            YoungsModulus: E, MomentOfInertia: I, CrossSectionalArea: A);
                }
            }
            // This also runs UpdateAll, so supports are rebuilt from the new segment ends.
            this.EndUpdate();
        }
        #endregion

        #endregion
    }
}
