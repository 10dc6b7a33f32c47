/*
 * Draws the analysis matrices of one beam loadcase as grids of formatted numbers on an Android
 * view. These are the system stiffness, displacement and load matrices and the per-member
 * matrices. The user can pan, pinch-zoom and tap the grids, and the matrices can be exported as
 * tab-separated text or PNG images. OnDraw lays a matrix out once per rendering key and keeps the
 * result in RenderingList. Later frames redraw from that list under the user's pan and zoom, while
 * hot rectangles recorded during layout turn taps back into cells or group members. World space is
 * a 10 x 10 box centred on the origin. It is mapped to pixels by a primary fit transform followed
 * by the user's PosX, PosY and ScaleFactor. Background renders and exports borrow the shared
 * drawing state under RenderingLock, and OnDraw skips frames until they finish.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BeamAnalysisLibrary;
using MatrixLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Matrix = MatrixLibrary.Matrix;
using Fragment = BeamAnalysisLibrary.Fragment;

namespace BeamAnalysisGlobal
{
    using static Utility;

    /// <summary>
    /// Custom view that owns all drawing, gesture and export state for the matrix viewer. Its
    /// members share mutable fields (transforms, RenderingList, hot rectangles, text size), so
    /// their calling order matters.
    /// </summary>
    public class ViewerView : View
    {
        #region "Enums"

        /// <summary>
        /// The order of these values is relied on throughout. Each value indexes MatrixNames and
        /// MatrixLabels. Every value from Member_StiffnessMatrix onward is a per-member group,
        /// which IsCurrentMatrixSingle tests with &gt;=. CompileAllMatrixIndices loops from
        /// SystemStiffnessMatrix through Arranged_LoadVectorEquivalent. Inserting or reordering
        /// entries shifts all of these.
        /// </summary>
        public enum MatrixTypes
        {
            SystemStiffnessMatrix,
            SystemDisplacementMatrix,
            LoadVector_External,
            LoadVector_FEF,
            LoadVector_Equivalent,
            Partitioned_SystemStiffnessMatrix,
            Partitioned_SystemDisplacementMatrix,
            Partitoned_LoadVectorEquivalent,
            Arranged_SystemStiffnessMatrix,
            Arranged_LoadVectorEquivalent,
            Member_StiffnessMatrix,
            Member_DisplacementMatrix,
            Member_NodalForcesVector
        }

        /// <summary>
        /// The numeric values are the pen ids stored inside each drawing and used as keys into
        /// RenderingPaint. DrawMatrix stores 3 for highlighted cells and 2 for plain text, and
        /// bracket lines use 1.
        /// </summary>
        public enum RenderingPaints
        {
            Outline = 1,
            Text = 2,
            TextHighlight = 3
        }

        /// <summary>
        /// Chosen by GetRenderingTextState from the on-screen size of one matrix row or column.
        /// Normal draws text as usual, Tiny draws text through DrawTiny, and TooTiny replaces the
        /// matrix with an alert and a background render.
        /// </summary>
        private enum RenderingTextStates
        {
            Normal, Tiny, TooTiny
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Display names in MatrixTypes order, so MatrixNames[(int)Type] is the name of Type. A new
        /// list is built on every access.
        /// </summary>
        public List<string> MatrixNames
        {
            get
            {
                List<string> Result = new List<string>();
                Result.Add("System Stiffness Matrix");
                Result.Add("System Displacement Matrix");
                Result.Add("Load Vector(External Loads)");
                Result.Add("Load Vector(Fixed End Forces)");
                Result.Add("Equivalent Load Vector");
                Result.Add("Partitioned System Stiffness Matrix");
                Result.Add("Partitioned System Displacement Matrix");
                Result.Add("Partitioned Equivalent Load Vector");
                Result.Add("Arranged System Stiffness Matrix");
                Result.Add("Arranged Equivalent Load Vector");
                Result.Add("Member Stiffness Matrix");
                Result.Add("Member Displacement Matrix");
                Result.Add("Member Nodal Forces Vector");
                return Result;
            }
        }

        /// <summary>
        /// Short symbols in MatrixTypes order. Member matrices in a group get a 1-based number
        /// appended, for example "Km3".
        /// </summary>
        public List<string> MatrixLabels
        {
            get
            {
                List<string> Result = new List<string>();
                Result.Add("K");
                Result.Add("U");
                Result.Add("Fe");
                Result.Add("Fi");
                Result.Add("F");
                Result.Add("Kp");
                Result.Add("Up");
                Result.Add("Fp");
                Result.Add("Kpa");
                Result.Add("Fpa");
                Result.Add("Km");
                Result.Add("Um");
                Result.Add("Fm");
                return Result;
            }
        }

        /// <summary>
        /// Refreshes the cached loadcase before the lookup. For member types it returns the matrix
        /// of Sections[1] as a sample for the group, and for system types the index argument is
        /// ignored by FindMatrix.
        /// </summary>
        public Matrix CurrentMatrix
        {
            get
            {
                FindLoadcase();
                return FindMatrix(SelectedLoadcase, SelectedMatrix, 1);
            }
        }


        /// <summary>
        /// True for the ten system-level types, which are drawn as one matrix. False for the three
        /// member types, which are drawn as a grid of one matrix per section.
        /// </summary>
        public bool IsCurrentMatrixSingle
        {
            get
            {
                if (SelectedMatrix >= MatrixTypes.Member_StiffnessMatrix)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// These hold the grid size from the most recent group layout in DrawMatrix. They stay 0
        /// until a group has been laid out, which the scale listener checks before using them.
        /// </summary>
        public int MatrixGroupRows
        {
            get
            {
                return MatrixSetRows;
            }
        }

        public int MatrixGroupColumns
        {
            get
            {
                return MatrixSetColumns;
            }
        }

        #endregion

        #region "Fields"


        /// <summary>
        /// When a pan or zoom animation is running and the list holds more drawings than this,
        /// RenderDrawings switches to a time-limited pass over high-priority drawings only.
        /// </summary>
        private const int PrimitiveRenderingLimit = 100;
        /// <summary>
        /// Milliseconds, used both as the delay before OnDraw retries a skipped frame and as the
        /// per-frame drawing budget in RenderingOutOfTime.
        /// </summary>
        private const int RenderTimeOut = 100;
        /// <summary>
        /// Settings colour key captured when the paints were last coloured. UpdateColors compares
        /// against it so paints are only recoloured after the settings change.
        /// </summary>
        private string LastColorKey = "";
        /// <summary>
        /// Key of the content currently held in RenderingList. OnDraw discards the list when
        /// CurrentRenderingKey no longer matches it.
        /// </summary>
        private string RenderingKey = "";
        /// <summary>
        /// Set to the tag of the group member chosen by a double tap.
        /// </summary>
        private string PriorityRenderTag = "-1";
        /// <summary>
        /// Cached drawings (text cells, bracket lines, labels, titles) in world coordinates. They
        /// are redrawn every frame instead of laying the matrix out again.
        /// </summary>
        private Drawings RenderingList = new Drawings();
        /// <summary>
        /// Start and elapsed time of the current time-limited rendering pass.
        /// </summary>
        private DateTime RenderingStartTime;
        private TimeSpan RenderingDuration;
        /// <summary>
        /// Alert text shown in place of a matrix whose cells would be too small. It is null when no
        /// alert is active.
        /// </summary>
        private TextF RenderingAlert;
        /// <summary>
        /// Sample value whose formatted text sets the cell text size, so every cell fits the widest
        /// expected number. FindWidestText can replace it with a real, longer value.
        /// </summary>
        private decimal WidestValue = 123.456789M;

        /// <summary>
        /// Tag of the group member currently zoomed into. A second double tap on the same member
        /// zooms back out, and any pan clears the tag so the next double tap zooms in again.
        /// </summary>
        private string ZoomedHotSpotTag = "";
        /// <summary>
        /// Tap targets recorded while drawing, in world coordinates. HotCells tags each cell with
        /// its value and position, and HotRegions tags each member matrix of a group with its
        /// label.
        /// </summary>
        private List<HotRectF> HotCells = new List<HotRectF>();
        private List<HotRectF> HotRegions = new List<HotRectF>();

        /// <summary>
        /// GenericDetector reports single and double taps; ScaleDetector reports pinch zoom.
        /// </summary>
        private readonly GestureDetector GenericDetector;
        private readonly ScaleGestureDetector ScaleDetector;

        /// <summary>
        /// Maps each pen id stored in a drawing to the Paint used to draw it.
        /// </summary>
        private Dictionary<RenderingPaints, Paint> RenderingPaint;
        private Paint BackgroundPaint;
        private Paint OutlinePen;
        private Paint TextPen;
        private Paint TextHighlightPen;

        /// <summary>
        /// Marks that no pointer is being tracked for panning.
        /// </summary>
        private static readonly int InvalidPointerId = -1;
        /// <summary>
        /// Set when a window zoom starts and cleared at the start of every touch event.
        /// </summary>
        private bool SuspendInternalZoom = false;
        /// <summary>
        /// True while a one-finger pan is moving the view. It keeps OnDraw from discarding the
        /// cached list mid-gesture and selects the time-limited rendering path.
        /// </summary>
        private bool MotionEventInProgress = false;
        /// <summary>
        /// True while PerformZoomAnimation is stepping. Touches, double taps and MatrixTapped are
        /// ignored during it.
        /// </summary>
        private bool ZoomAnimationInProgress = false;
        /// <summary>
        /// True for the duration of one image capture.
        /// </summary>
        private bool IsExportingMatrices = false;

        /// <summary>
        /// These three flags drive the large-matrix handshake. IsShowingRenderingAlert means the
        /// alert is on screen. LargeMatrixLoaded means the background render has filled
        /// RenderingList. AwaitingLargeMatrix means the user tapped the alert and wants to see the
        /// result.
        /// </summary>
        private bool IsShowingRenderingAlert = false;
        private bool LargeMatrixLoaded = false;
        private bool AwaitingLargeMatrix = false;
        /// <summary>
        /// Written by the continuation of the background render task and read by OnDraw on the UI
        /// thread, hence volatile.
        /// </summary>
        private volatile bool LargeMatrixRendering = false;
        /// <summary>
        /// Held by OnDraw while drawing and by each image capture. A capture changes transforms,
        /// bounds and RenderingList, so a frame drawn at the same time would use borrowed state.
        /// </summary>
        private readonly object RenderingLock = new object();

        /// <summary>
        /// Loadcase resolved from SelectedLoadcaseTitle. FindLoadcase looks it up again whenever
        /// the title changes.
        /// </summary>
        private Beam.Loadcase SelectedLoadcase;

        /// <summary>
        /// Beam whose loadcases supply the matrices. OnDraw draws nothing while it is null.
        /// </summary>
        public Beam Beam;
        /// <summary>
        /// Title of the loadcase to show. It is part of the rendering key, so changing it forces a
        /// new layout.
        /// </summary>
        public string SelectedLoadcaseTitle = "";

        /// <summary>
        /// ViewBounds is the pixel rectangle of the target canvas. DrawingBounds is the world box,
        /// -5 to 5 on both axes after a reset. ZoomFitBounds is that box padded for the initial
        /// fit.
        /// </summary>
        private RectF ViewBounds = new RectF();
        private RectF DrawingBounds = new RectF();
        private RectF ZoomFitBounds = new RectF();
        /// <summary>
        /// BaseSize is the world box size (10). ScaleSize is the smaller canvas side in pixels.
        /// Together they convert between world units and pixels.
        /// </summary>
        private float BaseSize;
        /// <summary>
        /// User zoom, where 1 shows the whole padded drawing. The pinch listener keeps it between 1
        /// and CurrentUpperLimit.
        /// </summary>
        public float ScaleFactor = 1.0f;
        /// <summary>
        /// Fit scale from world units to pixels, chosen so ZoomFitBounds fills the view.
        /// </summary>
        private float PrimaryScaleFactor = 1.0f;
        private float ScaleSize;
        /// <summary>
        /// Top-left corner of the world box (-5, -5), recorded on each transform reset.
        /// </summary>
        private float StartX;
        private float StartY;
        /// <summary>
        /// Largest cell text size allowed for the current layout, shared by every matrix in a
        /// group. A value of 0 means the next matrix drawn sets it.
        /// </summary>
        private float BaseTextSize = 0.0f;
        /// <summary>
        /// Pixel offset to the view centre, so world (0, 0) appears in the middle of the view.
        /// </summary>
        private float PrimaryTranslationX;
        private float PrimaryTranslationY;
        /// <summary>
        /// User pan in world units, applied after the primary transform.
        /// </summary>
        public float PosX;
        public float PosY;

        /// <summary>
        /// Grid size written by EvaluateMatrixGroupLayout through the group DrawMatrix.
        /// </summary>
        private int MatrixSetRows = 0;
        private int MatrixSetColumns = 0;
        public List<string> LoadcaseTitleList;
        /// <summary>
        /// Matrix type to show. It is part of the rendering key.
        /// </summary>
        public MatrixTypes SelectedMatrix = MatrixTypes.SystemStiffnessMatrix;

        /// <summary>
        /// Id of the pointer whose movement pans the view, or InvalidPointerId when none.
        /// </summary>
        private int ActivePointerId = InvalidPointerId;
        /// <summary>
        /// Last position of the active pointer, used to turn each move event into a delta.
        /// </summary>
        private float LastTouchX;
        private float LastTouchY;

        #endregion

        #region "Constructors"

        /// <summary>
        /// Creates the three paints from the current settings colours and registers each under its
        /// pen id. The stroke widths are in world units because drawing happens after the
        /// world-to-pixel scale. UpdateDrawingTransforms later rescales the outline width.
        /// </summary>
        public ViewerView(Context Context, Beam Beam) : base(Context)
        {
            this.Beam = Beam;
            // The listeners keep a reference back to this view and call its tap and zoom methods.
            GenericDetector = new GestureDetector(Context, new ViewerGestureListener(this));
            ScaleDetector = new ScaleGestureDetector(Context, new ViewerScaleListener(this));

            RenderingPaint = new Dictionary<RenderingPaints, Paint>();

            BackgroundPaint = new Paint();
            BackgroundPaint.AntiAlias = true;
            BackgroundPaint.Color = Database.Settings.BackgroundColor;

            OutlinePen = new Paint();
            OutlinePen.AntiAlias = true;
            OutlinePen.Color = Database.Settings.OutlineColor;
            OutlinePen.SetStyle(Paint.Style.Stroke);
            OutlinePen.StrokeWidth = 0.025f;
            RenderingPaint.Add(RenderingPaints.Outline, OutlinePen);

            TextPen = new Paint();
            TextPen.AntiAlias = true;
            TextPen.Color = Database.Settings.TextColor;
            TextPen.SetStyle(Paint.Style.FillAndStroke);
            TextPen.StrokeWidth = 0.025f;
            RenderingPaint.Add(RenderingPaints.Text, TextPen);

            TextHighlightPen = new Paint();
            TextHighlightPen.AntiAlias = true;
            TextHighlightPen.Color = Database.Settings.TextHighlightColor;
            TextHighlightPen.SetStyle(Paint.Style.FillAndStroke);
            TextHighlightPen.StrokeWidth = 0.025f;
            RenderingPaint.Add(RenderingPaints.TextHighlight, TextHighlightPen);

            // Recording the key here means the first UpdateColors call does nothing unless the
            // settings have changed since construction.
            LastColorKey = Database.Settings.ColorKey();
        }

        #endregion

        #region "Events"

        /// <summary>
        /// While the alert is shown, any touch only advances the large-matrix handshake and is not
        /// consumed. Otherwise the event goes to both detectors first, then to the pan handling
        /// below, and is always consumed.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent ev)
        {
            if (IsShowingRenderingAlert)
            {
                CheckLargeMatrixRendering();
                return false;
            }

            if (IsShowingRenderingAlert || DrawingBounds == null || ZoomAnimationInProgress)
            {
                return false;
            }

            // Every new touch re-enables internal zoom handling until a window zoom sets the flag
            // again.
            SuspendInternalZoom = false;
            // Both detectors see every event, so taps, double taps and pinches are recognised in
            // parallel with the panning below.
            GenericDetector.OnTouchEvent(ev);
            ScaleDetector.OnTouchEvent(ev);

            int PointerIndex = -1;
            float X = 0;
            float Y = 0;
            float NewX = 0;
            float NewY = 0;
            float NewPosX = 0;
            float NewPosY = 0;
            float LimitPosX = 0;
            float LimitPosY = 0;
            bool PanPosX = false;
            bool PanPosY = false;
            bool PanDisplay = false;

            switch (ev.Action & MotionEventActions.Mask)
            {
                // First finger down: remember where it is and track it as the panning pointer.
                case MotionEventActions.Down:
                    {
                        LastTouchX = ev.GetX();
                        LastTouchY = ev.GetY();
                        ActivePointerId = ev.GetPointerId(0);
                        break;
                    }
                case MotionEventActions.Move:
                    {
                        // FindPointerIndex returns -1 when the tracked pointer is no longer part
                        // of the event, and the move is then ignored.
                        PointerIndex = ev.FindPointerIndex(ActivePointerId);
                        if (PointerIndex != -1)
                        {
                            X = ev.GetX(PointerIndex);
                            Y = ev.GetY(PointerIndex);

                            // No panning while a pinch is in progress. The last touch point is
                            // still updated below, so the pan does not jump when the pinch ends.
                            if (!ScaleDetector.IsInProgress)
                            {
                                NewX = X - LastTouchX;
                                NewY = Y - LastTouchY;

                                // Maps the pixel delta from the ScaleSize pixel span onto the
                                // BaseSize / ScaleFactor world span. The same finger movement
                                // therefore pans less world distance when zoomed in.
                                NewPosX = PosX + Utility.Proportions(ScaleSize, BaseSize / ScaleFactor, NewX);
                                NewPosY = PosY + Utility.Proportions(ScaleSize, BaseSize / ScaleFactor, NewY);

                                // Each axis may pan only when the zoomed drawing is larger than
                                // the screen. A non-zero limit means the new position overshoots
                                // and must be clamped to that limit.
                                PanPosX = CanPan(NewPosX, out LimitPosX);
                                PanPosY = CanPan(NewPosY, out LimitPosY);
                                if (PanPosX)
                                {
                                    MotionEventInProgress = true;
                                    PanDisplay = true;
                                    // A limit of 0 signals that the new position is inside the
                                    // allowed range, so it is taken as is.
                                    if (LimitPosX != 0)
                                        PosX = LimitPosX;
                                    else
                                        PosX = NewPosX;
                                }

                                if (PanPosY)
                                {
                                    MotionEventInProgress = true;
                                    PanDisplay = true;
                                    if (LimitPosY != 0)
                                        PosY = LimitPosY;
                                    else
                                        PosY = NewPosY;
                                }

                                if (PanDisplay)
                                {
                                    // Panning leaves the zoomed member, so the next double tap on
                                    // any member zooms in again instead of out.
                                    ZoomedHotSpotTag = "";
                                    Invalidate();
                                }
                            }

                            LastTouchX = X;
                            LastTouchY = Y;
                        }
                        break;
                    }
                // Ending the gesture clears the motion flag and redraws. The next frame then takes
                // the full rendering path instead of the time-limited one.
                case MotionEventActions.Up:
                    {
                        ActivePointerId = InvalidPointerId;
                        MotionEventInProgress = false;
                        Invalidate();
                        break;
                    }
                case MotionEventActions.Cancel:
                    {
                        ActivePointerId = InvalidPointerId;
                        MotionEventInProgress = false;
                        Invalidate();
                        break;
                    }
                // A secondary finger lifted. The pointer index sits in bits 8 to 15 of the action,
                // hence the mask and the shift by 8.
                case MotionEventActions.PointerUp:
                    {
                        int PointerIndex2 = ((int)ev.Action & (int)MotionEventActions.PointerIndexMask) >> 8;
                        int PointerID = ev.GetPointerId(PointerIndex2);

                        // If the lifted finger was the panning one, panning moves to the other
                        // finger (index 1 if index 0 lifted, otherwise 0) from its current
                        // position, so the view does not jump.
                        if (PointerID == ActivePointerId)
                        {
                            int NewPointerIndex = (PointerIndex2 == 0) ? 1 : 0;

                            LastTouchX = ev.GetX(NewPointerIndex);
                            LastTouchY = ev.GetY(NewPointerIndex);
                            ActivePointerId = ev.GetPointerId(NewPointerIndex);
                        }
                        else
                        {
                            MotionEventInProgress = false;
                            Invalidate();
                        }

                        break;
                    }
            }

            return true;
        }

        // view requests to be drawn
        protected override void OnDraw(Canvas DrawingCanvas)
        {
            // Each frame reuses RenderingList when its key still matches. Otherwise it lays the
            // selected matrix out afresh, or shows the too-large alert and starts a background
            // render. Nothing is drawn until a beam is set.
            if (Beam == null)
            {
                return;
            }

            // Drawing state is shared with background renders and exports, so a frame is skipped
            // and retried shortly while either of them is using it.
            if (LargeMatrixRendering || !System.Threading.Monitor.TryEnter(RenderingLock))
            {
                PostInvalidateDelayed(RenderTimeOut);
                return;
            }

            // Save is paired with the Restore at the end so these transforms do not leak into
            // later drawing. From here the lock is held, and every path must reach the Exit below.
            base.OnDraw(DrawingCanvas);
            DrawingCanvas.Save();
            UpdateColors();

            // A new layout is only forced when the key changed and no pan is running. During a pan
            // the stale list keeps being drawn so the gesture stays smooth.
            if (!MotionEventInProgress && !IsRenderingListValid())
                RenderingList.RemoveAll();

            // The transforms are reset only when there is no cached content. Resetting also clears
            // the hot rectangles and alert state, which are rebuilt together with the new layout.
            UpdateDrawingTransforms(ref DrawingCanvas, (RenderingList.Count == 0) ? true : false);
            SetBackgroundColor(BackgroundPaint.Color);

            // The list is drawn in the normal case, or in the alert case once the user has tapped
            // and the background render has finished.
            if ((!IsShowingRenderingAlert && RenderingList.Count > 0) || (IsShowingRenderingAlert && AwaitingLargeMatrix && LargeMatrixLoaded))
            {
                // Example with DrawingBounds of -5..5: the padding is 1 unit, so the window is a 1
                // x 1 box centred at (-4.5, -4.5). PosX and PosY become 4.5 and ScaleFactor
                // becomes 10 / 1 = 10.
                if (AwaitingLargeMatrix)
                {
                    // zoom into the top left corner of the drawing
                    float CenterWindowWidthPadding = (DrawingBounds.Width() * 0.1f);
                    float CenterWindowHeightPadding = (DrawingBounds.Height() * 0.1f);
                    RectF CenterWindow = Utility.CreateBounds(DrawingBounds.Left + (CenterWindowWidthPadding / 2.0f), DrawingBounds.Top + (CenterWindowHeightPadding / 2.0f),
                        CenterWindowWidthPadding, CenterWindowHeightPadding);

                    // adjust pan transforms
                    PosX = -CenterWindow.CenterX();
                    PosY = -CenterWindow.CenterY();

                    // adjust edges
                    float NewScaleFactorX = DrawingBounds.Width() / CenterWindow.Width();
                    float NewScaleFactorY = DrawingBounds.Height() / CenterWindow.Height();
                    // The smaller of the two ratios is used so the whole window stays visible in
                    // both directions.
                    ScaleFactor = (NewScaleFactorX < NewScaleFactorY) ? NewScaleFactorX : NewScaleFactorY;

                    // apply the new pan move
                    DrawingCanvas.Translate(PosX, PosY);

                    // apply the edge fit move
                    DrawingCanvas.Scale(ScaleFactor, ScaleFactor, DrawingBounds.CenterX() - PosX, DrawingBounds.CenterY() - PosY);
                    // The handshake is complete, so later frames take the ordinary cached path.
                    IsShowingRenderingAlert = false;
                    AwaitingLargeMatrix = false;
                    LargeMatrixLoaded = false;
                }

                RenderDrawings(ref DrawingCanvas);
            }
            else
            {
                // This branch runs when there is no usable cached content, or while the alert is
                // waiting for the background render.
                if (GetRenderingTextState() == RenderingTextStates.TooTiny)
                {
                    // On the first TooTiny frame, the shared text size is fixed before the
                    // background render starts, so every member matrix it lays out uses the same
                    // size. Later frames only redraw the existing alert.
                    IsShowingRenderingAlert = true;

                    if (RenderingAlert == null)
                    {
                        RenderingAlert = CreateRenderingAlert();

                        RenderingAlert.Draw(DrawingCanvas, TextPen, ScaleFactor);

                        BaseTextSize = EvaluateBaseTextSize();
                        RenderLargeMatrixToCache();
                    }
                    else
                        RenderingAlert.Draw(DrawingCanvas, TextPen, ScaleFactor);
                }
                else
                {
                    // These calls draw to the canvas and also fill RenderingList and the hot
                    // rectangles for later frames.
                    if (IsCurrentMatrixSingle)
                    {
                        Matrix UseMatrix = FindMatrix(SelectedLoadcase, SelectedMatrix);
                        string MatrixTitle = FullMatrixName(SelectedMatrix, MatrixDimension(UseMatrix), false);

                        DrawMatrix(ref DrawingCanvas, ref DrawingBounds, UseMatrix, SelectedMatrix, MatrixTitle, MatrixLabels[(int)SelectedMatrix],
                            Database.Settings.MATRIX_SHOW_BRACKETS, Database.Settings.MATRIX_SHOW_LABEL, Database.Settings.MATRIX_SHOW_TITLE, Database.Settings.MATRIX_ELEMENT_PRECISION, DrawingGrades.High);
                    }
                    else
                    {
                        DrawMatrix(ref DrawingCanvas, ref DrawingBounds, FindMatrices(SelectedLoadcase, SelectedMatrix), SelectedMatrix,
                            Database.Settings.MATRIX_SHOW_BRACKETS, Database.Settings.MATRIX_SHOW_LABEL, Database.Settings.MATRIX_SHOW_TITLE, Database.Settings.MATRIX_ELEMENT_PRECISION);
                    }

                    // A successful direct layout ends any earlier alert state.
                    IsShowingRenderingAlert = false;
                    LargeMatrixLoaded = false;
                    AwaitingLargeMatrix = false;
                    RenderingAlert = null;
                }

                // The key is recorded after either layout path, so the next frame treats the list
                // as current.
                RenderingKey = CurrentRenderingKey();
            }

            DrawingCanvas.Restore();
            System.Threading.Monitor.Exit(RenderingLock);
        }

        /// <summary>
        /// A confirmed single tap shows the tapped cell's value. It is ignored while the alert is
        /// shown, because OnTouchEvent handles those touches.
        /// </summary>
        public void EvaluateTapEvent(MotionEvent ev)
        {
            if (IsShowingRenderingAlert)
            {
                return;
            }

            MatrixCellTapped(ev.GetX(), ev.GetY());
        }

        /// <summary>
        /// A double tap on a single matrix zooms back to the full view. On a group it zooms to or
        /// from the member under the finger.
        /// </summary>
        public void EvaluateDoubleTap(MotionEvent ev)
        {
            if (IsShowingRenderingAlert || MotionEventInProgress || ZoomAnimationInProgress)
            {
                return;
            }

            if (IsCurrentMatrixSingle)
            {
                ZoomAll();
            }
            else
            {
                MatrixTapped(ev.GetX(), ev.GetY());
            }
        }

        /// <summary>
        /// The screen point is converted to world coordinates to match the hot regions, and the
        /// first region containing it wins. Tapping the member already zoomed into zooms out.
        /// Tapping another member zooms to its bounds. Tapping outside every member zooms out.
        /// </summary>
        private void MatrixTapped(float X, float Y)
        {
            if (MotionEventInProgress || ZoomAnimationInProgress)
            {
                return;
            }

            ToWorldCoordinates(X, Y, out X, out Y);

            foreach (HotRectF SpotRegion in HotRegions)
            {
                if (SpotRegion.PointWithinBounds(X, Y))
                {
                    if (SpotRegion.Tag == ZoomedHotSpotTag)
                    {
                        ZoomedHotSpotTag = "";
                        ZoomAll();
                    }
                    else
                    {
                        PriorityRenderTag = SpotRegion.Tag;
                        ZoomedHotSpotTag = SpotRegion.Tag;
                        ZoomWindow(SpotRegion.Bounds);
                    }
                    return;
                }
            }

            ZoomAll();
        }

        /// <summary>
        /// The first hot cell containing the world point is reported, with text like "K = 12.500
        /// (Row 2, Column 3)". A tap between cells still hits one, because hot cells are enlarged
        /// by the cell spacing.
        /// </summary>
        private void MatrixCellTapped(float X, float Y)
        {
            ToWorldCoordinates(X, Y, out X, out Y);

            foreach (HotRectF CellRegion in HotCells)
            {
                if (CellRegion.PointWithinBounds(X, Y))
                {
                    Utility.Notify(CellRegion.Tag, "", true);
                    return;
                }
            }
        }

        #endregion

        #region "Methods"

        /// <summary>
        /// Returns one entry per matrix type in enum order. With both flags the entry reads "System
        /// Stiffness Matrix, K". With the name only it reads "System Stiffness Matrix", and with
        /// the label only it reads "K".
        /// </summary>
        public List<string> BuildMatrixNames(bool ShowName = true, bool ShowLabel = true)
        {
            List<string> Result = new List<string>();

            for (int i = 0; i <= ((int)MatrixTypes.Member_NodalForcesVector); i++)
            {
                Result.Add((ShowName ? MatrixNames[i] + (ShowLabel ? ", " : "") : "") + (ShowLabel ? MatrixLabels[i] : ""));
            }

            return Result;
        }

        /// <summary>
        /// Example: (Member_StiffnessMatrix, "4 x 4", true, 2) gives "Member Stiffness Matrix, Km2
        /// (4 x 4)". A LabelIndex of -1 adds no number, and an empty dimension leaves out the
        /// parentheses.
        /// </summary>
        public string FullMatrixName(MatrixTypes Type, string Dimension, bool ShowLabel = true, int LabelIndex = -1)
        {
            return MatrixNames[(int)Type]
                + (ShowLabel ? ", " + MatrixLabels[(int)Type] + (LabelIndex == -1 ? "" : LabelIndex.ToString()) : "")
                + ((!string.IsNullOrEmpty(Dimension)) ? " (" + Dimension + ")" : "");
        }

        /// <summary>
        /// Rows first, for example "6 x 1" for a six-row load vector.
        /// </summary>
        public string MatrixDimension(Matrix Matrix)
        {
            return Matrix.Rows + " x " + Matrix.Columns;
        }

        /// <summary>
        /// Redraws now. With ZoomAllDrawing it also resets pan and zoom and queues one more redraw
        /// after 100 ms. The parameterless Handler binds to the calling thread's looper, so this
        /// must be called from a looper thread such as the UI thread.
        /// </summary>
        public void Refresh(bool ZoomAllDrawing = true)
        {
            Invalidate();
            if (ZoomAllDrawing)
            {
                this.PosX = 0;
                this.PosY = 0;
                this.ScaleFactor = 1.0f;
                Handler h = new Handler();
                h.PostDelayed(() =>
                {
                    Invalidate();
                }, 100);
            }
        }

        /// <summary>
        /// Does nothing when the drawing already fits the screen. Otherwise it returns to
        /// ScaleFactor 1 and zero pan, either in 10 steps 10 ms apart or at once.
        /// </summary>
        public void ZoomAll(bool Animate = true)
        {
            if (IsDrawingWithinScreenBounds())
            {
                return;
            }

            if (Animate)
            {
                int ZoomSteps = 10;
                int Delay = 10;
                float StartScaleFactor = ScaleFactor;
                float StartPosX = PosX;
                float StartPosY = PosY;
                PerformZoomAnimation(ZoomSteps, Delay, StartScaleFactor, StartPosX, StartPosY, 1.0f, 0.0f, 0.0f);
            }
            else
            {
                PosX = 0;
                PosY = 0;
                ScaleFactor = 1.0f;
                Invalidate();
            }
        }

        /// <summary>
        /// Centres the window and picks the largest zoom that shows all of it. Example: a 2 x 1
        /// window in a 10 x 10 drawing gives ratios 5 and 10, so the zoom is 5 and the window's
        /// height has room to spare.
        /// </summary>
        public void ZoomWindow(RectF Window, bool Animate = true)
        {
            float NewPosX = -Window.CenterX();
            float NewPosY = -Window.CenterY();
            float NewScaleFactorX = DrawingBounds.Width() / Window.Width();
            float NewScaleFactorY = DrawingBounds.Height() / Window.Height();
            float NewScaleFactor = NewScaleFactorX < NewScaleFactorY ? NewScaleFactorX : NewScaleFactorY;

            SuspendInternalZoom = true;

            if (Animate)
            {
                int ZoomSteps = 10;
                int Delay = 10;

                PerformZoomAnimation(ZoomSteps, Delay, ScaleFactor, PosX, PosY, NewScaleFactor, NewPosX, NewPosY);
            }
            else
            {
                PosX = NewPosX;
                PosY = NewPosY;
                ScaleFactor = NewScaleFactor;
                Invalidate();
            }
        }

        // SAVE OPERATIONS
        public async Task<string> CaptureMatrixToCSV(Android.App.ProgressDialog Status = null)
        {
            Beam.Loadcase FromLoadcase = FindLoadcase();
            Matrix CurrentMatrix = null;
            MatrixTypes CurrentType = MatrixTypes.SystemStiffnessMatrix;
            string CurrentName = "";
            string Temp = "";
            string NEWLINE = System.Environment.NewLine;
            string PARAGRAPH = NEWLINE + NEWLINE;
            string TAB = "\t";
            // The task writes the captured locals. Temp is only read after the await, once the
            // task has finished.
            Task MatrixTask = new Task(() =>
          {
              List<Android.Graphics.Point> ExportMatrixIndices = CompileAllMatrixIndices(FromLoadcase);

              foreach (Android.Graphics.Point tp in ExportMatrixIndices)
              {
                  CurrentType = (MatrixTypes)(tp.X);
                  CurrentMatrix = FindMatrix(FromLoadcase, CurrentType, tp.Y);
                  CurrentName = FullMatrixName(CurrentType, MatrixDimension(CurrentMatrix), true, tp.Y);
                  // The first matrix gets no leading blank line; each later one is separated from
                  // the previous by an empty line.
                  Temp = Temp + (Temp == "" ? "" : PARAGRAPH) + CurrentName + NEWLINE + CurrentMatrix.ToCSV(Database.Settings.Precision, TAB);
                  if (Status != null)
                  {
                      UpdateProgressDialogMessage(Database.Home, Status, CurrentName + " Added!");
                  }
              }
          });
            MatrixTask.Start();
            await MatrixTask;

            DateTime RightNow = DateTime.Now;
            string Folder = Utility.CreateFolder(Database.ExportMatrixCSVFolder, Utility.DateToFileName(RightNow, "_", false), true);
            string FilePath = Utility.CreateFile(Folder, RightNow.ToShortTimeString() + " | " + Utility.CleanFileName(Beam.Name + "_" + FromLoadcase.Title), "txt");
            bool Success = Utility.SaveDataFile(FilePath, Temp);
            if (Status != null)
            {
                UpdateProgressDialogMessage(Database.Home, Status, (Success) ? "Matrix Export Completed!" : "Matrix Export Failed!");
            }
            return FilePath;
        }

        /// <summary>
        /// Exports every matrix of the current loadcase as a separate PNG. The images go into a
        /// date folder, then a subfolder named by time, beam and loadcase.
        /// </summary>
        public async Task<List<string>> CaptureMatrixToImageFile(Android.App.ProgressDialog Status = null)
        {
            Beam.Loadcase FromLoadcase = FindLoadcase();
            List<Android.Graphics.Point> ExportMatrixIndices = CompileAllMatrixIndices(FromLoadcase);
            DateTime RightNow = DateTime.Now;
            string Folder = Utility.CreateFolder(Database.ExportMatrixImagesFolder, Utility.DateToFileName(RightNow, "_", false), true);
            Folder = Utility.CreateFolder(Folder, RightNow.ToShortTimeString() + " | " + Utility.CleanFileName(Beam.Name + "_" + FromLoadcase.Title), true);
            return await CaptureMatrixToImageFile(Folder, ExportMatrixIndices, Status);
        }

        /// <summary>
        /// Captures each requested matrix in turn on a worker task. Each capture runs under
        /// RenderingLock because it borrows the view's transforms and RenderingList, and OnDraw
        /// skips frames meanwhile. Successful files are collected and added to the gallery.
        /// Failures, signalled by an empty path, are only reported to Status.
        /// </summary>
        private async Task<List<string>> CaptureMatrixToImageFile(string FolderPath, List<Android.Graphics.Point> ExportMatrixIndices, Android.App.ProgressDialog Status = null)
        {
            List<string> Temp = new List<string>();
            string TempFile = "";

            Task MatrixTask = new Task(() =>
          {
              string CurrentName = "";
              foreach (Android.Graphics.Point tp in ExportMatrixIndices)
              {
                  CurrentName = FullMatrixName((MatrixTypes)(tp.X), "", true, tp.Y);
                  lock (RenderingLock)
                  {
                      TempFile = CaptureMatrixToImageFile(FolderPath, tp.X, tp.Y, false, false);
                  }
                  if (!string.IsNullOrEmpty(TempFile))
                  {
                      Temp.Add(TempFile);
                      if (Status != null)
                      {
                          Utility.UpdateProgressDialogMessage(Database.Home, Status, CurrentName + " Matrix Captured!");
                      }
                      Utility.AddMediaFileToGallery(Database.Home, TempFile);
                  }
                  else
                  {
                      if (Status != null)
                      {
                          Utility.UpdateProgressDialogMessage(Database.Home, Status, CurrentName + " Matrix Capture Failed!");
                      }
                  }
              }
          });
            MatrixTask.Start();
            await MatrixTask;
            if (Status != null)
            {
                Utility.UpdateProgressDialogMessage(Database.Home, Status, Temp.Count > 0 ? "Matrices Exported!" : "Matrix Export Failed!");
            }
            return Temp;
        }

        /// <summary>
        /// With no arguments, the selected matrix is exported, using section 1 for member types. A
        /// system matrix is captured directly into the date folder. A member type exports one image
        /// per section into a subfolder and returns the first path, or "" when none succeeded.
        /// </summary>
        public async Task<string> CaptureMatrixToImageFile(int Index = -1, int SubIndex = -1)
        {
            string SaveFolder = Utility.CreateFolder(Database.ExportMatrixImagesFolder, Utility.DateToFileName(DateTime.Now, "_", false), true);
            if ((Index == -1) && (SubIndex == -1))
            {
                Index = (int)SelectedMatrix;
                if (Index >= (int)MatrixTypes.Member_StiffnessMatrix)
                {
                    SubIndex = 1;
                }
                else
                {
                    SubIndex = -1;
                }
            }

            if (Index < (int)MatrixTypes.Member_StiffnessMatrix)
            {
                // The system-matrix path runs synchronously on the calling thread and returns an
                // already completed result.
                return CaptureMatrixToImageFile(SaveFolder, Index, SubIndex);
            }
            else
            {
                Beam.Loadcase FromLoadcase = FindLoadcase();
                List<Android.Graphics.Point> ExportMatrixIndices = new List<Android.Graphics.Point>();
                foreach (Fragment Section in FromLoadcase.Analysis.Sections)
                {
                    // Only the three member types add entries. For any other Index this loop adds
                    // nothing, and the method returns "".
                    switch ((MatrixTypes)Index)
                    {
                        case MatrixTypes.Member_StiffnessMatrix:
                            ExportMatrixIndices.Add(new Android.Graphics.Point((int)MatrixTypes.Member_StiffnessMatrix, Section.Index));
                            break;
                        case MatrixTypes.Member_DisplacementMatrix:
                            ExportMatrixIndices.Add(new Android.Graphics.Point((int)MatrixTypes.Member_DisplacementMatrix, Section.Index));
                            break;
                        case MatrixTypes.Member_NodalForcesVector:
                            ExportMatrixIndices.Add(new Android.Graphics.Point((int)MatrixTypes.Member_NodalForcesVector, Section.Index));
                            break;
                    }
                }

                DateTime RightNow = DateTime.Now;
                SaveFolder = Utility.CreateFolder(SaveFolder, RightNow.ToShortTimeString() + " | " + Utility.CleanFileName(Beam.Name + "_" + FromLoadcase.Title), true);

                List<string> Result = await CaptureMatrixToImageFile(SaveFolder, ExportMatrixIndices);
                if (Result.Count > 0)
                {
                    return Result[0];
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Renders one matrix into a square bitmap and writes it as PNG. The view's pan, zoom,
        /// bounds and text size are saved first and restored afterwards. RenderingList is emptied
        /// at the end because DrawMatrix appended the export drawings to it, and the next OnDraw
        /// must lay the view out again. Any exception leaves the returned path empty.
        /// </summary>
        private string CaptureMatrixToImageFile(string FolderPath, int Index = -1, int SubIndex = -1, bool AddTimeStamp = true, bool AddMatrixOrigin = true)
        {
            IsExportingMatrices = true;
            int MaxRenderSize = 5000; // no larger than 5000 x 5000 for matrix content.

            // store properties
            float LastBaseTextSize = BaseTextSize;
            float LastPosX = PosX;
            float LastPosY = PosY;
            float LastScaleFactor = ScaleFactor;
            RectF LastViewBounds = new RectF(0, 0, ViewBounds.Width(), ViewBounds.Height());
            RectF LastDrawingBounds = new RectF(DrawingBounds.Left, DrawingBounds.Top, DrawingBounds.Right, DrawingBounds.Bottom);

            Beam.Loadcase Loadcase = FindLoadcase();
            Matrix UseMatrix = FindMatrix(Loadcase, (MatrixTypes)Index, SubIndex);

            // Example: with an export factor of 2 on a 1080 x 1920 view the image is 2160 px
            // square. A factor of 5 would give 5400 px and is capped at 5000.
            float ExportSize = Database.Settings.ExportScaleFactor * (ViewBounds.Width() < ViewBounds.Height() ? ViewBounds.Width() : ViewBounds.Height());
            if (ExportSize > MaxRenderSize)
            {
                ExportSize = MaxRenderSize;
            }

            string MatrixCleanName = Utility.CleanFileName(FullMatrixName((MatrixTypes)Index, "", true, SubIndex));
            string FilePath = Utility.CreateFile(FolderPath,
                (AddTimeStamp ? DateTime.Now.ToShortTimeString() + " | " : "") + MatrixCleanName + (AddMatrixOrigin ? "_" + Utility.CleanFileName(Beam.Name + "_" + Loadcase.Title) : ""), "png");

            try
            {

                // create the content to save
                Bitmap saveBitmap = Bitmap.CreateBitmap((int)ExportSize, (int)ExportSize, Bitmap.Config.Argb8888);
                Canvas saveCanvas = new Canvas(saveBitmap);

                // make sure no transforms effect the output
                PosX = 0;
                PosY = 0;
                ScaleFactor = 1.0f;

                // update the transforms
                UpdateDrawingTransforms(ref saveCanvas, new RectF(0, 0, ExportSize, ExportSize), true, 35f);

                // get normal text size limit - larger matrices require this to be normalized against hard coded size - not against actual view bounds
                BaseTextSize = EvaluateMatrixCellTextSize(DrawingBounds, new Matrix(4, 4), Database.Settings.MATRIX_SHOW_LABEL, Database.Settings.MATRIX_SHOW_TITLE, Database.Settings.MATRIX_ELEMENT_PRECISION);

                // render the content to save
                saveCanvas.DrawPaint(BackgroundPaint);
                DrawMatrix(ref saveCanvas, ref DrawingBounds, UseMatrix, (MatrixTypes)Index, FullMatrixName((MatrixTypes)Index, MatrixDimension(UseMatrix), false),
                    MatrixLabels[Index] + (SubIndex == -1 ? "" : SubIndex.ToString()), Database.Settings.MATRIX_SHOW_BRACKETS, Database.Settings.MATRIX_SHOW_LABEL, Database.Settings.MATRIX_SHOW_TITLE,
                    Database.Settings.MATRIX_ELEMENT_PRECISION, DrawingGrades.High);

                using (var stream = new System.IO.FileStream(FilePath, System.IO.FileMode.OpenOrCreate))
                {
                    saveBitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                    stream.Flush();
                    stream.Close();
                }

                // clean up
                saveCanvas.Dispose();
                saveBitmap.Dispose();
                System.GC.Collect();

            }
            catch
            {
                FilePath = "";
            }

            // replace properties in the view
            this.PosX = LastPosX;
            this.PosY = LastPosY;
            this.ScaleFactor = LastScaleFactor;
            this.BaseTextSize = LastBaseTextSize;
            this.ViewBounds = LastViewBounds;
            this.DrawingBounds = LastDrawingBounds;
            // Restoring the fields does not restore the list, so it is emptied to force a fresh
            // layout on the next frame.
            RenderingList.RemoveAll();
            IsExportingMatrices = false;

            return FilePath;
        }

        /// <summary>
        /// Each Point holds the matrix type in X and the section index in Y, with -1 for system
        /// matrices. The order is the ten system matrices, then every member stiffness matrix, then
        /// every member displacement matrix, then every member force vector. With two sections that
        /// gives 10 + 2 + 2 + 2 = 16 entries.
        /// </summary>
        private List<Android.Graphics.Point> CompileAllMatrixIndices(Beam.Loadcase FromLoadcase)
        {
            // matrix index to save
            List<Android.Graphics.Point> ExportMatrixIndices = new List<Android.Graphics.Point>();
            List<Android.Graphics.Point> StiffnessMatricesIdexes = new List<Android.Graphics.Point>();
            List<Android.Graphics.Point> DisplacementMatricesIdexes = new List<Android.Graphics.Point>();
            List<Android.Graphics.Point> LoadVectorsdexes = new List<Android.Graphics.Point>();

            for (int i = (int)MatrixTypes.SystemStiffnessMatrix; i <= (int)MatrixTypes.Arranged_LoadVectorEquivalent; i++)
            {
                ExportMatrixIndices.Add(new Android.Graphics.Point(i, -1));
            }

            foreach (Fragment Section in FromLoadcase.Analysis.Sections)
            {
                StiffnessMatricesIdexes.Add(new Android.Graphics.Point((int)MatrixTypes.Member_StiffnessMatrix, Section.Index));
                DisplacementMatricesIdexes.Add(new Android.Graphics.Point((int)MatrixTypes.Member_DisplacementMatrix, Section.Index));
                LoadVectorsdexes.Add(new Android.Graphics.Point((int)MatrixTypes.Member_NodalForcesVector, Section.Index));
            }

            ExportMatrixIndices.AddRange(StiffnessMatricesIdexes);
            ExportMatrixIndices.AddRange(DisplacementMatricesIdexes);
            ExportMatrixIndices.AddRange(LoadVectorsdexes);

            return ExportMatrixIndices;
        }

        /// <summary>
        /// Uses the whole canvas as the view rectangle.
        /// </summary>
        private void UpdateDrawingTransforms(ref Canvas DrawingCanvas, bool Reset = true)
        {
            UpdateDrawingTransforms(ref DrawingCanvas, new RectF(0, 0, DrawingCanvas.Width, DrawingCanvas.Height), Reset);
        }

        /// <summary>
        /// With Reset, the world box, fit scale, outline width and per-layout state are rebuilt for
        /// the given view rectangle. Every call then applies four canvas transforms in this order:
        /// move to the view centre, fit scale, user pan, user zoom about the panned centre.
        /// ToWorldCoordinates undoes these steps in reverse, so the two must change together.
        /// </summary>
        private void UpdateDrawingTransforms(ref Canvas DrawingCanvas, RectF UseViewBounds, bool Reset = true, float ZoomFitPaddingPercent = 15f)
        {
            if (Reset)
            {
                // The world box is always 10 units square, whatever the view size. Only the fit
                // scale adapts to the screen.
                BaseSize = 10;
                ScaleSize = DrawingCanvas.Height > DrawingCanvas.Width ? DrawingCanvas.Width : DrawingCanvas.Height;
                DrawingBounds = new RectF(0, 0, BaseSize, BaseSize);
                ViewBounds = UseViewBounds;

                float Y0 = DrawingBounds.Top;
                float DW = DrawingBounds.Width() / 2;
                float DH = DrawingBounds.Height() / 2;
                StartX = -(BaseSize / 2);
                StartY = -DH - Y0;
                DrawingBounds = new RectF(-DW, -DH, DW, DH);

                PrimaryTranslationX = ViewBounds.Width() / 2;
                PrimaryTranslationY = ViewBounds.Height() / 2;

                // The fit is computed on the padded box, so the drawing keeps a margin inside the
                // view.
                ZoomFitBounds = Utility.ResizeBounds(DrawingBounds, ZoomFitPaddingPercent);

                float NewScaleFactorX = ViewBounds.Width() / ZoomFitBounds.Width();
                float NewScaleFactorY = ViewBounds.Height() / ZoomFitBounds.Height();

                // The smaller ratio is used so the padded box fits both dimensions. On a portrait
                // 1080 x 1920 view the width decides.
                PrimaryScaleFactor = (NewScaleFactorX < NewScaleFactorY) ? NewScaleFactorX : NewScaleFactorY;

                // The clamped screen scale divides the outline width, so bracket lines keep a
                // similar on-screen thickness across screen sizes instead of scaling with the fit.
                float PrimaryScreenScale = Utility.Proportions(139.43f, 1.0f, PrimaryScaleFactor);

                PrimaryScreenScale = Utility.FitInRange(0.75f, 75.0f, PrimaryScreenScale);  // 75% - 7500%
                OutlinePen.StrokeWidth = 0.025f / PrimaryScreenScale;

                // The hot rectangles belong to the previous layout and are cleared, as is the
                // alert state. DrawMatrix refills them during the layout that follows.
                FindLoadcase();
                BaseTextSize = 0;
                HotCells.Clear();
                HotRegions.Clear();
                RenderingAlert = null;
                LargeMatrixLoaded = false;
                AwaitingLargeMatrix = false;
            }

            // The pan is applied before the user scale, and that scale pivots on the panned
            // centre, so zooming keeps the panned point fixed.
            DrawingCanvas.Translate(PrimaryTranslationX, PrimaryTranslationY);
            DrawingCanvas.Scale(PrimaryScaleFactor, PrimaryScaleFactor, DrawingBounds.CenterX(), DrawingBounds.CenterY());
            DrawingCanvas.Translate(PosX, PosY);
            DrawingCanvas.Scale(ScaleFactor, ScaleFactor, DrawingBounds.CenterX() - PosX, DrawingBounds.CenterY() - PosY);
        }

        /// <summary>
        /// Runs when the alert is tapped. If the background render is done, a redraw shows it
        /// zoomed into the top-left corner. Otherwise the user is told to wait, and the awaiting
        /// flag makes OnDraw show it once loaded.
        /// </summary>
        private void CheckLargeMatrixRendering()
        {
            AwaitingLargeMatrix = true;
            if (LargeMatrixLoaded)
            {
                Invalidate();
            }
            else
            {
                Utility.Notify("Loading Matrix...", "", true);
            }
        }

        /// <summary>
        /// Lays the selected matrix out on a worker task so a very large matrix does not stall the
        /// UI thread. It draws onto a canvas without a bitmap, so the visible result is only the
        /// filled RenderingList and hot rectangles. LargeMatrixRendering is raised before the task
        /// starts and lowered in a continuation, which runs whether the task succeeds or fails.
        /// OnDraw skips frames until it is lowered.
        /// </summary>
        private void RenderLargeMatrixToCache()
        {
            Task LargeMatrixTask = new Task(() =>
            {
                Canvas RenderingCanvas = new Canvas();
                if (IsCurrentMatrixSingle)
                {
                    Matrix UseMatrix = FindMatrix(SelectedLoadcase, SelectedMatrix);
                    string MatrixTitle = FullMatrixName(SelectedMatrix, MatrixDimension(UseMatrix), false);
                    DrawMatrix(ref RenderingCanvas, ref DrawingBounds, UseMatrix, SelectedMatrix, MatrixTitle, MatrixLabels[(int)SelectedMatrix],
                            Database.Settings.MATRIX_SHOW_BRACKETS, Database.Settings.MATRIX_SHOW_LABEL, Database.Settings.MATRIX_SHOW_TITLE, Database.Settings.MATRIX_ELEMENT_PRECISION, DrawingGrades.High);
                }
                else
                {
                    DrawMatrix(ref RenderingCanvas, ref DrawingBounds, FindMatrices(SelectedLoadcase, SelectedMatrix), SelectedMatrix,
                        Database.Settings.MATRIX_SHOW_BRACKETS, Database.Settings.MATRIX_SHOW_LABEL, Database.Settings.MATRIX_SHOW_TITLE, Database.Settings.MATRIX_ELEMENT_PRECISION);
                }

                LargeMatrixLoaded = true;

                RenderingCanvas.Dispose();
                RenderingCanvas = null;
            });
            LargeMatrixRendering = true;
            LargeMatrixTask.ContinueWith(t => { LargeMatrixRendering = false; });
            LargeMatrixTask.Start();
        }

        /// <summary>
        /// Recolours the paints only when the settings colour key has changed since the last check.
        /// </summary>
        private void UpdateColors()
        {
            if (LastColorKey != Database.Settings.ColorKey())
            {
                BackgroundPaint.Color = Database.Settings.BackgroundColor;
                OutlinePen.Color = Database.Settings.OutlineColor;
                TextPen.Color = Database.Settings.TextColor;
                TextHighlightPen.Color = Database.Settings.TextHighlightColor;
                LastColorKey = Database.Settings.ColorKey();
            }
        }

        /// <summary>
        /// Steps pan and zoom from the start values toward the finish values, one step per Delay
        /// milliseconds. With 10 steps of 10 ms it lasts about 100 ms plus drawing time. The final
        /// values are assigned exactly at the end, so rounding in the interpolation cannot leave
        /// the view slightly off. The in-progress flag blocks touches and taps until then.
        /// </summary>
        private async void PerformZoomAnimation(int ZoomSteps, int Delay, float StartScaleFactor, float StartPosX, float StartPosY, float FinishScaleFactor, float FinishPosX, float FinishPosY)
        {
            ZoomAnimationInProgress = true;
            for (int i = 1; i <= ZoomSteps; i++)
            {
                PosX = Utility.Interpolate(i, ZoomSteps, 1, FinishPosX, StartPosX);
                PosY = Utility.Interpolate(i, ZoomSteps, 1, FinishPosY, StartPosY);
                ScaleFactor = Utility.Interpolate(i, ZoomSteps, 1, FinishScaleFactor, StartScaleFactor);
                Invalidate();
                await Task.Delay(Delay);
            }
            ZoomAnimationInProgress = false;
            MotionEventInProgress = false;
            PosX = FinishPosX;
            PosY = FinishPosY;
            ScaleFactor = FinishScaleFactor;
            Invalidate();
        }

        /// <summary>
        /// A group with one matrix is drawn as a single matrix. Otherwise the bounds are split into
        /// a grid of blocks, and each member is drawn in its block with low-priority cells. Each
        /// member gets a 1-based label in list order, and its drawn outline is recorded as a hot
        /// region. The column counter wraps to a new row after MatrixSetColumns members.
        /// </summary>
        private void DrawMatrix(ref Canvas DrawingCanvas, ref RectF Bounds, List<Matrix> Matrices, MatrixTypes MatrixType, bool ShowBrackets, bool ShowLabel, bool ShowTitle, int ElementPrecision = 3)
        {
            string MatrixLabel = "";
            float MatrixSetInnerWidth = 0;
            float MatrixSetInnerSpacingX = 0;
            float MatrixSetInnerHeight = 0;
            float MatrixSetInnerSpacingY = 0;

            if (Matrices.Count == 1)
            {
                // On this path the title is the bare type name without a dimension, and the label
                // has no member number.
                DrawMatrix(ref DrawingCanvas, ref Bounds, Matrices[0], MatrixType, MatrixNames[(int)SelectedMatrix], MatrixLabels[(int)SelectedMatrix], ShowBrackets, ShowLabel, ShowTitle, ElementPrecision);
            }
            else
            {
                // The grid size is written straight into the fields read by MatrixGroupRows and
                // MatrixGroupColumns.
                EvaluateMatrixGroupLayout(Bounds, Matrices.Count, out MatrixSetRows, out MatrixSetColumns, out MatrixSetInnerWidth,
                        out MatrixSetInnerSpacingX, out MatrixSetInnerHeight, out MatrixSetInnerSpacingY);
                RectF MatrixSetInnerBounds = new RectF();
                int MatCol = 0;
                int MatrixIndex = 0;
                float CurrentLeft = Bounds.Left;
                float CurrentTop = Bounds.Top;
                foreach (Matrix tMatrix in Matrices)
                {
                    MatrixIndex = MatrixIndex + 1;
                    MatCol = MatCol + 1;
                    MatrixLabel = MatrixLabels[(int)SelectedMatrix] + MatrixIndex;
                    MatrixSetInnerBounds = new RectF(CurrentLeft, CurrentTop, CurrentLeft + MatrixSetInnerWidth, CurrentTop + MatrixSetInnerHeight);
                    DrawMatrix(ref DrawingCanvas, ref MatrixSetInnerBounds, tMatrix, MatrixType, FullMatrixName(SelectedMatrix, MatrixDimension(tMatrix), false), MatrixLabel, ShowBrackets,
                        ShowLabel, ShowTitle, ElementPrecision, DrawingGrades.Low);
                    // The inner DrawMatrix rewrote MatrixSetInnerBounds through ref to the
                    // matrix's actual drawn extent, so the tap target matches what is on screen.
                    HotRegions.Add(new HotRectF(Utility.HotRegions.MatrixInSet, MatrixSetInnerBounds, MatrixLabel));
                    CurrentLeft = CurrentLeft + MatrixSetInnerWidth + MatrixSetInnerSpacingX;
                    if (MatCol == MatrixSetColumns)
                    {
                        CurrentLeft = Bounds.Left;
                        CurrentTop = CurrentTop + MatrixSetInnerHeight + MatrixSetInnerSpacingY;
                        MatCol = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Lays out one matrix in Bounds. The bounds are squared and shrunk for the label and
        /// title. Each cell is sized so that cells plus half-cell gaps fill the space, and one text
        /// size is fitted to the widest expected number. Every cell, bracket line, label and title
        /// is drawn immediately and appended to RenderingList, and each cell also gets a hot
        /// rectangle. On return Bounds holds the union of everything drawn.
        /// </summary>
        private void DrawMatrix(ref Canvas DrawingCanvas, ref RectF Bounds, Matrix Matrix, MatrixTypes MatrixType, string Title, string Label, bool ShowBrackets, bool ShowLabel, bool ShowTitle, int ElementPrecision = 3, DrawingGrades CellPriority = DrawingGrades.Low)
        {
            RectF BracketBounds = new RectF();
            RectF LabelBoundsRect = new RectF();
            RectF TitleBoundsRect = new RectF();
            RectF CellBoundsRect = new RectF();
            RectF InnerBounds = new RectF();
            RectF SpaceBounds = new RectF();

            // The layout is square and centred, even if the given bounds are not.
            float BoundsSize = Bounds.Width() < Bounds.Height() ? Bounds.Width() : Bounds.Height();
            Bounds = Utility.CreateBounds(Bounds.CenterX(), Bounds.CenterY(), BoundsSize, BoundsSize);

            InnerBounds = Bounds;
            if (ShowLabel)
            {
                // The label and the title each take 7.5 percent off the box.
                InnerBounds = Utility.ResizeBounds(InnerBounds, -7.5f);
            }

            if (ShowTitle)
            {
                InnerBounds = Utility.ResizeBounds(InnerBounds, -7.5f);
            }

            SpaceBounds = Utility.ResizeBounds(InnerBounds, -5f);

            // find cell size
            float CellWidth = SpaceBounds.Width() / (Matrix.Columns + ((Matrix.Columns - 1) * 0.5f));
            float CellWidthSpacing = CellWidth / 2.0f;

            float CellHeight = SpaceBounds.Height() / (Matrix.Rows + ((Matrix.Rows - 1) * 0.5f));
            float CellHeightSpacing = CellHeight / 2.0f;

            // find text size
            float UseFontFactor = 0.5f;
            // The text size is fitted to the formatted WidestValue, so every cell uses the same
            // size and no value overflows its cell.
            TextF TestText = new TextF(0, 0, CellWidth, FormatNumber(WidestValue, ElementPrecision), UseFontFactor, 2, DrawingGrades.Low, "", true, TypefaceStyle.Italic);
            float AutoUseTextSize = TestText.FindFittingTextSize(CellWidth, CellHeight, TextPen);


            // BaseTextSize only ever shrinks within a layout. If the first matrix fits 0.4, it
            // sets the cap to 0.4, and a second that fits 0.5 is held to 0.4. A third that fits
            // 0.3 lowers the cap to 0.3 for the matrices after it.
            if (BaseTextSize != 0 && AutoUseTextSize > BaseTextSize)
            {
                AutoUseTextSize = BaseTextSize;
            }
            else
            {
                BaseTextSize = AutoUseTextSize;
            }

            // get label text offset
            UseFontFactor = AutoUseTextSize * 1.1f;

            float L = SpaceBounds.Left;
            float T = SpaceBounds.Top;
            float CentreX = 0;
            float CentreY = 0;
            string MatrixValue = "";
            string ZeroValue = FormatNumber(0, ElementPrecision);
            bool Highlight = false;

            for (int r = 1; r <= Matrix.Rows; r++)
            {
                for (int c = 1; c <= Matrix.Columns; c++)
                {
                    CentreX = L + CellWidth / 2;
                    CentreY = T + CellHeight / 4;

                    MatrixValue = FormatNumber(Matrix.Element(r, c), ElementPrecision);

                    // highlight non zero
                    if (Database.Settings.MATRIX_HIGHLIGHT_NON_ZERO && (MatrixValue != ZeroValue))
                    {
                        if ((MatrixType == MatrixTypes.SystemStiffnessMatrix) || (MatrixType == MatrixTypes.Arranged_SystemStiffnessMatrix) || (MatrixType == MatrixTypes.Partitioned_SystemStiffnessMatrix))
                        {
                            Highlight = true;
                        }
                        else
                        {
                            Highlight = false;
                        }
                    }
                    else
                    {
                        Highlight = false;
                    }

                    // Draw the new text as needed
                    RenderingList.Add(CentreX, CentreY, CellWidth, MatrixValue, AutoUseTextSize, Highlight ? 3 : 2, CellPriority, Label, true, TypefaceStyle.Italic).Draw(ref CellBoundsRect, ref DrawingCanvas, Highlight ? TextHighlightPen : TextPen);
                    // The hot cell is enlarged by one cell spacing in each direction, so taps in
                    // the gaps still land on a cell.
                    RectF CentredCellBoundsRect = Utility.CreateBounds(CellBoundsRect.CenterX(), CellBoundsRect.CenterY(), CellBoundsRect.Width() + CellWidthSpacing, CellBoundsRect.Height() + CellHeightSpacing);
                    HotCells.Add(new HotRectF(Utility.HotRegions.MatrixCell, CentredCellBoundsRect, Label + " = " + MatrixValue + " (Row " + r + ", Column " + c + ")"));
                    // BracketBounds grows to enclose every cell drawn so far.
                    BracketBounds = Utility.UpdateBounds(BracketBounds, CellBoundsRect);

                    // setup for next entry
                    L = L + CellWidth + CellWidthSpacing;
                }
                L = SpaceBounds.Left;
                T = T + CellHeight + CellHeightSpacing;
            }

            // add brackets
            if (ShowBrackets)
            {
                float InnerPadding = 0;
                if (BracketBounds.Width() < (SpaceBounds.Width() * 0.5f))
                {
                    // For smaller matrices we want advanced bracket rendering so we scale the brackets to be twice the size as required.
                    InnerBounds = Utility.ResizeBounds(BracketBounds, BracketBounds.Width() * 2.0f, InnerBounds.Height());
                    InnerPadding = (InnerBounds.Width() * 0.2f);
                }
                else
                {
                    // For larger matrices adjust bracket bounds by small set distance determined by the matrix size.
                    InnerBounds = Utility.ResizeBounds(BracketBounds, BracketBounds.Width() * 1.05f, InnerBounds.Height());
                    InnerPadding = (InnerBounds.Width() * 0.05f);
                }

                // Six high-priority lines form the brackets. Each side has a vertical line, with
                // short serifs turning inward at its top and bottom. The serifs are 20 percent of
                // the bracket width for small matrices and 5 percent for large ones.
                RenderingList.Add(InnerBounds.Left, InnerBounds.Top, InnerBounds.Left, InnerBounds.Bottom, 1, DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                RenderingList.Add(InnerBounds.Left, InnerBounds.Top, InnerBounds.Left + InnerPadding, InnerBounds.Top, 1, DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                RenderingList.Add(InnerBounds.Left, InnerBounds.Bottom, InnerBounds.Left + InnerPadding, InnerBounds.Bottom, 1, DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                RenderingList.Add(InnerBounds.Right, InnerBounds.Top, InnerBounds.Right, InnerBounds.Bottom, 1, DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                RenderingList.Add(InnerBounds.Right, InnerBounds.Top, InnerBounds.Right - InnerPadding, InnerBounds.Top, 1, DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                RenderingList.Add(InnerBounds.Right, InnerBounds.Bottom, InnerBounds.Right - InnerPadding, InnerBounds.Bottom, 1, DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
            }

            // add label above all else as needed
            if (ShowLabel)
            {
                // The label, for example "K = ", is placed just left of the brackets and centred
                // on them vertically.
                Label = Label + " = ";
                LabelBoundsRect = new TextF(0, 0, Bounds.Width(), Label, UseFontFactor, 2, DrawingGrades.Low, "", true, TypefaceStyle.Bold).TextBounds(TextPen);
                LabelBoundsRect = Utility.CreateBounds(InnerBounds.Left - LabelBoundsRect.Width(), InnerBounds.CenterY(), LabelBoundsRect.Width(), LabelBoundsRect.Height());
                RenderingList.Add(LabelBoundsRect.CenterX(), LabelBoundsRect.CenterY(), LabelBoundsRect.Width(), Label, UseFontFactor, 2, DrawingGrades.High, "", true, TypefaceStyle.Bold).Draw(DrawingCanvas, TextPen);
            }

            // add title below all else as needed
            if (ShowTitle)
            {
                // The title is centred below the brackets, offset by 0.65 of its own height, and
                // drawn with the FitDown style.
                TitleBoundsRect = new TextF(0, 0, Bounds.Width(), Title, UseFontFactor, 2, DrawingGrades.High, "", true, TypefaceStyle.Bold, true).TextBounds(TextPen);
                TitleBoundsRect = Utility.CreateBounds(InnerBounds.CenterX(), InnerBounds.Bottom + (TitleBoundsRect.Height() * 0.65f), TitleBoundsRect.Width(), TitleBoundsRect.Height());
                RenderingList.Add(TitleBoundsRect.CenterX(), TitleBoundsRect.CenterY(), TitleBoundsRect.Width(), Title, UseFontFactor, 2, DrawingGrades.High, "", true, TypefaceStyle.Bold, true, false, false, "", TextF.DrawStyles.FitDown).Draw(DrawingCanvas, TextPen);
            }

            // update bounds
            Bounds = new RectF();
            Bounds = Utility.UpdateBounds(Bounds, BracketBounds);

            if (ShowLabel)
                Bounds = Utility.UpdateBounds(Bounds, LabelBoundsRect);

            if (ShowTitle)
                Bounds = Utility.UpdateBounds(Bounds, TitleBoundsRect);

            if (ShowBrackets)
                Bounds = Utility.UpdateBounds(Bounds, InnerBounds);
        }

        /// <summary>
        /// Predicts the shared cell text size for a group before anything is drawn. It lays out the
        /// grid for the section count and fits text to one block, using the stiffness matrix of
        /// Sections[1] as the size sample.
        /// </summary>
        private float EvaluateBaseTextSize()
        {
            // evaluate layout factors        
            int GroupRowCount = 0;
            int GroupColumnCount = 0;
            float RenderingWidth = 0;
            float RenderingSpacingX = 0;
            float RenderingHeight = 0;
            float RenderingSpacingY = 0;
            EvaluateMatrixGroupLayout(DrawingBounds, SelectedLoadcase.Analysis.Sections.Count, out GroupRowCount, out GroupColumnCount, out RenderingWidth,
                out RenderingSpacingX, out RenderingHeight, out RenderingSpacingY);

            // assume all matrices to be the same size
            return EvaluateMatrixCellTextSize(new RectF(0, 0, RenderingWidth, RenderingHeight), SelectedLoadcase.Analysis.Sections[1].KMat,
                Database.Settings.MATRIX_SHOW_LABEL, Database.Settings.MATRIX_SHOW_TITLE, Database.Settings.MATRIX_ELEMENT_PRECISION);
        }

        /// <summary>
        /// Picks a grid for MatrixCount blocks, where each block has a quarter-block gap after it
        /// except the last. The first guess is a tenth of the count as columns, never fewer than 2.
        /// It then tries more columns when the blocks come out much taller than wide. Example for
        /// 25 blocks in a 10 x 10 box: 2 columns and 13 rows, which is 4.44 wide and 0.625 high.
        /// CSIZE is 0.94, giving 8 columns and 4 rows, which is 1.03 wide and 2.11 high.
        /// </summary>
        private void EvaluateMatrixGroupLayout(RectF Bounds, int MatrixCount, out int GroupRowCount, out int GroupColumnCount, out float BlockWidth, out float BlockSpacingX, out float BlockHeight, out float BlockSpacingY)
        {
            GroupRowCount = 0;
            GroupColumnCount = 0;
            BlockWidth = 0;
            BlockSpacingX = 0;
            BlockHeight = 0;
            BlockSpacingY = 0;

            int Leftover = 0;
            GroupColumnCount = Math.DivRem(MatrixCount, 10, out Leftover);     // a limit of 10 columns was chosen based on visual size balance - its just a guess !
            if (GroupColumnCount < 2)
            {
                GroupColumnCount = 2;
            }

            Leftover = 0;
            // The row count rounds up, so a partly filled last row still gets space.
            GroupRowCount = Math.DivRem(MatrixCount, GroupColumnCount, out Leftover);
            if (Leftover != 0)
            {
                GroupRowCount = GroupRowCount + 1;
            }

            BlockWidth = Bounds.Width() / (GroupColumnCount + ((GroupColumnCount - 1) * 0.25f));
            BlockSpacingX = BlockWidth / 4.0f;

            BlockHeight = Bounds.Height() / (GroupRowCount + ((GroupRowCount - 1) * 0.25f));
            BlockSpacingY = BlockHeight / 4.0f;

            // adjust
            float CSIZE = 1.5f * (BlockWidth < BlockHeight ? BlockWidth : BlockHeight);
            int NewGroupColumnCount = (int)(((Bounds.Width() / CSIZE) + 0.25f) / 1.25f);  // ((23.25 / 1.5) + 0.25) / 1.25 = 12.34
            if (NewGroupColumnCount > GroupColumnCount)
            {
                GroupColumnCount = NewGroupColumnCount;
                GroupRowCount = Math.DivRem(MatrixCount, GroupColumnCount, out Leftover);
                if (Leftover != 0)
                {
                    GroupRowCount = GroupRowCount + 1;
                }

                BlockWidth = Bounds.Width() / (GroupColumnCount + ((GroupColumnCount - 1) * 0.25f));
                BlockSpacingX = BlockWidth / 4.0f;

                BlockHeight = Bounds.Height() / (GroupRowCount + ((GroupRowCount - 1) * 0.25f));
                BlockSpacingY = BlockHeight / 4.0f;
            }
        }

        /// <summary>
        /// Repeats DrawMatrix's sizing steps (squaring, the 7.5 percent shrinks, the 5 percent
        /// margin, the half-cell gaps) without drawing. It must change whenever DrawMatrix's layout
        /// changes, or predicted and drawn text sizes will differ.
        /// </summary>
        private float EvaluateMatrixCellTextSize(RectF Bounds, Matrix UseMatrix, bool LabelVisible = true, bool TitleVisible = true, int ElementPrecision = 3)
        {
            RectF SpaceBounds = new RectF();

            float BoundsSize = Bounds.Width() < Bounds.Height() ? Bounds.Width() : Bounds.Height();
            Bounds = Utility.CreateBounds(Bounds.CenterX(), Bounds.CenterY(), BoundsSize, BoundsSize);

            if (LabelVisible)
            {
                Bounds = Utility.ResizeBounds(Bounds, -7.5f);
            }

            if (TitleVisible)
            {
                Bounds = Utility.ResizeBounds(Bounds, -7.5f);
            }

            SpaceBounds = Utility.ResizeBounds(Bounds, -5f);

            // find cell size
            float CellWidth = SpaceBounds.Width() / (UseMatrix.Columns + ((UseMatrix.Columns - 1) * 0.5f));

            float CellHeight = SpaceBounds.Height() / (UseMatrix.Rows + ((UseMatrix.Rows - 1) * 0.5f));

            // find text size
            float UseFontFactor = 0.5f;
            TextF TestText = new TextF(0, 0, CellWidth, FormatNumber(WidestValue, ElementPrecision), UseFontFactor, 2, DrawingGrades.Low, "", true, TypefaceStyle.Italic);
            return TestText.FindFittingTextSize(CellWidth, CellHeight, TextPen);
        }

        /// <summary>
        /// Scans the partitioned system stiffness matrix at the current precision and keeps the
        /// value with the longest formatted text as WidestValue. Only strictly longer text replaces
        /// it, so the current sample wins ties.
        /// </summary>
        internal void FindWidestText()
        {
            string ValueText = "";
            string WidestValueText = FormatNumber(WidestValue, Database.Settings.MATRIX_ELEMENT_PRECISION);
            Matrix FindMatrix = this.FindMatrix(FindLoadcase(), MatrixTypes.Partitioned_SystemStiffnessMatrix);
            for (int c = 1; c <= FindMatrix.Columns; c++)
            {
                for (int r = 1; r <= FindMatrix.Rows; r++)
                {
                    ValueText = FormatNumber(FindMatrix.Element(r, c), Database.Settings.MATRIX_ELEMENT_PRECISION);
                    if (ValueText.Length > WidestValueText.Length)
                    {
                        WidestValue = FindMatrix.Element(r, c);
                        WidestValueText = ValueText;
                    }
                }
            }
        }

        /// <summary>
        /// The cached list is valid only for the orientation, loadcase and matrix type it was built
        /// for.
        /// </summary>
        private bool IsRenderingListValid()
        {
            return CurrentRenderingKey() == RenderingKey;
        }

        /// <summary>
        /// Concatenates orientation, loadcase title and matrix type, for example "True" + title +
        /// "SystemStiffnessMatrix". Rotating the device or changing either selection changes the
        /// key.
        /// </summary>
        private string CurrentRenderingKey()
        {
            return IsPotriatMode(Database.Home).ToString() + SelectedLoadcaseTitle + SelectedMatrix.ToString();
        }

        /// <summary>
        /// Draws the cached list in one of three ways. The first shows the alert when cells are too
        /// small. The second is a time-limited pass over high-priority drawings during pans and
        /// zoom animations with more than 100 drawings. The third is a full pass, high-priority
        /// drawings first and low-priority after. Items outside the visible world rectangle are
        /// skipped, and text is drawn tiny when the text state is Tiny.
        /// </summary>
        private void RenderDrawings(ref Canvas DrawingCanvas)
        {
            RectF VisibleBounds = VisibleScreenBounds();
            RenderingTextStates TextState = GetRenderingTextState();

            // The list is already populated here, so it counts as loaded. The view snaps back to
            // the full view without animation, unless an animation is still running.
            if (TextState == RenderingTextStates.TooTiny)
            {
                IsShowingRenderingAlert = true;
                LargeMatrixLoaded = true;
                AwaitingLargeMatrix = false;
                if (RenderingAlert == null)
                    RenderingAlert = CreateRenderingAlert();
                // The alert is drawn with the paint for its pen id of 1, which is the outline
                // paint.
                RenderingAlert.Draw(DrawingCanvas, RenderingPaint[(RenderingPaints)RenderingAlert.PenID], ScaleFactor);

                if (!ZoomAnimationInProgress)
                {
                    ZoomAll(false);
                }
            }
            else if ((MotionEventInProgress || ZoomAnimationInProgress) && (RenderingList.Count > PrimitiveRenderingLimit))
            {
                // The clock starts here. Drawing stops when RenderTimeOut elapses, and the rest
                // waits for the full redraw that follows the gesture's end.
                RenderingStartTime = DateTime.Now;
                foreach (IDrawing Element in RenderingList)
                {
                    if (RenderingOutOfTime())
                    {
                        break;
                    }

                    // Only high-priority items are drawn on this path. Text is drawn tiny or when
                    // visible, and lines are drawn clipped to the visible bounds.
                    if (Element.Type() == DrawingTypes.Text && Element.Priority == DrawingGrades.High)
                    {
                        if (TextState == RenderingTextStates.Tiny)
                        {
                            ((TextF)Element).DrawTiny(ref DrawingCanvas, ScaleFactor, RenderingPaint[(RenderingPaints)Element.PenID]);
                        }
                        else
                        {
                            if (Element.IsVisible(VisibleBounds))
                                Element.Draw(DrawingCanvas, RenderingPaint[(RenderingPaints)Element.PenID], ScaleFactor);
                        }
                    }
                    else if (Element.Priority == DrawingGrades.High)
                    {
                        Element.DrawLimited(VisibleBounds, DrawingCanvas, RenderingPaint[(RenderingPaints)Element.PenID], ScaleFactor);
                    }
                }
            }
            else
            {
                foreach (IDrawing Element in RenderingList.HighPriorityDrawings)
                {
                    if (Element.Type() == DrawingTypes.Text && TextState == RenderingTextStates.Tiny)
                    {
                        ((TextF)Element).DrawTiny(ref DrawingCanvas, ScaleFactor, RenderingPaint[(RenderingPaints)Element.PenID]);
                    }
                    else
                    {
                        if (Element.IsVisible(VisibleBounds))
                            Element.Draw(DrawingCanvas, RenderingPaint[(RenderingPaints)Element.PenID], ScaleFactor);
                    }
                }

                foreach (IDrawing Element in RenderingList.LowPriorityDrawings)
                {
                    if (Element.Type() == DrawingTypes.Text && TextState == RenderingTextStates.Tiny)
                    {
                        ((TextF)Element).DrawTiny(ref DrawingCanvas, ScaleFactor, RenderingPaint[(RenderingPaints)Element.PenID]);
                    }
                    else
                    {
                        if (Element.IsVisible(VisibleBounds))
                            Element.Draw(DrawingCanvas, RenderingPaint[(RenderingPaints)Element.PenID], ScaleFactor);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the alert text for the current matrix, for groups using the dimension of section
        /// 1. In portrait it is 85 percent of the drawing width with font factor 0.45. In landscape
        /// it is twice as wide with factor 1.0. It sits slightly above the drawing centre, by 10
        /// percent of its width.
        /// </summary>
        private TextF CreateRenderingAlert()
        {
            bool IsPotriatOrientation = IsPotriatMode(Database.Home);
            float TestScaleAlertSize = IsPotriatOrientation ? DrawingBounds.Width() * 0.85f : (DrawingBounds.Width() * 0.85f) * 2.0f;
            string MatrixName = FullMatrixName(SelectedMatrix, MatrixDimension(CurrentMatrix));
            string AlertText = MatrixName + " is too large to view all cells at once...Tap to zoom in.";

            return new TextF(DrawingBounds.CenterX(), DrawingBounds.CenterY() - (TestScaleAlertSize * 0.1f), TestScaleAlertSize, AlertText, (float)(IsPotriatOrientation ? 0.45 : 1.0), 1, DrawingGrades.High, "", true, TypefaceStyle.Normal, false, false, false, "", TextF.DrawStyles.Normal);
        }

        /// <summary>
        /// Reports whether the current time-limited pass has used up its RenderTimeOut budget.
        /// </summary>
        private bool RenderingOutOfTime()
        {
            RenderingDuration = DateTime.Now - RenderingStartTime;
            return (RenderingDuration.TotalMilliseconds) >= RenderTimeOut;
        }

        /// <summary>
        /// Measures pixels per row or column at the current zoom: the smaller view side divided by
        /// the larger matrix dimension, times ScaleFactor. On a 1080 px side at zoom 1, a 12 x 12
        /// matrix gives 90 (Normal) and 20 x 20 gives 54 (Tiny). A 60 x 60 matrix gives 18, which
        /// is TooTiny because it exceeds 40, and zooming it 4x reaches 72 and Normal. For groups
        /// the sample is section 1's matrix.
        /// </summary>
        private RenderingTextStates GetRenderingTextState()
        {
            FindLoadcase();
            Matrix UseMatrix = FindMatrix(SelectedLoadcase, SelectedMatrix, 1);
            float ViewerSize = ViewBounds.Width() < ViewBounds.Height() ? ViewBounds.Width() : ViewBounds.Height();
            int LargestSize = UseMatrix.Rows > UseMatrix.Columns ? UseMatrix.Rows : UseMatrix.Columns;
            float Base = (ViewerSize / LargestSize) * ScaleFactor;
            float MinLimit = 72.0f;
            if (Base >= MinLimit)
            {
                return RenderingTextStates.Normal;
            }
            else if (LargestSize <= 40)
            {
                return RenderingTextStates.Tiny;
            }
            else
            {
                return RenderingTextStates.TooTiny;
            }
        }

        /// <summary>
        /// Resolves the loadcase from its title on first use and whenever the title has changed.
        /// Otherwise it returns the cached one.
        /// </summary>
        private Beam.Loadcase FindLoadcase()
        {
            if (SelectedLoadcase == null)
                SelectedLoadcase = Beam.BeamLoadcases.FindLoadcaseFromTitle(SelectedLoadcaseTitle);

            if (SelectedLoadcase.Title != SelectedLoadcaseTitle)
            {
                SelectedLoadcase = Beam.BeamLoadcases.FindLoadcaseFromTitle(SelectedLoadcaseTitle);
            }
            return SelectedLoadcase;
        }

        /// <summary>
        /// Maps each matrix type to the matching analysis result of the loadcase. Member types use
        /// Index as a position in Sections; system types ignore it. Only a value outside the enum
        /// reaches the null return.
        /// </summary>
        private Matrix FindMatrix(Beam.Loadcase CheckLoadcase, MatrixTypes FindType, int Index = -1)
        {
            switch (FindType)
            {
                case MatrixTypes.SystemStiffnessMatrix:
                    return CheckLoadcase.Analysis.SystemKMAT;
                case MatrixTypes.SystemDisplacementMatrix:
                    return CheckLoadcase.Analysis.SystemUMAT;
                case MatrixTypes.LoadVector_External:
                    return CheckLoadcase.Analysis.LoadVectorExternal;
                case MatrixTypes.LoadVector_FEF:
                    return CheckLoadcase.Analysis.LoadVectorFEF;
                case MatrixTypes.LoadVector_Equivalent:
                    return CheckLoadcase.Analysis.LoadVectorEquivalent;
                case MatrixTypes.Partitioned_SystemStiffnessMatrix:
                    return CheckLoadcase.Analysis.PartitionSystemKMAT;
                case MatrixTypes.Partitioned_SystemDisplacementMatrix:
                    return CheckLoadcase.Analysis.PartitionSystemUMAT;
                case MatrixTypes.Partitoned_LoadVectorEquivalent:
                    return CheckLoadcase.Analysis.PartitionLoadVectorEquivalent;
                case MatrixTypes.Arranged_SystemStiffnessMatrix:
                    return CheckLoadcase.Analysis.ArrangedSystemKMAT;
                case MatrixTypes.Arranged_LoadVectorEquivalent:
                    return CheckLoadcase.Analysis.ArrangedLoadVectorEquivalent;
                case MatrixTypes.Member_StiffnessMatrix:
                    return CheckLoadcase.Analysis.Sections[Index].KMat;
                case MatrixTypes.Member_DisplacementMatrix:
                    return CheckLoadcase.Analysis.Sections[Index].UMat;
                case MatrixTypes.Member_NodalForcesVector:
                    return CheckLoadcase.Analysis.Sections[Index].FMat;
            }

            return null;
        }
        /// <summary>
        /// Collects one matrix per section, in section order, for member types. For any system type
        /// the list is empty.
        /// </summary>
        private List<Matrix> FindMatrices(Beam.Loadcase CheckLoadcase, MatrixTypes FindType)
        {
            List<Matrix> Result = new List<Matrix>();
            foreach (Fragment Section in CheckLoadcase.Analysis.Sections)
            {
                switch (FindType)
                {
                    case MatrixTypes.Member_StiffnessMatrix:
                        Result.Add(Section.KMat);
                        break;
                    case MatrixTypes.Member_DisplacementMatrix:
                        Result.Add(Section.UMat);
                        break;
                    case MatrixTypes.Member_NodalForcesVector:
                        Result.Add(Section.FMat);
                        break;
                }
            }
            return Result;
        }

        /// <summary>
        /// Undoes the canvas transforms in reverse order. Example with a 1080 x 1920 view, fit
        /// scale 90, no pan and zoom 1: the view centre (540, 960) maps to world (0, 0), and a
        /// point 90 px to its right maps to x = 1.
        /// </summary>
        private void ToWorldCoordinates(float ScreenX, float ScreenY, out float WorldX, out float WorldY)
        {
            WorldX = ScreenX;
            WorldY = ScreenY;

            // principle translate
            WorldX = WorldX - ViewBounds.Width() / 2;
            WorldY = WorldY - ViewBounds.Height() / 2;

            // principle scale
            WorldX = WorldX / PrimaryScaleFactor;
            WorldY = WorldY / PrimaryScaleFactor;

            // user translate
            WorldX = WorldX - (PosX * ScaleFactor);
            WorldY = WorldY - (PosY * ScaleFactor);

            // user scale
            WorldX = WorldX / ScaleFactor;
            WorldY = WorldY / ScaleFactor;
        }

        /// <summary>
        /// Applies the same steps as ToWorldCoordinates in the opposite order, so the two
        /// round-trip.
        /// </summary>
        private void ToScreenCoordinates(float WorldX, float WorldY, out float ScreenX, out float ScreenY)
        {
            ScreenX = WorldX;
            ScreenY = WorldY;

            // user scale
            ScreenX = ScreenX * ScaleFactor;
            ScreenY = ScreenY * ScaleFactor;

            // user translate
            ScreenX = ScreenX + (PosX * ScaleFactor);
            ScreenY = ScreenY + (PosY * ScaleFactor);

            // principie scale
            ScreenX = ScreenX * PrimaryScaleFactor;
            ScreenY = ScreenY * PrimaryScaleFactor;

            // principle translate
            ScreenX = ScreenX + (ViewBounds.Width() / 2);
            ScreenY = ScreenY + (ViewBounds.Height() / 2);
        }

        /// <summary>
        /// Measures the zoomed drawing size in pixels and allows panning only when it is larger
        /// than the screen. The allowed pan is half the overflow, converted back to world units and
        /// given the sign of the requested pan. Example with a limit of 5 world units: a request of
        /// 3 returns 0, meaning no clamp. A request of -7 returns -5.
        /// </summary>
        private bool CanPan(float NewTranslation, out float LimitTranslation)
        {
            float X = Utility.Proportions(BaseSize, ScaleSize, BaseSize * ScaleFactor);
            if (X > ScaleSize)
            {
                LimitTranslation = (X - ScaleSize) / 2;
                LimitTranslation = Utility.Proportions(ScaleSize, BaseSize, LimitTranslation);
                LimitTranslation = NewTranslation < 0 ? -1f * LimitTranslation : LimitTranslation;
                LimitTranslation = Math.Abs(NewTranslation) <= Math.Abs(LimitTranslation) ? 0 : LimitTranslation;
                return true;
            }
            else
            {
                LimitTranslation = 0;
                return false;
            }
        }

        /// <summary>
        /// Uses the same size measure as CanPan. It returns true when nothing can be panned, which
        /// is the case at zoom 1 or below.
        /// </summary>
        private bool IsDrawingWithinScreenBounds()
        {
            float X = Utility.Proportions(BaseSize, ScaleSize, BaseSize * ScaleFactor);
            return X <= ScaleSize;
        }

        /// <summary>
        /// Converts the view's corners to world coordinates and pads them by 5 percent. Items at
        /// the screen edge then still pass the visibility test.
        /// </summary>
        private RectF VisibleScreenBounds()
        {
            float VisibleLeft = ViewBounds.Left;
            float VisibleTop = ViewBounds.Top;
            float VisibleRight = ViewBounds.Right;
            float VisibleBottom = ViewBounds.Bottom;

            ToWorldCoordinates(VisibleLeft, VisibleTop, out VisibleLeft, out VisibleTop);
            ToWorldCoordinates(VisibleRight, VisibleBottom, out VisibleRight, out VisibleBottom);

            return Utility.ResizeBounds(new RectF(VisibleLeft, VisibleTop, VisibleRight, VisibleBottom), 5);
        }

        #endregion

        #region "Classes"

        /// <summary>
        /// Only confirmed single taps and double taps reach the view. Every other gesture returns
        /// false and leaves the event unhandled. A single tap is confirmed only after the
        /// double-tap window passes, so a double tap never also shows a cell value.
        /// </summary>
        private class ViewerGestureListener : Java.Lang.Object, GestureDetector.IOnGestureListener, GestureDetector.IOnDoubleTapListener
        {
            private readonly ViewerView Viewer;

            public ViewerGestureListener(ViewerView Viewer)
            {
                this.Viewer = Viewer;
            }

            public bool OnDoubleTap(MotionEvent e)
            {
                Viewer.EvaluateDoubleTap(e);
                return true;
            }

            public bool OnDoubleTapEvent(MotionEvent e)
            {
                return false;
            }

            public bool OnDown(MotionEvent e)
            {
                return false;
            }

            public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
            {
                return false;
            }

            public void OnLongPress(MotionEvent e)
            {
            }

            public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
            {
                return false;
            }

            public void OnShowPress(MotionEvent e)
            {
            }

            public bool OnSingleTapConfirmed(MotionEvent e)
            {
                Viewer.EvaluateTapEvent(e);
                return true;
            }

            public bool OnSingleTapUp(MotionEvent e)
            {
                return false;
            }
        }

        /// <summary>
        /// Each scale event multiplies ScaleFactor by the detector's incremental factor. The result
        /// is then held between 1 and CurrentUpperLimit.
        /// </summary>
        private class ViewerScaleListener : ScaleGestureDetector.SimpleOnScaleGestureListener
        {
            private readonly ViewerView Viewer;

            public ViewerScaleListener(ViewerView Viewer)
            {
                this.Viewer = Viewer;
            }

            public override bool OnScale(ScaleGestureDetector Detector)
            {
                Viewer.ScaleFactor *= Detector.ScaleFactor;

                // keep the zoom within limits
                float UpperLimit = CurrentUpperLimit();
                float LowerLimit = 1.0f;
                if (Viewer.ScaleFactor > UpperLimit)
                {
                    Viewer.ScaleFactor = UpperLimit;
                }

                if (Viewer.ScaleFactor < LowerLimit)
                {
                    Viewer.ScaleFactor = LowerLimit;
                }

                Viewer.Invalidate();
                return true;
            }

            /// <summary>
            /// The upper zoom limit is 1.25 times the largest dimension. A 12 x 12 matrix allows
            /// zoom 15. For groups, the rows or columns are multiplied by the grid size along that
            /// direction, so 4 x 4 members in 3 columns also allow 15. If no group layout has
            /// happened yet, the product is 0 and one matrix's dimension is used instead.
            /// </summary>
            private float CurrentUpperLimit()
            {
                Matrix UseMatrix = Viewer.CurrentMatrix;
                float LargestSize;

                if (Viewer.IsCurrentMatrixSingle)
                {
                    LargestSize = UseMatrix.Rows > UseMatrix.Columns ? UseMatrix.Rows : UseMatrix.Columns;
                }
                else
                {
                    LargestSize = UseMatrix.Rows > UseMatrix.Columns ? UseMatrix.Rows * Viewer.MatrixGroupRows : UseMatrix.Columns * Viewer.MatrixGroupColumns;
                    if (LargestSize == 0)
                    {
                        LargestSize = UseMatrix.Rows > UseMatrix.Columns ? UseMatrix.Rows : UseMatrix.Columns;
                    }
                }

                return 5.0f * (LargestSize / 4.0f);
            }
        }

        #endregion
    }
}
