/*
 * Builds beams directly through the library, with automatic loadcases off and one manual loadcase,
 * analyses them, and compares reactions, moments and deflections against textbook formulas. With E
 * = I = 1 the deflection formulas reduce to plain numbers; for example 5wL⁴/384 for w = 10 and L =
 * 6 is 5 x 10 x 1296 / 384 = 168.75. Spans, supports, reactions and loadcases are all indexed from
 * 1. Results are read from the loadcase's Analysis once PerformAnalysis has returned true. The
 * rules tests reuse NewBeam, AddUDL and AddSpotLoad through a static import.
 */
using System.Collections.Generic;
using BeamAnalysisLibrary;
using Xunit;

namespace BeamAnalysis.Tests
{
    /// <summary>
    /// Beams built and analysed as the app does it, checked against results worked out by hand (E = I = 1).
    /// </summary>
    public class LibraryAnalysisTests
    {
        /// <summary>
        /// Switches automatic loadcases off, then adds the "Test" case and hands it back through
        /// Case, so that case is the one each test loads and reads. Spans defaults to a single
        /// span.
        /// </summary>
        internal static Beam NewBeam(Beam.Types Type, decimal Length, out Beam.Loadcase Case, int Spans = 1)
        {
            Beam Beam = new Beam("", "Test Beam", Type, Spans, Length, 90);
            Beam.AutoDefineLoadCases = false;
            Case = Beam.BeamLoadcases.Add("Test", true);
            return Beam;
        }

        /// <summary>
        /// W is the load per unit length, applied from Start along the span over Length; for
        /// example 10 over 0 to 6 totals 60.
        /// </summary>
        internal static void AddUDL(Beam.Loadcase Case, Beam.Segment Span, decimal W, decimal Start, decimal Length)
        {
            Case.Loading.Add(Beam.Load.Types.UDL, W, new Beam.Load.LoadOrientation(Span, Start, Length, 0), Span);
        }

        /// <summary>
        /// A spot load has zero length and is placed at At, measured along the span. Type selects a
        /// point load or a moment, and Direction defaults to Down.
        /// </summary>
        internal static void AddSpotLoad(Beam.Loadcase Case, Beam.Segment Span, Beam.Load.Types Type, decimal Value, decimal At, Beam.Load.Directions Direction = Beam.Load.Directions.Down)
        {
            Case.Loading.Add(Type, Value, new Beam.Load.LoadOrientation(Span, At, 0, 90, Direction), Span);
        }

        [Fact]
        public void SimplySupportedUDL()
        {
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            AddUDL(Case, Beam.BeamSegments[1], 10, 0, 6);

            Assert.True(Beam.PerformAnalysis(""));
            Analysis Result = Case.Analysis;
            // The third argument of Assert.Equal is the number of decimal places compared. Each
            // reaction is wL/2 = 10 x 6 / 2 = 30.
            Assert.Equal(30m, Result.Reactions[1].VerticalComponent, 8);
            Assert.Equal(30m, Result.Reactions[2].VerticalComponent, 8);
            // At midspan, 10 x 36 / 8 = 45.
            Assert.Equal(45m, Result.MomentAt(3).Value, 8);                                        // wL²/8
            Assert.Equal(45m, Result.CriticalValues.MaxSaggingMoment.Value, 8);
            Assert.Equal(5m * 10 * 1296 / 384, Result.CriticalValues.MaxDeflection, 6);             // 5wL⁴/384EI
            Assert.Equal(3m, Result.CriticalValues.MaxDeflectionPosition, 6);
            Assert.True(Result.AreChecksOK());
        }

        [Fact]
        public void OffCentrePointLoad()
        {
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            AddSpotLoad(Case, Beam.BeamSegments[1], Beam.Load.Types.PointLoad, 30, 2);

            Assert.True(Beam.PerformAnalysis(""));
            Analysis Result = Case.Analysis;
            // The point load at 2 m splits the span into two sections.
            Assert.Equal(2, Result.Sections.Count);
            // With P = 30, a = 2, b = 4 and L = 6: 30 x 4 / 6 = 20 and 30 x 2 / 6 = 10. The peak
            // moment sits under the load, at 30 x 2 x 4 / 6 = 40.
            Assert.Equal(20m, Result.Reactions[1].VerticalComponent, 8);                            // Pb/L
            Assert.Equal(10m, Result.Reactions[2].VerticalComponent, 8);                            // Pa/L
            Assert.Equal(40m, Result.MomentAt(2).Value, 8);                                         // Pab/L
            Assert.Equal(40m, Result.CriticalValues.MaxSaggingMoment.Value, 8);
            Assert.Equal(2m, Result.CriticalValues.MaxSaggingMoment.PositionToBeam, 8);
        }

        [Fact]
        public void CantileverUDL()
        {
            Beam Beam = NewBeam(Beam.Types.Cantilever, 4, out Beam.Loadcase Case);
            AddUDL(Case, Beam.BeamSegments[1], 5, 0, 4);

            Assert.True(Beam.PerformAnalysis(""));
            Analysis Result = Case.Analysis;
            // A cantilever has only the one fixed support, which takes both shear and moment.
            Assert.Equal(1, Result.Reactions.Count);
            Assert.Equal(20m, Result.Reactions[1].VerticalComponent, 8);                            // wL
            // 5 x 16 / 2 = 40, reported as negative.
            Assert.Equal(-40m, Result.Reactions[1].MomentComponent, 8);                             // wL²/2, anticlockwise
            Assert.Equal(-40m, Result.MomentAt(0).Value, 8);
            // 5 x 256 / 8 = 160, reached at the free end, x = 4.
            Assert.Equal(160m, Result.CriticalValues.MaxDeflection, 6);                              // wL⁴/8EI at the tip
            Assert.Equal(4m, Result.CriticalValues.MaxDeflectionPosition, 6);
            Assert.True(Result.AreChecksOK());
        }

        [Fact]
        public void FixedEndedUDL()
        {
            Beam Beam = NewBeam(Beam.Types.FixedEnded, 6, out Beam.Loadcase Case);
            AddUDL(Case, Beam.BeamSegments[1], 12, 0, 6);

            Assert.True(Beam.PerformAnalysis(""));
            Analysis Result = Case.Analysis;
            // 12 x 36 / 12 = 36 at both ends. Midspan carries 12 x 36 / 24 = 18.
            Assert.Equal(-36m, Result.MomentAt(0).Value, 8);                                        // -wL²/12
            Assert.Equal(-36m, Result.MomentAt(6).Value, 8);
            Assert.Equal(18m, Result.MomentAt(3).Value, 8);                                         // wL²/24
            Assert.Equal(36m, Result.Reactions[1].VerticalComponent, 8);
            // The two end reactions carry end moments of equal size and opposite sign.
            Assert.Equal(-36m, Result.Reactions[1].MomentComponent, 8);
            Assert.Equal(36m, Result.Reactions[2].MomentComponent, 8);
            // 12 x 1296 / 384 = 40.5.
            Assert.Equal(12m * 1296 / 384, Result.CriticalValues.MaxDeflection, 6);                  // wL⁴/384EI
            Assert.True(Result.AreChecksOK());
        }

        [Fact]
        public void TriangularUVL()
        {
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            Beam.Segment Span = Beam.BeamSegments[1];
            // The overload taking two decimals adds a varying load, here rising from 0 at the left
            // end to 12 at the right end over the 6 m. Its total W is 12 x 6 / 2 = 36.
            Case.Loading.Add(0m, 12m, new Beam.Load.LoadOrientation(Span, 0, 6, 0), Span);

            Assert.True(Beam.PerformAnalysis(""));
            Analysis Result = Case.Analysis;
            Assert.Equal(12m, Result.Reactions[1].VerticalComponent, 8);                            // W/3, W = wL/2 = 36
            Assert.Equal(24m, Result.Reactions[2].VerticalComponent, 8);                            // 2W/3
            // 12 x 36 / (9√3) = 432 / 15.588, about 27.7128.
            Assert.Equal(27.7128m, Result.CriticalValues.MaxSaggingMoment.Value, 4);                 // wL²/(9√3)
            Assert.Equal(3.4641m, Result.CriticalValues.MaxSaggingMoment.PositionToBeam, 4);         // L/√3
            Assert.True(Result.AreChecksOK());
        }

        [Fact]
        public void OverlappingUDLsAddUp()
        {
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 5, out Beam.Loadcase Case);
            AddUDL(Case, Beam.BeamSegments[1], 10, 0, 5);
            AddUDL(Case, Beam.BeamSegments[1], 5, 0, 2.5m);

            Assert.True(Beam.PerformAnalysis(""));
            // The full UDL gives 25 to each end. The 12.5 from the short UDL acts at 1.25 m, so
            // the left end takes 12.5 x 3.75 / 5 = 9.375 of it, giving 34.375; the right end takes
            // 25 + 3.125 = 28.125.
            Assert.Equal(34.375m, Case.Analysis.Reactions[1].VerticalComponent, 8);                // 25 + 12.5 x 3.75 / 5
            Assert.Equal(28.125m, Case.Analysis.Reactions[2].VerticalComponent, 8);
            Assert.True(Case.Analysis.AreChecksOK());
        }

        [Fact]
        public void MomentLoad()
        {
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            // A clockwise moment of 12 at 2 m gives R1 = -12 / 6 = -2. The bending moment is -2 x
            // 2 = -4 just left of the load and jumps to -4 + 12 = 8 just right of it, which is the
            // sagging maximum.
            AddSpotLoad(Case, Beam.BeamSegments[1], Beam.Load.Types.Moment, 12, 2, Beam.Load.Directions.Clockwise);

            Assert.True(Beam.PerformAnalysis(""));
            Analysis Result = Case.Analysis;
            Assert.Equal(-2m, Result.Reactions[1].VerticalComponent, 8);                            // -M/L
            Assert.Equal(2m, Result.Reactions[2].VerticalComponent, 8);
            Assert.Equal(-4m, Result.MomentAt(2).Value, 8);                                         // just left of the load
            Assert.Equal(6m, Result.MomentAt(3).Value, 8);                                          // -2 x 3 + 12
            Assert.Equal(8m, Result.CriticalValues.MaxSaggingMoment.Value, 8);
            Assert.Equal(-4m, Result.CriticalValues.MaxHoggingMoment.Value, 8);
            Assert.True(Result.AreChecksOK());
        }

        [Fact]
        public void SavedBeamReloadsWithItsResults()
        {
            Beam Beam = NewBeam(Beam.Types.SimplySupported, 6, out Beam.Loadcase Case);
            AddSpotLoad(Case, Beam.BeamSegments[1], Beam.Load.Types.PointLoad, 30, 2);
            AddUDL(Case, Beam.BeamSegments[1], 10, 3, 2);
            Assert.True(Beam.PerformAnalysis(""));

            // Rebuilds a beam from its text form. The last loadcase, found at index Count, must
            // come back already analysed, which shows the results travel in the text.
            Beam Copy = new Beam("", Beam.ToString(), 90);
            Analysis Result = Copy.BeamLoadcases[Copy.BeamLoadcases.Count].Analysis;
            Assert.True(Result.IsAnalyzed);
            // The round trip must reproduce the text exactly, both before and after the copy is
            // analysed again.
            Assert.Equal(Beam.ToString(), Copy.ToString());
            Assert.Equal(Case.Analysis.Reactions[1].VerticalComponent, Result.Reactions[1].VerticalComponent);
            Assert.Equal(Case.Analysis.MomentAt(4).Value, Result.MomentAt(4).Value);
            Assert.Equal(Case.Analysis.CriticalValues.MaxDeflection, Result.CriticalValues.MaxDeflection);

            Assert.True(Copy.PerformAnalysis(""));
            Assert.Equal(Beam.ToString(), Copy.ToString());
        }

        [Fact]
        public void TwoSpanBeamWithoutTokenIsRestricted()
        {
            Beam Beam = NewBeam(Beam.Types.ContinuousBeam, 5, out Beam.Loadcase Case, 2);
            AddUDL(Case, Beam.BeamSegments[1], 10, 0, 5);
            List<string> Messages = new List<string>();

            // The callback records each report as Error joined to Message by ": ". The last report
            // must be the restriction, and no results may be kept afterwards.
            Assert.False(Beam.PerformAnalysis("", (Status, Stage, Total, Sub, Message, Error) => Messages.Add(Error + ": " + Message)));
            Assert.Equal("Restricted: Analysis Restricted!", Messages[Messages.Count - 1]);
            Assert.False(Case.Analysis.IsAnalyzed);
            Assert.False(Beam.ContainsAnalysisResults);
        }
    }
}
