/*
 * Exercises specific branches of the beam library: values measured from a span's start, a maximum
 * kept within its fragment, progress reports, opposing load directions, joints shared by spans,
 * validation of varying loads, crowding per span, ranking of distributed loads, and clearing a
 * running analysis. Beams and loads come from the analysis tests' helpers. Where the rule concerns
 * reporting rather than numbers, the test watches PerformAnalysis through its progress callback,
 * whose arguments are status, stage, running total, sub-progress, message and error.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeamAnalysisLibrary;
using Xunit;
using static BeamAnalysis.Tests.LibraryAnalysisTests;

namespace BeamAnalysis.Tests
{
    /// <summary>
    /// Rules and branches that once gave wrong results.
    /// </summary>
    public class LibraryRulesTests
    {
        [Fact]
        public void SpanValuesAreMeasuredFromTheSpanStart()
        {
            // UDL 10 over the span and 10 kN at 1 m: R1 = 38.33, zero shear at 2.83 m, in the second fragment.
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            // Moments about the right end give R1 = (60 x 3 + 10 x 5) / 6 = 38.33 and R2 = 70 -
            // 38.33 = 31.67. Shear 38.33 - 10 - 10x is zero at x = 2.833.
            AddUDL(Case, Beam.BeamSegments[1], 10, 0, 6);
            AddSpotLoad(Case, Beam.BeamSegments[1], Beam.Load.Types.PointLoad, 10, 1);
            Assert.True(Beam.PerformAnalysis(""));

            Analysis Result = Case.Analysis;
            // The second argument is the distance along span 1. The shear at 5 m is 38.33 - 10 -
            // 50 = -21.67.
            Assert.Equal(43.3333m, Result.SegmentMomentAt(1, 4), 4);                                // R2 x 2 - 10 x 2 x 1, R2 = 31.67
            Assert.Equal(-21.6667m, Result.SegmentShearAt(1, 5), 4);
            Analysis.InternalForce Max = Result.CriticalSpanValues(1).MaxSaggingMoment;
            Assert.Equal(2.8333m, Max.PositionToSpan, 4);
            // 38.333 x 2.833 - 10 x 1.833 - 10 x 2.833² / 2 comes to about 50.14.
            Assert.Equal(50.1389m, Max.Value, 4);
            // On a single span that starts at the left end, the span position equals the beam
            // position.
            Assert.Equal(2m, Result.MomentAt(2).PositionToSpan);
        }

        [Fact]
        public void UDLMaximumStaysWithinItsFragment()
        {
            // UDL 10 on the first 2 m and 60 kN at 1 m: R1 = 66.67, so zero shear would lie past the first fragment.
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            AddUDL(Case, Beam.BeamSegments[1], 10, 0, 2);
            AddSpotLoad(Case, Beam.BeamSegments[1], Beam.Load.Types.PointLoad, 60, 1);
            // A UDL of value 0 from 3 to 5 adds no load, so the reactions come from the first two
            // loads alone.
            AddUDL(Case, Beam.BeamSegments[1], 0, 3, 2);
            Assert.True(Beam.PerformAnalysis(""));

            // Shear drops from 66.67 - 10 = 56.67 to -3.33 across the 60 kN load, so the maximum
            // lies under that load: 66.67 x 1 - 10 x 1 x 0.5 = 61.67.
            Assert.Equal(61.6667m, Case.Analysis.CriticalValues.MaxSaggingMoment.Value, 4);
            Assert.Equal(1m, Case.Analysis.CriticalValues.MaxSaggingMoment.PositionToBeam, 8);
        }

        [Fact]
        public void InternalForcesStepIsReportedAsSuch()
        {
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            AddUDL(Case, Beam.BeamSegments[1], 10, 0, 6);
            List<AnalysisSolver.Stages> Stages = new List<AnalysisSolver.Stages>();

            // Only reports whose message begins "Computing Nodal" are collected, and exactly one
            // is expected, carrying the ComputingNodalInternalForces stage.
            Assert.True(Beam.PerformAnalysis("", (Status, Stage, Total, Sub, Message, Error) => { if (Message.StartsWith("Computing Nodal")) Stages.Add(Stage); }));
            Assert.Equal(new[] { AnalysisSolver.Stages.ComputingNodalInternalForces }, Stages);
        }

        [Fact]
        public void ProgressOfAFullAnalysisEndsAt100()
        {
            // Two loadcases share the progress, so neither may push the total past 100.
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            AddUDL(Case, Beam.BeamSegments[1], 10, 0, 6);
            AddUDL(Beam.BeamLoadcases.Add("Second", true), Beam.BeamSegments[1], 5, 0, 6);
            List<decimal> Totals = new List<decimal>();

            Assert.True(Beam.PerformAnalysis("", (Status, Stage, Total, Sub, Message, Error) => Totals.Add(Total)));
            // Every reported total must stay between 0 and 100, and the last one must be exactly
            // 100.
            Assert.All(Totals, Total => Assert.InRange(Total, 0m, 100m));
            Assert.Equal(100m, Totals[Totals.Count - 1]);
        }

        [Fact]
        public void UpwardLoadTurnsAgainstTheDownwardOnes()
        {
            // 30 kN down at 2 m and 10 kN up (at 270°) at 4 m: 30 x 2 - 10 x 4 about the left end.
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            Beam.Segment Span = Beam.BeamSegments[1];
            AddSpotLoad(Case, Span, Beam.Load.Types.PointLoad, 30, 2);
            // The upward load is given both a 270° angle and the Up direction.
            Case.Loading.Add(Beam.Load.Types.PointLoad, 10, new Beam.Load.LoadOrientation(Span, 4, 0, 270, Beam.Load.Directions.Up), Span);
            Assert.True(Beam.PerformAnalysis(""));

            // Taken about the left end, 30 x 2 - 10 x 4 = 20.
            Assert.Equal(20m, Case.Loading.SumMomentsAtLeft(), 8);
            Assert.True(Case.Analysis.AreChecksOK());
        }

        [Fact]
        public void InternalJointJoinsBothSpans()
        {
            Beam Beam = NewBeam(Beam.Types.ContinuousBeam, 5, out Beam.Loadcase Case, 2);
            Assert.True(Beam.BeamSupports.IsSegmentConnected(1, 1));
            Assert.True(Beam.BeamSupports.IsSegmentConnected(2, 1));

            // Changing the right end of span 1 must carry through to span 2's left end and to the
            // support they share, so the two spans cannot disagree at the joint.
            Beam.BeamSegments[1].RightEnd.Type = Beam.Segment.EndTypes.Pinned;
            Assert.Equal(Beam.Segment.EndTypes.Pinned, Beam.BeamSegments[2].LeftEnd.Type);
            Assert.Equal(Beam.Support.Types.Pin, Beam.BeamSupports[2].Type);
            // Support 2 must be the same object whether it is looked up from span 2's left end or
            // from span 1's right end.
            Assert.Same(Beam.BeamSupports[2], Beam.BeamSupports.SupportAtSegmentEnd(2, Beam.Segment.EndDirections.Left));
            Assert.Same(Beam.BeamSupports[2], Beam.BeamSupports.SupportAtSegmentEnd(1, Beam.Segment.EndDirections.Right));

            // A fixed-ended beam grown to three spans keeps Fixed at its far ends; its old far end turns Roller.
            Beam Grown = NewBeam(Beam.Types.FixedEnded, 5, out Case);
            // Growing to three spans yields four supports, checked in order 1 to 4.
            Grown.NoOfSpans = 3;
            Assert.Equal(new[] { Beam.Support.Types.Fixed, Beam.Support.Types.Roller, Beam.Support.Types.Roller, Beam.Support.Types.Fixed }, new[] { 1, 2, 3, 4 }.Select(i => Grown.BeamSupports[i].Type));
        }

        [Fact]
        public void UVLCannotLoseBothValues()
        {
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            Beam.Segment Span = Beam.BeamSegments[1];
            Beam.Load UVL = Case.Loading.Add(0m, 12m, new Beam.Load.LoadOrientation(Span, 0, 6, 0), Span);

            // This change is refused with a non-empty notice while the other end is already 0,
            // since it would leave the load with no value at all.
            Assert.False(UVL.ValidateUVLValueChange(false, 0, out string Notice));
            Assert.NotEqual("", Notice);
            // The accepted change takes effect, so the load now runs from 6 to 12.
            // VerticalComponent is negative for it, with magnitude (6 + 12) / 2 x 6 = 54.
            Assert.True(UVL.ValidateUVLValueChange(true, 6, out Notice));
            Assert.Equal(54m, -UVL.VerticalComponent());                                           // (6 + 12) / 2 x 6
        }

        [Fact]
        public void CrowdedLoadingIsCountedOnItsOwnSpan()
        {
            Beam Beam = NewBeam(Beam.Types.ContinuousBeam, 5, out Beam.Loadcase Case, 2);
            // Three 0.2 m UDLs start at 0, 1 and 2 m, all on span 1.
            for (int i = 0; i < 3; i++) AddUDL(Case, Beam.BeamSegments[1], 10, i, 0.2m);

            Assert.True(Case.Loading.IsSpanLoadingCrowded(1));
            Assert.False(Case.Loading.IsSpanLoadingCrowded(2));
        }

        [Fact]
        public void DistributedLoadsAreRankedByTheirValues()
        {
            // A UDL ranks by its value, a UVL by its larger end for the largest, its smaller for the smallest.
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            Beam.Segment Span = Beam.BeamSegments[1];
            AddUDL(Case, Span, 5, 0, 6);
            AddUDL(Beam.BeamLoadcases.Add("Second", true), Span, 20, 0, 6);
            // Ranking spans loadcases: the largest is 20 from "Second" and the smallest is 5 from
            // "Test".
            Assert.Equal(20m, Beam.BeamLoadcases.MaxDistributedLoad().Value);
            Assert.Equal(5m, Beam.BeamLoadcases.MinDistributedLoad().Value);

            Beam.BeamLoadcases.Add("Third", true).Loading.Add(0m, 30m, new Beam.Load.LoadOrientation(Span, 0, 6, 0), Span);
            // The varying load from 0 to 30 ranks by its larger end, 30, and overtakes the UDL of
            // 20.
            Assert.Equal(30m, Beam.BeamLoadcases.MaxDistributedLoad().Value);
        }

        [Fact]
        public async Task ClearingStopsARunningAnalysis()
        {
            // Cleared as the app's cancel does, once the analysis has begun.
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            AddUDL(Case, Beam.BeamSegments[1], 10, 0, 6);

            // ClearAnalysis is called from inside the callback at the initialising stage. The run
            // must then return false and leave no results.
            Assert.False(await Beam.PerformAnalysisAsync("", (Status, Stage, Total, Sub, Message, Error) => { if (Stage == AnalysisSolver.Stages.InitializingAnalysis) Beam.ClearAnalysis(); }));
            Assert.False(Beam.HasPerformedAnalysis || Case.Analysis.IsAnalyzed);

            // Cleared once the first of two loadcases is done: the run is not reported as done.
            AddUDL(Beam.BeamLoadcases.Add("Second", true), Beam.BeamSegments[1], 5, 0, 6);
            // The callback clears whenever a Completed status is reported, which includes the
            // first loadcase finishing. The run must still return false.
            Assert.False(await Beam.PerformAnalysisAsync("", (Status, Stage, Total, Sub, Message, Error) => { if (Status == AnalysisSolver.StatusTypes.Completed) Beam.ClearAnalysis(); }));
            Assert.False(Beam.HasPerformedAnalysis);
        }
    }
}
