/*
 * Runs a stiffness-matrix analysis of a beam, one loadcase at a time, by calling Utility routines
 * in a fixed sequence: fragmentize, fixed end forces, system stiffness matrix, load vectors,
 * free/restrained DOFs, rearrange, partition, solve, displacement matrix, internal forces and
 * support reactions. Start resets the shared state, then either analyses one loadcase or has
 * StartAnalysis loop over every ready loadcase, calling StartLoadcaseAnalysis for each. Every
 * progress, status and error update passes through NotifyStateChange, which writes the shared
 * fields read by the properties and then invokes the optional callback. Cancel only raises a flag,
 * which CancelCheck reads between stages. On abort or failure, Start clears the results it
 * touched. Beams with more than one segment are analysed only when a check on two tokens passes.
 */
using System;
using MatrixLibrary;

namespace BeamAnalysisLibrary
{
    /// <summary>
    /// Initializes and handles the analysis process of a given beam.
    /// </summary>
    public class AnalysisSolver
    {

        /// <summary>
        /// Leaves _Beam null, so the Beam property must be set before Start, because StartAnalysis
        /// and StartLoadcaseAnalysis dereference it without checking.
        /// </summary>
        public AnalysisSolver(string Token)
        {
            _Token = Token;
            _MatrixSolver = new MatrixSolver();
        }

        /// <summary>
        /// The token is kept in _Token; it is later used in the multi-segment check, copied to
        /// Utility.AnalysisToken and passed to Utility.SolveEquations.
        /// </summary>
        public AnalysisSolver(string Token, Beam Beam)
        {
            _Token = Token;
            _Beam = Beam;
            _MatrixSolver = new MatrixSolver();
        }

        /// <summary>
        /// The finalizer only drops the references to the matrix solver and the beam; it does not
        /// clear any analysis results stored on the beam.
        /// </summary>
        ~AnalysisSolver()
        {
            _MatrixSolver = null;
            _Beam = null;
        }

        #region "Structures, Enumerations, Delegates, Events"

        /// <summary>
        /// Receives exactly the values NotifyStateChange has just stored, in the same order, so a
        /// handler sees the same state the public properties report.
        /// </summary>
        public delegate void SolutionStateCallback(StatusTypes Status, Stages Stage, decimal TotalProgressPercent, decimal SubProgressPercent, string StatusMessage, ErrorTypes ErrorCheck);

        /// <summary>
        /// Restricted is the only negative value; it is recorded when the multi-segment token check
        /// fails, and AnalysisErrorMessage has no case for it.
        /// </summary>
        public enum ErrorTypes
        {
            Restricted = -1,
            None = 0,
            UserAborted = 1,
            NoReadyLoadcases = 2,
            NoLoadingInLoadcase = 3,
            AnalysisEngineFailed = 4,
            DesignEngineFailed = 5,
            Unknown = 6
        }

        private enum Events
        {
            StartedEvent = 1,
            ProgressEvent = 2,
            SubProgressEvent = 3,
            EndedEvent = 4,
            ErrorEvent = 5
        }

        public enum Stages
        {
            Idle = 0,
            InitializingAnalysis = 1,
            FragmentizingBeam = 2,
            ComputingFEMsForFragments = 3,
            CreatingSystemStiffnessMatrix = 4,
            CreatingLoadVectors = 5,
            GeneratingFreeandRestrainedDOFIndices = 6,
            RearrangingLoadVectorandSystemMatrices = 7,
            PartitioningRearrangedMatrices = 8,
            SolvingSystemofEquations = 9,
            CreatingSystemDisplacementMatrix = 10,
            ComputingNodalInternalForces = 11,
            ComputingSupportReactions = 12,
            FinalizingAnalysis = 13
        }

        public enum StatusTypes
        {
            NotStarted = 0,
            OnGoing = 1,
            Completed = 2,
            Aborted = 3,
            ErrorOccurred = 4
        }

        /// <summary>
        /// Bundles the same state that the solver keeps in its separate fields (title, type, stage,
        /// errors, status, progress, quota, internal-call flag) into one value.
        /// </summary>
        private struct ProcessState
        {
            public string Title;
            public Types Type;
            public Stages Stage;
            public ErrorTypes Errors;
            public StatusTypes Status;
            public decimal CurrentProgress;
            public decimal Quota;
            public bool InternalCall;

            public ProcessState(
                string Title,
                Types Type,
                Stages Stage,
                ErrorTypes Errors,
                StatusTypes Status,
                decimal CurrentProgress,
                decimal Quota,
                bool InternalCall)
            {
                // Assigning a default instance to this first gives every field a definite value
                // before the individual assignments, which a struct constructor requires.
                this = new ProcessState();
                this.Title = Title;
                this.Type = Type;
                this.Stage = Stage;
                this.Errors = Errors;
                this.Status = Status;
                this.CurrentProgress = CurrentProgress;
                this.Quota = Quota;
                this.InternalCall = InternalCall;
            }
        }

        public enum Types
        {
            None = 0,
            LoadcaseAnalysis = 1,
            BeamAnalysis = 2
        }

        #endregion

        #region "Members"

        private Beam _Beam;
        private Types _Type;
        private Stages _Stage;
        private ErrorTypes _Errors;
        private StatusTypes _Status;
        private decimal _TotalProgress;
        private decimal _SubProgress;
        private string _StateMessage = "";
        /// <summary>
        /// Defaults to empty and is set only by the constructors.
        /// </summary>
        internal string _Token = "";
        private MatrixSolver _MatrixSolver;
        private SolutionStateCallback _ProgressChanged;
        /// <summary>
        /// Share of the total progress that one loadcase may use. It starts at 100, ResetState sets
        /// it to 0, and StartAnalysis divides 100 among the ready loadcases.
        /// </summary>
        private decimal _ProgressQuota = 100;
        /// <summary>
        /// Set by Cancel and cleared by ResetState. It is read only through CancelCheck, so an
        /// analysis stops at the next stage boundary, not in the middle of a Utility call.
        /// </summary>
        private bool _CancelOperation;
        /// <summary>
        /// True while StartLoadcaseAnalysis runs under Start. It makes the loadcase routine leave
        /// resetting, final notification and cleanup to its caller.
        /// </summary>
        private bool _InternalCall;
        /// <summary>
        /// Records which loadcase CancelCheck and the error paths clear when they clean up.
        /// </summary>
        private int _CurrentLoadcaseIndex;

        #endregion

        #region "Properties"

        /// <summary>
        /// Replacing the beam does not clear results already stored on the previous beam.
        /// </summary>
        public Beam Beam
        {
            get { return this._Beam; }
            set { _Beam = value; }
        }

        public Types Type
        {
            get { return this._Type; }
        }

        public Stages Stage
        {
            get { return this._Stage; }
        }

        public StatusTypes Status
        {
            get { return this._Status; }
        }

        public ErrorTypes Errors
        {
            get { return this._Errors; }
        }

        /// <summary>
        /// Stored as a decimal percentage; Start forces it to 100 only when the run completes.
        /// </summary>
        public decimal TotalProgressPercent
        {
            get { return this._TotalProgress; }
        }

        public decimal SubProgressPercent
        {
            get { return this._SubProgress; }
        }

        /// <summary>
        /// The loadcase label here reads "Beam Loadcase Analysis", while the static
        /// AnalysisTypeName returns "Loadcase Analysis" for the same type.
        /// </summary>
        public string TypeName
        {
            get
            {
                if (_Type == Types.BeamAnalysis)
                {
                    return "Beam Analysis";
                }
                else if (_Type == Types.LoadcaseAnalysis)
                {
                    return "Beam Loadcase Analysis";
                }
                else
                {
                    return "(None)";
                }
            }
        }

        /// <summary>
        /// Maps every StatusTypes member to a display string; any value outside the enum gives
        /// "Unknown".
        /// </summary>
        public string StatusName
        {
            get
            {
                if (_Status == StatusTypes.Aborted)
                {
                    return "Aborted";
                }
                else if (_Status == StatusTypes.Completed)
                {
                    return "Completed";
                }
                else if (_Status == StatusTypes.ErrorOccurred)
                {
                    return "Error Occurred";
                }
                else if (_Status == StatusTypes.NotStarted)
                {
                    return "Not Started";
                }
                else if (_Status == StatusTypes.OnGoing)
                {
                    return "On-Going";
                }
                else
                {
                    return "Unknown";
                }
            }
        }

        public string StageName
        {
            // Delegates to the static AnalysisStageName, so the two always give the same text for
            // a stage.
            get { return AnalysisStageName(_Stage); }
        }

        public string ErrorMessage
        {
            // Built from the stored error code rather than from _StateMessage, so it can differ
            // from the message last sent to the callback.
            get { return AnalysisErrorMessage(_Errors); }
        }
        #endregion

        #region "Methods"

        /// <OVERVIEW>
        /// Analyses the beam. This routine calls all other routines needed for complete analysis
        /// </OVERVIEW>
        /// <returns>True if analysis is complete and successful, false otherwise</returns>
        public bool Start(
                    bool AnalyzeLoadcaseOnly = false,
                    int LoadcaseOnlyIndex = -1)
        {
            // With a null callback, NotifyStateChange still updates the fields the properties
            // read, but it invokes nothing.
            return Start(
                    (SolutionStateCallback)null,
                    AnalyzeLoadcaseOnly,
                    LoadcaseOnlyIndex);
        }

        /// <OVERVIEW>
        /// Analyses the beam. This routine calls all other routines needed for complete analysis
        /// </OVERVIEW>
        /// <returns>True if analysis is complete and successful, false otherwise</returns>
        public bool Start(
                SolutionStateCallback OnProgressChanged,
                bool AnalyzeLoadcaseOnly = false,
                int LoadcaseOnlyIndex = -1)
        {

            // This local shares the method's name; it is set to true only in the Completed branch
            // below.
            bool Start = false;

            // Because ResetState clears _CancelOperation, a Cancel issued before Start is
            // discarded rather than aborting the new run.
            ResetState();

            _Type = AnalyzeLoadcaseOnly ? Types.LoadcaseAnalysis : Types.BeamAnalysis;
            // The callback stays stored after the run ends, and later notifications from
            // Clear-free paths still go to it.
            _ProgressChanged = OnProgressChanged;
            _InternalCall = true;   //Prevent child function from notifying event here by setting internalcall true

            try
            {
                // The first notification sets the status to OnGoing, so a failure that only
                // records an error code, such as having no ready loadcases, still reaches the
                // error branch below through _Errors.
                NotifyStateChange(StatusTypes.OnGoing, Stages.InitializingAnalysis, _TotalProgress, _SubProgress, "Preparing...", ErrorTypes.None);

                //Analyze the beam
                switch (_Type)
                {
                    //Analyze the specified beam loadcase only
                    case Types.LoadcaseAnalysis:
                        // Runs a single loadcase with _InternalCall already true, so
                        // StartLoadcaseAnalysis neither resets state nor notifies its own failure
                        // or cleanup.
                        StartLoadcaseAnalysis(LoadcaseOnlyIndex);
                        break;
                    //Analyze the entire beam fully
                    case Types.BeamAnalysis:
                        StartAnalysis();
                        break;
                }

                //Handle result settlement while skipping postprocessing tasks
                if (_Status == StatusTypes.Completed)
                {
                    // Both percentages are forced to 100 here, because the whole-beam loop can
                    // leave the total below 100 after truncating the per-loadcase quota.
                    _SubProgress = 100;
                    _TotalProgress = 100;
                    NotifyStateChange(StatusTypes.Completed, Stages.FinalizingAnalysis, _TotalProgress, _SubProgress, "Finalizing...", ErrorTypes.None);
                    Start = true;
                }
                else if (_Status == StatusTypes.Aborted)
                {
                    // Reached when StartAnalysis saw the cancel flag after a loadcase finished and
                    // set the status to Aborted itself; the stage last reported is kept in the
                    // notification.
                    NotifyStateChange(StatusTypes.Aborted, _Stage, _TotalProgress, _SubProgress, "Analysis Cancelled!", ErrorTypes.None);

                    if (AnalyzeLoadcaseOnly)
                    {
                        ClearLoadcaseAnalysis(LoadcaseOnlyIndex);
                    }
                    else
                    {
                        ClearAnalysis();
                    }

                    Start = false;
                }
                else if (_Status == StatusTypes.ErrorOccurred || _Errors != ErrorTypes.None)
                {
                    // Repeats the message and error code that the failing routine stored, for
                    // example "Analysis Restricted!" with Restricted, so the callback receives the
                    // original reason.
                    NotifyStateChange(StatusTypes.ErrorOccurred, _Stage, _TotalProgress, _SubProgress, _StateMessage, _Errors);

                    if (AnalyzeLoadcaseOnly)
                    {
                        ClearLoadcaseAnalysis(LoadcaseOnlyIndex);
                    }
                    else
                    {
                        ClearAnalysis();
                    }

                    Start = false;
                }

            }
            catch
            {
                // Covers exceptions escaping the routines, including the loadcase lookup, which
                // runs outside StartLoadcaseAnalysis's own try block.
                NotifyStateChange(StatusTypes.ErrorOccurred, _Stage, _TotalProgress, _SubProgress, "Unexpected Error...Analysis Aborted!", ErrorTypes.Unknown);

                if (AnalyzeLoadcaseOnly)
                {
                    ClearLoadcaseAnalysis(LoadcaseOnlyIndex);
                }
                else
                {
                    ClearAnalysis();
                }

                Start = false;
            }



            return Start;
        }

        /// <OVERVIEW>
        /// Cancels a currently running analysis operation
        /// </OVERVIEW>

        public void Cancel()
        {
            // Takes effect only at the next CancelCheck call between stages or after a loadcase;
            // it does not interrupt a running Utility step.
            _CancelOperation = true;
        }

        /// <OVERVIEW>
        /// Clears all existing analysis and resets the analyzer.
        /// </OVERVIEW>

        public void Clear()
        {
            // The cancel flag is set again after ResetState, so an analysis running on another
            // thread stops at its next check instead of writing into data that has just been
            // cleared.
            this.Cancel();
            this.ClearAnalysis();
            this.ResetState();
            this._CancelOperation = true;
        }

        /// <OVERVIEW>
        /// Notifies the client on analysis state and calls the event handler given
        /// </OVERVIEW>

        private void NotifyStateChange(StatusTypes Status, Stages Stage, decimal TotalProgressPercent, decimal SubProgressPercent, string StatusMessage, ErrorTypes ErrorCheck)
        {
            // All fields are written before the callback runs, so a handler that reads the
            // solver's properties sees values that agree with its arguments.
            _Status = Status;
            _Stage = Stage;
            _TotalProgress = TotalProgressPercent;
            _SubProgress = SubProgressPercent;
            _StateMessage = StatusMessage;
            _Errors = ErrorCheck;

            if (_ProgressChanged != null)
                _ProgressChanged(_Status, _Stage, _TotalProgress, _SubProgress, _StateMessage, _Errors);
        }

        /// <OVERVIEW>
        /// Resets public and private intermediate parameters
        /// </OVERVIEW>
        private void ResetState()
        {
            // The quota is set to 0 here, not 100; StartAnalysis or a standalone
            // StartLoadcaseAnalysis must assign it before any progress is computed.
            _Type = Types.None;
            _CancelOperation = false;
            _InternalCall = false;
            _ProgressQuota = 0;
            _Stage = Stages.Idle;
            _Errors = ErrorTypes.None;
            _Status = StatusTypes.NotStarted;
            _TotalProgress = 0;
            _SubProgress = 0;
            _StateMessage = "";
        }

        /// <OVERVIEW>
        /// Checks if analysis needs to be cancelled.
        /// </OVERVIEW>
        private bool CancelCheck()
        {
            // An already Aborted status counts as cancelled even when the flag is false.
            if (_Status == StatusTypes.Aborted || _CancelOperation)
            {
                // Under Start only the answer is returned; clearing and the Aborted notification
                // are left to the calling routine.
                if (!this._InternalCall)
                {
                    ClearLoadcaseAnalysis(_CurrentLoadcaseIndex);
                    NotifyStateChange(StatusTypes.Aborted, _Stage, _TotalProgress, _SubProgress, "Analysis Cancelled!", ErrorTypes.None);
                }
                return true;
            }

            return false;

        }

        /// <OVERVIEW>
        /// Analyzes the current beam including its loadings if any.
        /// This routine determines the nodal deflection / displacements and End Moment (nodal forces) of the elemental beam sections.
        /// </OVERVIEW>

        private bool StartAnalysis()
        {
            int TotalReadyLoadcases;

            // Loadcases that are not ready are neither counted here nor analysed in the loop
            // below.
            TotalReadyLoadcases = this._Beam.BeamLoadcases.ReadyLoadcaseCount();

            // With no ready loadcases, only the error is recorded here; Start reports it.
            if (TotalReadyLoadcases == 0)
            {
                // Status and stage are passed back unchanged, so only the message and the error
                // code change.
                NotifyStateChange(_Status, _Stage, _TotalProgress, _SubProgress, AnalysisErrorMessage(ErrorTypes.NoReadyLoadcases), ErrorTypes.NoReadyLoadcases);
                return false;
            }

            // Both operands are integers, so the quotient is truncated before it becomes a
            // decimal; for example, 4 ready loadcases give a quota of 25 each.
            _ProgressQuota = 100 / TotalReadyLoadcases;

            try
            {
                //Analyse each loadcase
                foreach (Beam.Loadcase LC in this._Beam.BeamLoadcases)
                {
                    if (LC.IsReady)
                    {
                        // Set before the call so that CancelCheck and error cleanup refer to this
                        // loadcase.
                        _CurrentLoadcaseIndex = LC.Index;
                        // The total at loop entry is saved so that, after the loadcase, the total
                        // can be set to exactly one quota above it; with a quota of 25 the totals
                        // become 25, 50, 75 and 100.
                        decimal LoadcaseOffset = _TotalProgress;

                        if (!StartLoadcaseAnalysis(LC.Index))
                        {
                            //Analysis error will be erased in case of cancel or error
                            return false;
                        }

                        // After a successful loadcase, CancelCheck only reports the flag because
                        // _InternalCall is true; setting Aborted here is what sends Start into its
                        // cancel branch.
                        if (this.CancelCheck())
                        {
                            _Status = StatusTypes.Aborted;
                            return false;
                        }

                        // The sub-progress restarts for the next loadcase, and the total drops any
                        // in-loadcase values and lands on the offset plus the quota.
                        _SubProgress = 0;
                        _TotalProgress = LoadcaseOffset + _ProgressQuota;
                    }
                }

                // Each ready loadcase has completed at this point, and the last one left the
                // status at Completed, which Start checks.
                return true;
            }
            catch
            {
                // The fields are set directly with no notification; Start then sees ErrorOccurred
                // and reports the error and clears.
                _StateMessage = "Unexpected Error...Analysis Aborted!";
                _Errors = ErrorTypes.Unknown;
                _Status = StatusTypes.ErrorOccurred;
                return false;
            }

        }

        private void ClearAnalysis()
        {
            // Clears results for the whole beam, while ClearLoadcaseAnalysis below clears only one
            // loadcase.
            this._Beam.ClearAnalysis();
        }

        private bool StartLoadcaseAnalysis(int Index)
        {
            // myProgress counts this loadcase's share from 0 up to the quota; myOffset is the
            // total at entry, and it is added to every reported total under Start.
            decimal myProgress = 0;
            decimal myOffset = _TotalProgress;

            //Empty the dump to stay licensed
            Utility.Dump = "";

            // Stored before anything can fail, so cleanup in CancelCheck and in the catch block
            // targets this loadcase.
            _CurrentLoadcaseIndex = Index;

            // The indexer is called before the try block, so an invalid index throws out of this
            // method; under Start that exception ends in Start's catch.
            Beam.Loadcase TargLoadcase = _Beam.BeamLoadcases[Index];

            // When not under Start, the method resets state itself, which also clears the cancel
            // flag, and it reports its own start.
            if (!_InternalCall)
            {
                ResetState();
                NotifyStateChange(StatusTypes.OnGoing, Stages.InitializingAnalysis, _TotalProgress, _SubProgress, "Preparing...", ErrorTypes.None);
                _ProgressQuota = 100; //Since progress events are not being notified by parent routine, 
                                      //Assume that this analysis is standalone and progress is 100%
            }

            try
            {
                //Make sure the selected loadcase is actually loaded with loads
                if (TargLoadcase.Loading.Count <= 0)
                {
                    // Returns with no status change. The caller learns of the failure only through
                    // _Errors and the message.
                    NotifyStateChange(_Status, _Stage, _TotalProgress, _SubProgress, AnalysisErrorMessage(ErrorTypes.NoLoadingInLoadcase), ErrorTypes.NoLoadingInLoadcase);
                    return false;
                }

                //Only licensed accounts can analyse more than one segment
                if (Beam.BeamSegments.Count > 1)
                {
                    //Check if licensed
                    if (3.14159265358979M.ToString().Substring(2) !=
                           this.LookupProspects(Beam.Token).ToString() + this.LookupProspects(_Token).ToString())
                    {
                        // On a mismatch, the beam's token goes into Utility.Dump, which this
                        // method emptied at entry. The Restricted error and message are stored
                        // directly, and only a standalone call notifies and clears. Under Start,
                        // the nonzero _Errors sends Start into its error branch.
                        Utility.Dump = Beam.Token;

                        this._StateMessage = "Analysis Restricted!";
                        this._Errors = ErrorTypes.Restricted;

                        if (!_InternalCall)
                        {
                            NotifyStateChange(StatusTypes.ErrorOccurred, _Stage, _TotalProgress, _SubProgress, _StateMessage, _Errors);
                            ClearLoadcaseAnalysis(_CurrentLoadcaseIndex);
                        }
                        return false;
                    }
                }

                // Set only after the multi-segment check has passed or been skipped, and before
                // any Utility analysis step runs.
                Utility.AnalysisToken = this._Token;

                // Each stage adds 8% of the quota, except fragmentizing, which adds 10%. With a
                // standalone quota of 100 the totals run 8, 18, 26, 34 and so on up to 98 before
                // the final snap to 100. Under Start the total is offset plus myProgress and the
                // sub-progress is myProgress itself.
                myProgress = myProgress + (_ProgressQuota * 0.08M);
                NotifyStateChange(StatusTypes.OnGoing, Stages.InitializingAnalysis,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Preparing Loadcases...", ErrorTypes.None);

                //Clear any existing analysis data for the loadcase
                TargLoadcase.Analysis.Clear();

                //Call again before long running routine
                if (CancelCheck())
                {
                    // A cancel between stages returns false with no error code. The loadcase's
                    // analysis was cleared just above, so its partial results come only from the
                    // stages that already ran.
                    return false;
                }

                // Dividing the decimal quota by the integer 10 gives a decimal result, for example
                // 2.5 when the quota is 25.
                myProgress = myProgress + (_ProgressQuota / 10);
                NotifyStateChange(StatusTypes.OnGoing, Stages.FragmentizingBeam,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Fragmentizing Beam Segment(s)...", ErrorTypes.None);

                //Dissect the beam into fragments
                Utility.FragmentizeBeam(_Beam, TargLoadcase);

                //Call again before long running routine
                if (CancelCheck())
                {
                    return false;
                }

                //Compute the Fixed End Forces for Each Fragment
                myProgress = myProgress + (_ProgressQuota * 0.08M);
                NotifyStateChange(StatusTypes.OnGoing, Stages.ComputingFEMsForFragments,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Computing Fixed End Forces (FEF) for beam fragments...", ErrorTypes.None);

                // From here on, each Utility step receives the loadcase or its Analysis object,
                // and the steps run in the order of the Stages enum, with a cancel check before
                // each next stage.
                Utility.ComputeFragment_FEFs(TargLoadcase);

                //Call again before long running routine
                if (CancelCheck())
                {
                    return false;
                }

                //Create the System Stiffness Matrix (SSM) of the beam
                myProgress = myProgress + (_ProgressQuota * 0.08M);
                NotifyStateChange(StatusTypes.OnGoing, Stages.CreatingSystemStiffnessMatrix,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Creating System Stiffness Matrix...", ErrorTypes.None);

                Utility.CreateSysMat(TargLoadcase.Analysis);

                //Call again before long running routine
                if (CancelCheck())
                {
                    return false;
                }

                //Compute the Load Vectors of the beam
                myProgress = myProgress + (_ProgressQuota * 0.08M);
                NotifyStateChange(StatusTypes.OnGoing, Stages.CreatingLoadVectors,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Creating Load Vectors...", ErrorTypes.None);

                Utility.CreateLoadVectors(TargLoadcase);

                //Call again before long running routine
                if (CancelCheck())
                {
                    return false;
                }

                //Determine FreeNodes and FixedNodes
                myProgress = myProgress + (_ProgressQuota * 0.08M);
                NotifyStateChange(StatusTypes.OnGoing, Stages.GeneratingFreeandRestrainedDOFIndices,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Generating indices for free and restrained Degrees of Freedom (DOFs)...", ErrorTypes.None);

                // Sorting the DOFs into free and restrained comes before the rearranging and
                // partitioning steps, which follow it directly.
                Utility.CategorizeDOFs(TargLoadcase.Analysis);

                //Call again before long running routine
                if (CancelCheck())
                {
                    return false;
                }

                //Rearrange the system stiffness and load vector matrices
                myProgress = myProgress + (_ProgressQuota * 0.08M);
                NotifyStateChange(StatusTypes.OnGoing, Stages.RearrangingLoadVectorandSystemMatrices,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Rearranging Load Vectors and System Matrices...", ErrorTypes.None);

                Utility.ReArrangeMatrices_LVEqvAndSysMat(TargLoadcase.Analysis);

                //Call again before long running routine
                if (CancelCheck())
                {
                    return false;
                }

                //Partition the rearranged matrices
                myProgress = myProgress + (_ProgressQuota * 0.08M);
                NotifyStateChange(StatusTypes.OnGoing, Stages.PartitioningRearrangedMatrices,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Partitioning Rearranged Load Vectors and System Matrices...", ErrorTypes.None);

                Utility.PartitionMatrices_LVEqvAndSysMat(TargLoadcase.Analysis);

                //Call again before long running routine
                if (CancelCheck())
                {
                    return false;
                }

                //Solve the reduced system of matrices created to generate System Displacement Matrix (SDM)
                //System Displacement Matrix (SDM) gives deflection values of relevant DOFs only
                myProgress = myProgress + (_ProgressQuota * 0.08M);
                NotifyStateChange(StatusTypes.OnGoing, Stages.SolvingSystemofEquations,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Solving System of Equations...", ErrorTypes.None);

                // Of all the steps, only solving the equations also receives the solver token and
                // the beam.
                Utility.SolveEquations(_Token, _Beam, TargLoadcase.Analysis);

                //Call again before long running routine
                if (CancelCheck())
                {
                    return false;
                }

                //Create System Displacement Matrix (SDM) by combining deflections corresponding to free nodes + zero deflections corr to fixed nodes
                myProgress = myProgress + (_ProgressQuota * 0.08M);
                NotifyStateChange(StatusTypes.OnGoing, Stages.CreatingSystemDisplacementMatrix,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Creating System Displacement Matrix...", ErrorTypes.None);

                // Builds the system displacement matrix after the solve; the next step reads it
                // from TargLoadcase.Analysis.SystemUMAT.
                Utility.CreateSystem_UMat(TargLoadcase.Analysis);

                //Call again before long running routine
                if (CancelCheck())
                {
                    return false;
                }

                //Compute Internal Forces at Nodes and End Moments (@ fragments) resulting from the Nodal Displacement
                myProgress = myProgress + (_ProgressQuota * 0.08M);
                NotifyStateChange(StatusTypes.OnGoing, Stages.ComputingNodalInternalForces,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Computing Nodal Displacement and Internal Forces...", ErrorTypes.None);

                Utility.ComputeFragmentInternalForces(
                    TargLoadcase,
                    TargLoadcase.Analysis.Sections,
                    TargLoadcase.Analysis.SystemUMAT);

                // Runs right after the internal-force computation with no cancel check between
                // them, so the two calls always run as a pair.
                Utility.EvaluateFragmentEndMomentForces(TargLoadcase.Analysis.Sections);

                //Call again before long running routine
                if (CancelCheck())
                {
                    return false;
                }

                //Compute the reaction forces @ end fixed end supports in the system matrices by the end moments of Fragments
                myProgress = myProgress + (_ProgressQuota * 0.08M);
                NotifyStateChange(StatusTypes.OnGoing, Stages.ComputingSupportReactions,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Computing Support Reactions", ErrorTypes.None);

                // Support reactions are the last computed step, and no cancel check follows them,
                // so a cancel arriving now no longer stops this loadcase.
                Utility.ComputeSupportReactions(TargLoadcase);

                // The total is set to exactly one quota, so the rounding from 98% stages does not
                // leave a gap.
                myProgress = _ProgressQuota;

                TargLoadcase.Analysis.UpdateCriticalAnalysisValues();
                // The loadcase is marked analysed only after every step and the critical-value
                // update have succeeded.
                TargLoadcase.Analysis.IsAnalyzed = true;

                // The Completed status set here is what StartAnalysis leaves behind after the last
                // loadcase and what Start checks for success.
                NotifyStateChange(StatusTypes.Completed, Stages.FinalizingAnalysis,
                    _InternalCall ? myOffset + myProgress : myProgress,
                    _InternalCall ? myProgress : 0,
                    "Finalizing...", ErrorTypes.None);

                return true;
            }
            catch
            {
                // As with the restricted case, the failure is only recorded under Start, and Start
                // reports it and clears the results.
                _StateMessage = "Unexpected Error...Analysis Aborted!";
                _Errors = ErrorTypes.Unknown;
                _Status = StatusTypes.ErrorOccurred;

                if (!_InternalCall)
                {
                    NotifyStateChange(StatusTypes.ErrorOccurred, _Stage, _TotalProgress, _SubProgress, _StateMessage, _Errors);
                    ClearLoadcaseAnalysis(_CurrentLoadcaseIndex);
                }

                return false;
            }
        }

        private void ClearLoadcaseAnalysis(int Index)
        {
            // Throws if Index is outside the loadcase collection; a caller's catch block then
            // handles it.
            _Beam.BeamLoadcases[Index].Analysis.Clear();
        }

        #endregion

        #region "Global Utilities"


        /// <summary>
        /// Unlike the TypeName property, the loadcase label here omits the word "Beam".
        /// </summary>
        public static string AnalysisTypeName(Types Type)
        {
            if (Type == Types.BeamAnalysis)
            {
                return "Beam Analysis";
            }
            else if (Type == Types.LoadcaseAnalysis)
            {
                return "Loadcase Analysis";
            }
            else
            {
                return "(None)";
            }
        }

        public static string AnalysisErrorMessage(ErrorTypes OnError)
        {
            string Message = null;

            switch (OnError)
            {
                case ErrorTypes.None:
                    // None maps to the same generic text as the default case, and Restricted has
                    // no case, so it also falls to the default.
                    Message = "An unknown error has occurred!";
                    break;

                case ErrorTypes.AnalysisEngineFailed:
                    Message = "An error occurred while solving the system of equations generated for the structural problem.";
                    break;

                case ErrorTypes.DesignEngineFailed:
                    Message = "An error occurred while designing the beam.";
                    break;

                case ErrorTypes.NoLoadingInLoadcase:
                    Message = "There are no loads in the currently designed Loadcase.";
                    break;

                case ErrorTypes.NoReadyLoadcases:
                    Message = "There are no loadcases available for Analysis.";
                    break;

                case ErrorTypes.Unknown:
                    Message = "An unknown error occurred while processing the beam.";
                    break;

                case ErrorTypes.UserAborted:
                    Message = "User aborted the current operation.";
                    break;


                default:
                    Message = "An unknown error has occurred!";
                    break;
            }

            return Message;
        }

        public static string AnalysisStageName(Stages ProcessStage)
        {
            // Idle and FinalizingAnalysis have no case and fall to the default, which gives an
            // empty name.
            switch (ProcessStage)
            {
                case Stages.ComputingFEMsForFragments:
                    return "Compute FEMs For Beam Sections";

                case Stages.ComputingNodalInternalForces:
                    return "Compute Displacement Matrices and Nodal Internal Forces For Beam Sections";

                case Stages.ComputingSupportReactions:
                    return "Compute Support Reactions";

                case Stages.CreatingLoadVectors:
                    return "Compute Load Vectors";

                case Stages.CreatingSystemDisplacementMatrix:
                    return "Create System Displacement Matrix";

                case Stages.CreatingSystemStiffnessMatrix:
                    return "Create System Stiffness Matrix";

                case Stages.FragmentizingBeam:
                    return "Segmentize Beam into Sections";

                case Stages.GeneratingFreeandRestrainedDOFIndices:
                    return "Generate Indices for Free and Restrained DOF";

                case Stages.InitializingAnalysis:
                    return "Initializing Analysis";

                case Stages.PartitioningRearrangedMatrices:
                    return "Partition Rearranged System Stiffness Matrix and Load Vector";

                case Stages.RearrangingLoadVectorandSystemMatrices:
                    return "Rearrange System Stiffness Matrix and Load Vector";

                case Stages.SolvingSystemofEquations:
                    return "Solve System of Equations";

                default:
                    return "";
            }
        }

        #endregion
        
        #region "Utilities"
        /// <summary>
        /// Parses the first two characters as a start position and the last character as a length,
        /// then returns that substring as a long. For example, a prefix of "05" and a last
        /// character of "3" select three characters starting at index 5. Any parse, range or null
        /// failure returns 0. The check joins the decimal text of the results for the beam token
        /// and the solver token and compares it with the constant's text after its first two
        /// characters.
        /// </summary>
        private long LookupProspects(string FromWhere)
        {
            try
            {
                int p1 = Int32.Parse(FromWhere.Substring(0, 2));
                int p2 = Int32.Parse(FromWhere.Substring(FromWhere.Length - 1, 1));

                return Convert.ToInt64(FromWhere.Substring(p1, p2));

            }
            catch
            {
                return 0;
            }
        }
        #endregion

    }
}
