/*
 * Drives the app's export menus after the example has been analysed, then checks the files written
 * under the "Export Files" folder on external storage. Each export kind has its own subfolder,
 * which Folder and Files locate, and PngSize reads a written image's size from its header. A test
 * taps one dialog button per step, and the Cancel, Current or All meaning of each button differs
 * per dialog, as the inline notes say. Each write is waited for, by file count or toast, before
 * anything is counted. Counts build up within a test: the Current file stays, so exporting All
 * over two loadcases takes the count from one to three.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using BeamAnalysisGlobal;
using Xunit;
using static BeamAnalysis.Tests.AnalysisTests;

namespace BeamAnalysis.Tests
{
    /// <summary>
    /// Exports (jobs 18 to 20) after analysing the example project's Beam 1, which has two loadcases.
    /// </summary>
    public class ExportTests
    {
        /// <summary>
        /// Files below searches this same path, so an export kind must be named identically in
        /// both.
        /// </summary>
        private static string Folder(string Name) => Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Export Files", Name);

        /// <summary>
        /// Gives an empty array rather than throwing when nothing has been exported yet, so a test
        /// can assert emptiness before the first export. The search includes subfolders, so files
        /// nested below the kind's folder count too.
        /// </summary>
        private static string[] Files(string Name, string Pattern) =>
            Directory.Exists(Folder(Name)) ? Directory.GetFiles(Folder(Name), Pattern, SearchOption.AllDirectories) : new string[0];

        /// <summary>A PNG file's width and height, read from its header.</summary>
        private static (int, int) PngSize(string Path)
        {
            // Only 24 bytes are needed: the 8-byte signature, the first chunk's 4-byte length and
            // 4-byte type, then width and height at 4 bytes each.
            byte[] Head = File.ReadAllBytes(Path).Take(24).ToArray();
            // Requires the standard PNG signature, so a file that is not a PNG fails here instead
            // of yielding a meaningless size.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, Head.Take(8));
            // PNG stores integers most significant byte first; for example bytes 00 00 13 88 read
            // as 5000.
            int Read(int At) => (Head[At] << 24) | (Head[At + 1] << 16) | (Head[At + 2] << 8) | Head[At + 3];
            // Returns the pair as (width, height), matching the order of the expected tuples in
            // the tests.
            return (Read(16), Read(20));
        }

        private static void ExportFromViewer(DialogButtonType Button)
        {
            // Re-opens the save menu on the viewer screen. RunUntilIdle lets the resulting dialog
            // show before its button is tapped.
            Host.OptionsMenu.PerformIdentifierAction(Resource.Id.MenuViewScreen_Save, MenuPerformFlags.None);
            Host.RunUntilIdle();
            TapDialogButton(Button);
        }

        [Fact]
        public void DiagramsExportAsPngImages()
        {
            OpenAnalysedExample();
            // Opens the export dialog afresh for every choice, since each test step taps a single
            // button.
            void Export(DialogButtonType Button)
            {
                Choose(Resource.Menu.DisplayMenu_ExportCopy, Resource.Id.DisplayMenu_Print);
                TapDialogButton(Button);
            }

            Export(DialogButtonType.Neutral); // Cancel
            // Nothing is awaited here because Cancel is expected to write nothing at all.
            Assert.Empty(Files("Diagrams", "*.png"));

            Export(DialogButtonType.Positive); // Current
            // The image is written after the tap returns, so the test polls for it instead of
            // checking at once.
            AppDriver.WaitUntil(() => Files("Diagrams", "*.png").Length == 1);
            string Current = Assert.Single(Files("Diagrams", "*.png"));
            // The name ends with the beam name and the current loadcase, joined by an underscore.
            Assert.EndsWith(" | Beam 1_Auto-Loadcase (Ultimate).png", Current);
            // The 1920-pixel-long screen at the export scale (2) is capped at 5000 pixels, keeping the screen's shape.
            Assert.Equal((5000, 5000 * 1080 / 1920), PngSize(Current));

            // All writes one image per loadcase, two here, next to the earlier Current image,
            // which gives three files.
            Export(DialogButtonType.Negative); // All
            AppDriver.WaitForToast("2 Diagram(s) Exported!");
            Assert.Equal(3, Files("Diagrams", "*.png").Length);
            // After the export, an intent to view images is expected among the intents the host
            // recorded.
            Assert.Contains(Host.Intents, i => i.Action == Intent.ActionView && i.Type == "image/*");
        }

        [Fact]
        public void MatricesExportAsPngImagesAndText()
        {
            OpenAnalysedExample();
            Choose(Resource.Menu.CalculatorMenu, Resource.Id.CalculatorMenu_MatrixOutput); // opens the viewer for export
            // AppDriver.Shown is the failure message, so a missing dialog reports what was on
            // screen instead.
            Assert.True(AppDriver.WaitFor("-- dialog: Export Matrices"), AppDriver.Shown);

            TapDialogButton(DialogButtonType.Positive); // Current
            AppDriver.WaitUntil(() => Files("Matrices", "*.png").Length == 1);
            string Current = Assert.Single(Files("Matrices", "*.png"));
            Assert.Contains("System Stiffness Matrix, K_Beam 1_Auto-Loadcase (Ultimate)", Current);
            // The stiffness matrix image is expected to be square, 2160 by 2160 pixels.
            Assert.Equal((2160, 2160), PngSize(Current));

            ExportFromViewer(DialogButtonType.Negative); // All, as images
            AppDriver.WaitForToast("16 Matrices Exported!");
            // Sixteen images from All plus the earlier Current one.
            Assert.Equal(17, Files("Matrices", "*.png").Length);

            ExportFromViewer(DialogButtonType.Neutral); // All (Text File)
            AppDriver.WaitForToast("Matrices Exported!");
            // The text export is a single file holding every matrix.
            string Text = File.ReadAllText(Assert.Single(Files("Matrices", "*.txt")));
            Assert.Contains("System Stiffness Matrix, K (6 x 6)", Text);
            // One row of the 6 x 6 matrix: tab-separated values with two decimals.
            Assert.Contains("15360.00\t19200.00\t-15360.00\t19200.00\t0.00\t0.00", Text);
        }

        [Fact]
        public void ReportsExportAsTextFiles()
        {
            OpenAnalysedExample();
            Choose(Resource.Menu.CalculatorMenu, Resource.Id.CalculatorMenu_HTMLReport); // opens the viewer for export
            Assert.True(AppDriver.WaitFor("-- dialog: Export Report(s)"), AppDriver.Shown);

            TapDialogButton(DialogButtonType.Positive); // Current
            AppDriver.WaitUntil(() => Files("Reports", "*.txt").Length == 1);
            string Report = File.ReadAllText(Assert.Single(Files("Reports", "*.txt")));
            Assert.Contains("LOADCASE:\tAuto-Loadcase (Ultimate)", Report);
            Assert.Contains("Vertical, V₁ = 29.12", Report);

            ExportFromViewer(DialogButtonType.Negative); // All
            AppDriver.WaitForToast("2 Report(s) Exported!");
            // Two reports from All plus the earlier Current one.
            Assert.Equal(3, Files("Reports", "*.txt").Length);

            ExportFromViewer(DialogButtonType.Neutral); // Cancel
            // Cancel must leave the count at three; it is checked straight away since there is
            // nothing to wait for.
            Assert.Equal(3, Files("Reports", "*.txt").Length);
        }
    }
}
