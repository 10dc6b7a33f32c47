/*
 * Draws a beam model on an Android canvas (spans, supports, reactions, loads, dimensions,
 * deflection, bending-moment and shear-force diagrams) and handles pan, pinch-zoom, tap and
 * double-tap on it. OnDraw sets the canvas transforms. It then replays the cached primitives in
 * RenderingList, or rebuilds them through DrawBeam when CurrentRenderingKey no longer matches
 * RenderingKey; DrawBeam's helpers draw and cache each primitive in one call. DrawBeam also runs
 * first with IsFindingBounds set, only to measure the extent that fixes the fit scale. Taps are
 * mapped back through ToWorldCoordinates onto the HotSpots and HotBands each pass rebuilds. Export
 * temporarily resets the view and renders into a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BeamAnalysisLibrary;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Views;
using Android.Widget;


namespace BeamAnalysisGlobal
{
    /// <summary>
    /// Holds the beam being shown together with all pan, zoom, paint and cache state. OnDraw, the
    /// touch callbacks and the export routine all read and write the same fields, such as PosX,
    /// ScaleFactor, ViewBounds and RenderingList, so a change to one path affects the others.
    /// </summary>
    public class CustomBeamView : View
    {
        #region Defaults
        /// <summary>
        /// Symbol sizes are in world units, the same units as span lengths. EvaluateDrawingSizes
        /// replaces these starting values at the start of every DrawBeam pass, either with the
        /// user's fixed settings or with values scaled from AverageSpanLength, so edits here only
        /// matter before the first draw.
        /// </summary>
        private float USE_SUPPORT_SIZE = 1.0f;

        /// <summary>
        /// Vertical scale of the diagrams. DrawBMD and DrawSFD receive it as Size, so a moment or
        /// shear equal to the critical value plots this far from its axis.
        /// </summary>
        private float USE_PLOT_SIZE = 1.25f;

        /// <summary>
        /// Gap from the dimension area down to a diagram axis. The SFD block starts 2.5 times this
        /// further down when the BMD is also shown.
        /// </summary>
        private float USE_PLOT_DROP = 2.0f;

        /// <summary>
        /// Step along the beam between sampled points of the deflection, moment and shear curves.
        /// EvaluateDrawingSizes shrinks it when fewer than five steps would fit.
        /// </summary>
        private float USE_PLOT_SPACING = 0.25f;

        /// <summary>
        /// Radius of the node marker circles drawn at section ends and by
        /// UpdateSpecialNodeVisibility.
        /// </summary>
        private float USE_NODE_SIZE = 0.1f;

        private float USE_UDL_SIZE = 1.0f;

        private float USE_SPOTLOAD_SIZE = 1.0f;

        /// <summary>
        /// Base text height handed to labels. Unlike the other sizes, it is derived from
        /// AverageSpanLength even when autosizing is off.
        /// </summary>
        private float USE_TEXT_SIZE = 0.25f;

        /// <summary>
        /// Height of a dimension symbol (ticks and slashes). USE_DIM_DROP below is how far under
        /// the beam line the dimension line sits; it is also part of each span's hot band height
        /// and of the offset to the first diagram.
        /// </summary>
        private float USE_DIM_SIZE = 0.5f;

        private float USE_DIM_DROP = 2.5f;
        #endregion Defaults

        #region Variables

        /// <summary>
        /// OnTouchEvent feeds every touch event to both detectors before the view's own pan logic
        /// runs. They call back into this view through the nested listener classes.
        /// </summary>
        private readonly GestureDetector GenericDetector = null;
        private readonly ScaleGestureDetector ScaleDetector = null;

        /// <summary>
        /// When true, the diagrams superimpose every analysed loadcase instead of the active one,
        /// and load symbols are not drawn. DrawBeam forces it back to false for a mobile beam, an
        /// unanalysed beam, or one with at most one analysed loadcase title. Its value is part of
        /// the rendering key, so toggling it rebuilds the cache.
        /// </summary>
        public bool PLOT_ALL = false;

        /// <summary>
        /// BackgroundPaint fills the view and export bitmaps, and the pens below stroke the
        /// drawing. Their colours come from Database.Settings; UpdateColors reapplies them when the
        /// settings' colour key changes.
        /// </summary>
        private Paint BackgroundPaint;
        private Paint OutlinePen;
        private Paint LoadPen;
        private Paint DimensionPen;
        private Paint TextPen;
        private Paint AxisPen;
        /// <summary>
        /// GridPen is not registered in RenderingPaint because grid lines are never cached.
        /// DrawGridLines strokes them directly on every frame.
        /// </summary>
        private Paint GridPen;
        /// <summary>
        /// PlotPen's colour is switched to each loadcase's plot colour just before that loadcase's
        /// curves are drawn. Its colour at any moment therefore reflects the last loadcase plotted.
        /// </summary>
        private Paint PlotPen;

        /// <summary>
        /// Screen rectangle the drawing is fitted into, with its origin at 0,0.
        /// UpdateDrawingTransforms sets it from the canvas or from the export image size, and the
        /// coordinate conversions read its width and height to find the screen centre.
        /// </summary>
        private RectF ViewBounds = new RectF();
        /// <summary>
        /// Measured world extent of the whole drawing. After a reset in UpdateDrawingTransforms it
        /// is re-centred on the origin, and its centre serves as the scale pivot.
        /// </summary>
        private RectF DrawingBounds = new RectF();
        /// <summary>
        /// Union of everything the last real DrawBeam pass placed, returned through its ref
        /// argument. Export uses its width and height to choose the image size.
        /// </summary>
        private RectF FinalDrawingBounds = new RectF();
        /// <summary>
        /// Tap targets in world coordinates (supports, spans, loads, diagrams). They are cleared
        /// and rebuilt on every DrawBeam pass, including the measuring pass, and IsHotSpotActivated
        /// searches them in insertion order.
        /// </summary>
        private List<Utility.HotRectF> HotSpots = new List<Utility.HotRectF>();
        /// <summary>
        /// One band per span, in left-to-right order; the same objects also sit in HotSpots.
        /// IsHotSpotActivated falls back to these using only the X coordinate, and to the first or
        /// last band when no band matches.
        /// </summary>
        private List<Utility.HotRectF> HotBands = new List<Utility.HotRectF>();
        /// <summary>
        /// Colour key the paints were last set from. UpdateColors compares it with
        /// Database.Settings.ColorKey() to decide whether to reload the colours.
        /// </summary>
        private string LastColorKey = "";
        /// <summary>
        /// Key the current RenderingList was built under. A key from CurrentRenderingKey always
        /// starts with a boolean's text and so never equals an empty string; Refresh clears this to
        /// force a rebuild.
        /// </summary>
        private string RenderingKey = "";

        /// <summary>
        /// When more than this many primitives are cached and a drag or zoom animation is running,
        /// RenderDrawings draws only high-priority items under a time budget.
        /// </summary>
        private const int PrimitiveRenderingLimit = 100;
        /// <summary>
        /// Time budget in milliseconds for that reduced drawing pass, checked by
        /// RenderingOutOfTime.
        /// </summary>
        private const int RenderTimeOut = 100;
        private DateTime RenderingStartTime;
        TimeSpan RenderingDuration;
        /// <summary>
        /// Maps the pen ID stored in each cached primitive back to the Paint it is replayed with.
        /// RenderDrawings casts the item's PenID to RenderingPaints to look it up.
        /// </summary>
        private Dictionary<RenderingPaints, Paint> RenderingPaint;
        /// <summary>
        /// Cache of the primitives from the last DrawBeam pass, split into high- and low-priority
        /// lists. OnDraw replays it whenever it is non-empty, and RemoveAll empties it so the next
        /// frame rebuilds.
        /// </summary>
        private Utility.Drawings RenderingList = new Utility.Drawings();

        /// <summary>
        /// Starts from the orientation of Database.Home and is refreshed each time
        /// CurrentRenderingKey runs. In portrait, before analysis, ZoomAll and
        /// UpdateDrawingTransforms shift the drawing up.
        /// </summary>
        bool IsPotriatMode = Utility.IsPotriatMode(Database.Home);

        /// <summary>
        /// Set while a one-finger drag is moving the view. While it is set, OnDraw keeps the cache
        /// without checking its key, and taps and double taps are ignored.
        /// </summary>
        internal bool MotionEventInProgress = false;
        /// <summary>
        /// Set for the duration of an animated ZoomAll. Until it clears, OnTouchEvent returns false
        /// and taps are ignored.
        /// </summary>
        internal bool ZoomAnimationInProgress = false;

        #region Position And Zoom
        /// <summary>
        /// Holds the TotalSegmentLength value reported by Beam.BeamSpanInformation, refreshed in
        /// CurrentRenderingKey. EvaluateDrawingSizes scales every symbol size from it.
        /// </summary>
        private float AverageSpanLength = 0;

        /// <summary>
        /// Size value from Beam.BeamSpanInformation, refreshed in CurrentRenderingKey. It converts
        /// drag distances, decides when text is too small, caps ScreenPointToBeamPoint and sets the
        /// export image height.
        /// </summary>
        private float BaseSize = 0;

        /// <summary>
        /// Shorter side of the canvas in pixels, recorded on each transform reset and used when
        /// converting a finger movement into a pan offset.
        /// </summary>
        private float ScaleSize = 0;

        /// <summary>
        /// True only inside FindDrawingBounds. While it is set, every drawing helper skips adding
        /// to RenderingList and drawing and only accumulates bounds, so the measuring pass leaves
        /// the cache untouched.
        /// </summary>
        private bool IsFindingBounds = false;

        /// <summary>
        /// True only while CaptureDrawingToFile is rendering. It is passed to curve primitives
        /// together with ExportCurveQuality.
        /// </summary>
        private bool IsExportingDrawings = false;

        /// <summary>
        /// World position of the beam's left end. UpdateDrawingTransforms computes it so the
        /// measured drawing is centred on the origin, and it is passed as X and Y to DrawBeam,
        /// DrawGridLines and ReDrawBeamDeflection.
        /// </summary>
        private float StartX = 0;

        private float StartY = 0;

        /// <summary>
        /// Height of the tallest stack of reaction labels under any support in the current pass.
        /// DrawBeam resets it to zero, the support helpers raise it, and it is added to Y for the
        /// dimension lines so they sit below those labels.
        /// </summary>
        private float DimensionShift = 0;

        /// <summary>
        /// Curve quality passed to arc and circle primitives alongside IsExportingDrawings.
        /// </summary>
        private int ExportCurveQuality = 20;

        /// <summary>
        /// -1 marks that no pointer is being tracked. It is also the value FindPointerIndex returns
        /// for an ID not in the event.
        /// </summary>
        private static readonly int InvalidPointerId = -1;

        private int ActivePointerId = InvalidPointerId;

        /// <summary>
        /// Last position of the tracked pointer in screen pixels. Each Move event pans by the
        /// difference from it.
        /// </summary>
        private float LastTouchX;
        private float LastTouchY;

        /// <summary>
        /// The model being drawn. OnDraw does nothing while it is null; the other methods use it
        /// without checking.
        /// </summary>
        public BeamAnalysisLibrary.Beam Beam = null;

        /// <summary>
        /// Screen position of the world origin: half the view width and height, so the re-centred
        /// drawing sits in the middle of the view.
        /// </summary>
        private float PrimaryTranslationX = 0;
        private float PrimaryTranslationY = 0;

        /// <summary>
        /// PrimaryScaleFactor fits the whole drawing into the view and is recomputed only on a
        /// transform reset. ScaleFactor is the user's pinch zoom on top of it, kept between 0.2 and
        /// a limit that depends on PrimaryScaleFactor.
        /// </summary>
        public float PrimaryScaleFactor = 1f;
        public float ScaleFactor = 1f;
        /// <summary>
        /// Set when the user taps while the loadcase toggle button is already showing. The next
        /// scheduled hide then postpones itself once instead of hiding the button.
        /// </summary>
        public bool DelayToggleHide = false;
        #endregion Position And Zoom

        #region Positioning Debugging
        /// <summary>
        /// User pan offset in world units, applied after the fit scale and before the pinch zoom.
        /// OnDraw copies it, together with ScaleFactor, into Beam.Tag.
        /// </summary>
        public float PosX = 0;
        public float PosY = 0;

        public float DebugX = 0;
        public float DebugY = 0;
        #endregion Positioning Debugging

        #region Internal Enums
        /// <summary>
        /// Pen identities stored with cached primitives. The numbers equal the PenID values passed
        /// to RenderingList.Add (1 outline, 2 text, 3 load, 4 dimension, 5 axis, 6 plot), so they
        /// must stay in step with those literals.
        /// </summary>
        public enum RenderingPaints
        {
            Outline = 1,
            Text = 2,
            Load = 3,
            Dimension = 4,
            Axis = 5,
            Plot = 6,
        }
        #endregion Internal Enums
        #endregion Variables

        #region Initialization
        /// <summary>
        /// Builds the gesture detectors and the paints from the current settings, and registers
        /// every pen except GridPen in RenderingPaint. The stroke widths set here are only starting
        /// values: UpdateDrawingTransforms overwrites them every frame from the current scales.
        /// </summary>
        public CustomBeamView(Context Context, BeamAnalysisLibrary.Beam Beam) : base(Context)
        {
            this.Beam = Beam;
            GenericDetector = new GestureDetector(Context, new CustomBeamViewGestureListener(this));
            ScaleDetector = new ScaleGestureDetector(Context, new CustomBeamViewScaleListener(this));

            RenderingPaint = new Dictionary<RenderingPaints, Paint>();

            BackgroundPaint = new Paint();
            BackgroundPaint.AntiAlias = true;
            BackgroundPaint.Color = Database.Settings.BackgroundColor;

            OutlinePen = new Paint();
            OutlinePen.AntiAlias = true;
            OutlinePen.Color = Database.Settings.OutlineColor;
            OutlinePen.SetStyle(Paint.Style.Stroke);
            // Stroke widths are in world units because the canvas is scaled before drawing. A
            // width of 0.025 becomes 0.025 times the combined scale in pixels.
            OutlinePen.StrokeWidth = 0.025f;
            RenderingPaint.Add(RenderingPaints.Outline, OutlinePen);

            LoadPen = new Paint();
            LoadPen.AntiAlias = true;
            LoadPen.Color = Database.Settings.LoadColor;
            LoadPen.SetStyle(Paint.Style.Stroke);
            LoadPen.StrokeWidth = 0.025f;
            RenderingPaint.Add(RenderingPaints.Load, LoadPen);

            DimensionPen = new Paint();
            DimensionPen.AntiAlias = true;
            DimensionPen.Color = Database.Settings.DimensionColor;
            DimensionPen.SetStyle(Paint.Style.Stroke);
            DimensionPen.StrokeWidth = 0.0125f;
            RenderingPaint.Add(RenderingPaints.Dimension, DimensionPen);

            TextPen = new Paint();
            TextPen.AntiAlias = true;
            TextPen.Color = Database.Settings.TextColor;
            TextPen.SetStyle(Paint.Style.FillAndStroke);
            TextPen.StrokeWidth = 0.025f;
            RenderingPaint.Add(RenderingPaints.Text, TextPen);

            AxisPen = new Paint();
            AxisPen.AntiAlias = true;
            AxisPen.Color = Database.Settings.AxisColor;
            AxisPen.SetStyle(Paint.Style.Stroke);
            AxisPen.StrokeWidth = 0.0125f;
            RenderingPaint.Add(RenderingPaints.Axis, AxisPen);

            GridPen = new Paint();
            GridPen.AntiAlias = true;
            GridPen.Color = Database.Settings.GridColor;
            GridPen.SetStyle(Paint.Style.Stroke);
            GridPen.StrokeWidth = 0.0125f;

            PlotPen = new Paint();
            PlotPen.AntiAlias = true;
            PlotPen.Color = Android.Graphics.Color.Red;
            PlotPen.SetStyle(Paint.Style.FillAndStroke);
            PlotPen.StrokeWidth = 0.0125f;
            // The Plot key maps to null rather than PlotPen, whose colour changes per loadcase.
            // Cached plot primitives instead carry the ColorID string captured from PlotPen when
            // they were added.
            RenderingPaint.Add(RenderingPaints.Plot, null);

            // Records the colour key these paints were built from, so UpdateColors reloads them
            // only after the settings change.
            LastColorKey = Database.Settings.ColorKey();
            // Reveals the loadcase toggle button when the view is created, which also schedules
            // its automatic hide if that setting is on.
            ShowLoadcaseToggleButton();
        }
        #endregion Initialization

        #region Touch.Events
        #region Gestures
        /// <summary>
        /// Turns pinch gestures into changes of ScaleFactor. OnScale returns true to tell the
        /// detector the event was consumed. Each Detector.ScaleFactor is then the change since the
        /// previous callback, so multiplying it in accumulates the zoom.
        /// </summary>
        private class CustomBeamViewScaleListener : ScaleGestureDetector.SimpleOnScaleGestureListener
        {
            CustomBeamView View = null;

            public CustomBeamViewScaleListener(CustomBeamView View) : base()
            {
                this.View = View;
            }

            public override bool OnScale(ScaleGestureDetector Detector)
            {
                // Two callbacks reporting 1.1 and 1.05 raise a zoom of 1 to 1.155 before clamping.
                View.ScaleFactor *= Detector.ScaleFactor;

                // PrimaryScaleFactor is capped at 100 before being passed to Utility.Interpolate
                // with the reference values 100, 10, 5 and 40. The largest allowed zoom therefore
                // depends on how strongly the fit scale already magnifies the drawing.
                float ScaleUpMax = Utility.Interpolate(View.PrimaryScaleFactor > 100 ? 100 : View.PrimaryScaleFactor, 100, 10, 5, 40);
                // Smallest zoom: the drawing can shrink to a fifth of its fitted size.
                float ScaleDownMax = 0.2f;

                if (View.ScaleFactor > ScaleUpMax)
                {
                    View.ScaleFactor = ScaleUpMax;
                }

                if (View.ScaleFactor < ScaleDownMax)
                {
                    View.ScaleFactor = ScaleDownMax;
                }

                // Redraws with the new zoom. The cached primitives are reused because zooming does
                // not change the rendering key.
                View.Invalidate();

                // Returning true resets the detector's reference span, which is what makes the
                // per-callback factor incremental.
                return true;
            }
        }

        /// <summary>
        /// Forwards confirmed single taps and double taps to the view; the other gesture callbacks
        /// do nothing. It derives from Java.Lang.Object because Xamarin requires that for classes
        /// implementing Android listener interfaces.
        /// </summary>
        private class CustomBeamViewGestureListener : Java.Lang.Object, GestureDetector.IOnGestureListener, GestureDetector.IOnDoubleTapListener
        {
            CustomBeamView View = null;

            public CustomBeamViewGestureListener(CustomBeamView View) : base()
            {
                this.View = View;
            }

            public bool OnDoubleTap(MotionEvent e)
            {
                // A double tap resets pan and zoom with animation, unless a drag or an animation
                // is already running.
                View.EvaluateDoubleTap();
                return true;
            }

            public bool OnDoubleTapEvent(MotionEvent e)
            {
                return false;
            }

            /// <summary>
            /// Returning false here does not stop the view from receiving the rest of the gesture,
            /// because OnTouchEvent itself returns true after feeding the detector.
            /// </summary>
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

            /// <summary>
            /// Fires only after the detector has ruled out a second tap, so the first tap of a
            /// double tap does not open a context popup.
            /// </summary>
            public bool OnSingleTapConfirmed(MotionEvent e)
            {
                View.EvaluateTapEvent(e);
                return true;
            }

            public bool OnSingleTapUp(MotionEvent e)
            {
                return true;
            }
        }
        #endregion Gestures

        /// <summary>
        /// Feeds both gesture detectors, then implements one-finger panning by tracking a single
        /// active pointer ID across Down, Move, Up and PointerUp. It returns true for every event
        /// it processes so the view keeps receiving the gesture.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent ev)
        {
            // DrawingBounds starts as an empty rectangle and is replaced on each reset. If it is
            // null the event is declined.
            if (DrawingBounds == null)
            {
                return false;
            }

            // During an animated ZoomAll the event is declined before the detectors see it, so no
            // new pinch or tap can start mid-animation.
            if (ZoomAnimationInProgress)
            {
                return false;
            }

            // Both detectors see every event before the pan logic. A pinch can therefore set
            // ScaleDetector.IsInProgress before the Move case checks it.
            GenericDetector.OnTouchEvent(ev);
            ScaleDetector.OnTouchEvent(ev);

            int PointerIndex = -1;

            // Masking strips the pointer-index bits that Android packs into the action for
            // multi-touch events, leaving just the action kind.
            switch (ev.Action & MotionEventActions.Mask)
            {
                case MotionEventActions.Down:
                    {
                        LastTouchX = ev.GetX();
                        LastTouchY = ev.GetY();
                        // The first finger down becomes the tracked pointer; later fingers only
                        // matter when this one lifts.
                        ActivePointerId = ev.GetPointerId(0);
                        break;
                    }
                case MotionEventActions.Move:
                    {
                        // Find the index of the active pointer and fetch its position
                        PointerIndex = ev.FindPointerIndex(ActivePointerId);
                        // -1 means the tracked pointer is not part of this event, so the move is
                        // ignored.
                        if (PointerIndex != -1)
                        {
                            float X = ev.GetX(PointerIndex);
                            float Y = ev.GetY(PointerIndex);
                            // Panning is suspended while a pinch is in progress. LastTouchX and
                            // LastTouchY are still updated below, so the view does not jump when
                            // the pinch ends and dragging resumes.
                            if (!ScaleDetector.IsInProgress)
                            {
                                float DiffX = X - LastTouchX;
                                float DiffY = Y - LastTouchY;
                                // The pixel difference is passed to Utility.Proportions together
                                // with the shorter canvas side and BaseSize divided by
                                // ScaleFactor, so the world offset takes the current zoom into
                                // account.
                                PosX += Utility.Proportions(ScaleSize, (BaseSize / ScaleFactor), DiffX);
                                PosY += Utility.Proportions(ScaleSize, (BaseSize / ScaleFactor), DiffY);
                                // Marks a drag in progress. OnDraw will keep the cache without
                                // re-checking its key, and RenderDrawings may switch to its
                                // reduced high-priority pass.
                                MotionEventInProgress = true;

                                Invalidate();
                            }

                            LastTouchX = X;
                            LastTouchY = Y;
                        }
                        break;
                    }

                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    {
                        // Lifting the last finger or cancelling ends tracking. The redraw lets
                        // RenderDrawings return to the full pass that includes low-priority items.
                        ActivePointerId = InvalidPointerId;
                        MotionEventInProgress = false;
                        Invalidate();
                        break;
                    }
                case MotionEventActions.PointerUp:
                    {
                        // Extracts which pointer went up from the index bits of the action value.
                        PointerIndex = (int)(ev.Action & MotionEventActions.PointerIndexMask) >> (int)MotionEventActions.PointerIndexShift;
                        int NewPointerId = ev.GetPointerId(PointerIndex);
                        if (NewPointerId == ActivePointerId)
                        {
                            // This was our active pointer going up. Choose a new
                            // active pointer and adjust accordingly.
                            int NewPointerIndex = (PointerIndex == 0 ? 1 : 0);
                            // Tracking moves to a finger still down: index 1 if finger 0 lifted,
                            // otherwise index 0. Restarting from that finger's position stops the
                            // view jumping by the distance between the two fingers.
                            LastTouchX = ev.GetX(NewPointerIndex);
                            LastTouchY = ev.GetY(NewPointerIndex);
                            ActivePointerId = ev.GetPointerId(NewPointerIndex);
                        }
                        else
                        {
                            // A finger other than the tracked one lifted, as at the end of a
                            // pinch. The drag state is cleared and a full redraw requested.
                            MotionEventInProgress = false;
                            Invalidate();
                        }
                        break;
                    }
            }
            return true;
        }

        /// <summary>
        /// A confirmed single tap may open a context popup for what was hit. It also reveals the
        /// loadcase toggle button or postpones its hide.
        /// </summary>
        public void EvaluateTapEvent(MotionEvent ev)
        {
            IsHotSpotActivated(ev.GetX(), ev.GetY());
            ShowLoadcaseToggleButton();
        }

        public void EvaluateDoubleTap()
        {
            // Ignored while dragging or animating, so a double tap cannot start a second animation
            // over a running one.
            if (MotionEventInProgress || ZoomAnimationInProgress)
            {
                return;
            }
            ZoomAll();
        }

        /// <summary>
        /// Resolves a tap to a context popup. The tap is converted to world coordinates and
        /// compared first with HotSpots, then with the horizontal extent of HotBands. Failing both,
        /// it falls back to the first or last band, depending on which half of the visible region
        /// it lies in. A tap whose world Y exceeds 0.8 times the visible region's bottom world
        /// coordinate opens nothing.
        /// </summary>
        private void IsHotSpotActivated(float X, float Y)
        {
            if (MotionEventInProgress || ZoomAnimationInProgress)
            {
                return;
            }

            float WorldX = 0, WorldY = 0;
            ToWorldCoordinates(X, Y, out WorldX, out WorldY);
            RectF ViewRegion = VisibleScreenBounds();
            if (WorldY <= ViewRegion.Bottom * 0.8f)
            {
                // HotSpots are checked in the order DrawBeam added them: supports, spans, loads,
                // then diagrams. The first rectangle containing the point decides; a match of any
                // type not listed in the switch stops the search and leaves the decision to the
                // band check.
                foreach (Utility.HotRectF HotItem in HotSpots)
                {
                    if (HotItem.PointWithinBounds(WorldX, WorldY))
                    {
                        switch (HotItem.Type)
                        {
                            case Utility.HotRegions.Support:
                            case Utility.HotRegions.Span:
                            case Utility.HotRegions.Load:
                            case Utility.HotRegions.BMD:
                            case Utility.HotRegions.SFD:
                            case Utility.HotRegions.SuperImposedDiagrams:
                                // Screen coordinates go to the popup so it appears at the finger.
                                // The hot item carries the beam name and index string built in
                                // DrawBeam.
                                Database.Home.ShowContextPopupWindow((int)X, (int)Y, this, HotItem);
                                return;
                        }
                        break;
                    }
                }

                foreach (Utility.HotRectF HotBand in HotBands)
                {
                    // Only X is compared, so a tap above or below a span, outside any hot spot,
                    // still selects that span.
                    if (HotBand.PointWithinHorizontalBounds(WorldX))
                    {
                        Database.Home.ShowContextPopupWindow((int)X, (int)Y, this, HotBand);
                        return;
                    }
                }
                // No band matched horizontally, so the tap lies beyond the beam's ends. Taps left
                // of the visible centre pick the first span, all others the last.
                if (WorldX < ViewRegion.CenterX())
                {
                    Database.Home.ShowContextPopupWindow((int)X, (int)Y, this, HotBands[0]);
                    return;
                }

                Database.Home.ShowContextPopupWindow((int)X, (int)Y, this, HotBands[HotBands.Count - 1]);;
            }
        }

        /// <summary>
        /// Does nothing unless auto-hide is enabled. A hidden button is shown and a hide is posted
        /// after LoadcaseTogglerDelaySecs seconds. A visible button only sets DelayToggleHide, so
        /// the pending hide waits one more period.
        /// </summary>
        public void ShowLoadcaseToggleButton()
        {
            if (!Database.Settings.AutoHideLoadcaseToggler)
            {
                return;
            }

            if (Database.LoadcaseToggleButton.IsHidden)
            {
                Database.LoadcaseToggleButton.Show(true);
                // The delay is converted from seconds to the milliseconds PostDelayed expects; a
                // 3-second setting posts the hide 3000 ms later.
                HideToggleButtonHandler.PostDelayed(() => { HideLoadcaseToggleButton(); }, Database.Settings.LoadcaseTogglerDelaySecs * 1000);
            }
            else
            {
                DelayToggleHide = true;
            }
        }

        /// <summary>
        /// A Handler built without a Looper argument posts to the looper of the thread that
        /// constructs the view, so the delayed hides run on that thread.
        /// </summary>
        private Handler HideToggleButtonHandler = new Handler();

        /// <summary>
        /// Runs from the posted callback. If a tap set DelayToggleHide since the last post, the
        /// hide is postponed by another full delay and the flag cleared; otherwise the button
        /// hides. With a 3-second delay, a button shown at 0 s and tapped at 2 s is re-posted at 3
        /// s and hides at 6 s if no further tap arrives.
        /// </summary>
        public void HideLoadcaseToggleButton()
        {
            if (!Database.Settings.AutoHideLoadcaseToggler)
            {
                return;
            }

            if (DelayToggleHide)
            {
                HideToggleButtonHandler.PostDelayed(() => { HideLoadcaseToggleButton(); }, Database.Settings.LoadcaseTogglerDelaySecs * 1000);
                DelayToggleHide = false;
            }
            else
            {
                DelayToggleHide = false;
                Database.LoadcaseToggleButton.Hide(true);
            }
        }
        #endregion Touch.Events

        #region Visuals
        /// <summary>
        /// Forces the next frame to rebuild the cached drawing. It first discards analysis results
        /// when no loadcase holds an analysed result. It then optionally snaps pan and zoom back to
        /// the defaults and updates the analysis button.
        /// </summary>
        public void Refresh(bool ZoomAllDrawing = true)
        {
            if (!Beam.BeamLoadcases.ContainsAnalyzedLoadcase())
            {
                Beam.ClearAnalysis();
            }
            // An empty key cannot match CurrentRenderingKey. When not dragging, the next OnDraw
            // therefore empties RenderingList and redraws through DrawBeam.
            RenderingKey = "";
            Invalidate();

            if (ZoomAllDrawing)
            {
                ZoomAll(false);
            }
            Database.ContentHostFragment.UpdateAnalysisButton();
        }

        /// <summary>
        /// Returns pan and zoom to the defaults. Without animation it snaps; with animation it
        /// steps through ten frames ten milliseconds apart, interpolating from the current values.
        /// Being async void, the caller does not wait for the animation to finish.
        /// </summary>
        public async void ZoomAll(bool Animate = true)
        {
            if (!Animate)
            {
                PosX = 0;
                PosY = 0;
                ScaleFactor = 1;
                Invalidate();
                return;
            }

            // Ten steps at ten milliseconds each give an animation of roughly 100 ms plus drawing
            // time.
            int ZoomSteps = 10;
            int Delay = 10;

            float StartScaleFactor = ScaleFactor;
            float StartPosX = PosX;
            float StartPosY = PosY;
            float FinishScaleFactor = 1;
            float FinishPosX = 0;
            // In portrait, before analysis, the rest position is raised by 1/2.5 of the drawing
            // height. UpdateDrawingTransforms applies the same shift when PosX and PosY are both
            // zero, so the animation ends where a fresh view would start.
            float FinishPosY = !Beam.HasPerformedAnalysis && IsPotriatMode ? 0-(DrawingBounds.Height() / 2.5f) : 0;

            // Blocks touches and taps until the animation finishes; OnTouchEvent returns false
            // while this is set.
            ZoomAnimationInProgress = true;
            for (int i = 1; i <= ZoomSteps; i++)
            {
                PosX = Utility.Interpolate(i, ZoomSteps, 1, FinishPosX, StartPosX);
                PosY = Utility.Interpolate(i, ZoomSteps, 1, FinishPosY, StartPosY);
                ScaleFactor = Utility.Interpolate(i, ZoomSteps, 1, FinishScaleFactor, StartScaleFactor);
                Invalidate();
                // Each await returns control between steps so the frames requested by Invalidate
                // can be drawn.
                await System.Threading.Tasks.Task.Delay(Delay);
            }
            // The end values are written outright after the loop, so the view rests exactly on
            // them whatever the last interpolation step produced. Any drag flag left over from
            // before the animation is cleared too.
            ZoomAnimationInProgress = false;
            MotionEventInProgress = false;
            PosX = FinishPosX;
            PosY = FinishPosY;
            ScaleFactor = FinishScaleFactor;
            Invalidate();
        }

        /// <summary>
        /// Exports one PNG per loadcase into a new folder and reports each result on the optional
        /// progress dialog. The captures run on a separate task. The paths of successful captures
        /// are returned; an empty list means every capture failed.
        /// </summary>
        public async Task<List<string>> CaptureDrawingToFile(ProgressDialog Status = null)
        {
            List<string> CapturedFiles = new List<string>();
            string TempFile = "";
            DateTime CaptureTime = DateTime.Now;
            // Folders are created under the export folder: first one named from the capture date,
            // then inside it one named from the short time and the cleaned beam name. Exports on
            // the same day share the date folder.
            string FolderPath = Utility.CreateFolder(Database.ExportDiagramsFolder, Utility.DateToFileName(CaptureTime, "_", false, true, false), true);
            FolderPath = Utility.CreateFolder(FolderPath, CaptureTime.ToShortTimeString() + " | " + Utility.CleanFileName(Beam.Name, ""), true);

            // The task body captures every loadcase in order. Each private capture switches the
            // active loadcase for its render and switches back afterwards whenever one was active
            // before.
            Task CaptureTask = new Task(() =>
            {
                foreach (BeamAnalysisLibrary.Beam.Loadcase LoadCase in Beam.BeamLoadcases)
                {
                    // False leaves the time out of the file names, since the enclosing folder
                    // already carries it.
                    TempFile = CaptureDrawingToFile(FolderPath, LoadCase.Index, false);
                    // An empty path is how the private overload reports a failed capture.
                    // Successful files are also registered with the gallery.
                    if (!string.IsNullOrEmpty(TempFile))
                    {
                        CapturedFiles.Add(TempFile);
                        if (Status != null)
                        {
                            Utility.UpdateProgressDialogMessage(Database.Home, Status, Beam.Name + " (" + LoadCase.Title + ") Drawing Captured!");
                        }
                        Utility.AddMediaFileToGallery(Database.Home, TempFile);
                    }
                    else if (Status != null)
                    {
                        Utility.UpdateProgressDialogMessage(Database.Home, Status, Beam.Name + " (" + LoadCase.Title + ") Drawing Capture Failed!");
                    }
                }
            });
            CaptureTask.Start();
            // Waiting here holds back the summary message until every loadcase has been tried.
            await CaptureTask;

            if (Status != null)
            {
                // One summary message: success if at least one file was written.
                Utility.UpdateProgressDialogMessage(Database.Home, Status, CapturedFiles.Count > 0 ? "Diagram(s) Exported!" : "Diagram Export Failed!");
            }
            return CapturedFiles;
        }

        /// <summary>
        /// Captures a single loadcase, the active one when the index is -1, into a dated folder,
        /// with the time prefixed to the file name.
        /// </summary>
        public string CaptureDrawingToFile(int LoadcaseIndex = -1)
        {
            string FolderPath = Utility.CreateFolder(Database.ExportDiagramsFolder, Utility.DateToFileName(DateTime.Now, "_", false, true, false), true);
            return CaptureDrawingToFile(FolderPath, LoadcaseIndex, true);
        }

        /// <summary>
        /// Renders one loadcase into an offscreen bitmap and writes it as a PNG. Pan, zoom, view
        /// bounds, final bounds and the active loadcase are saved first and restored afterwards,
        /// even when rendering fails. The cache is emptied at the end because the export pass
        /// filled it with primitives laid out for the image. Returns the file path, or an empty
        /// string on any exception.
        /// </summary>
        private string CaptureDrawingToFile(string FolderPath, int LoadcaseIndex = -1, bool AddTimeStamp = true)
        {
            IsExportingDrawings = true;
            int MaxImageSize = 5000;
            int OriginalLoadcaseIndex = -1;
            float OriginalPosX = PosX;
            float OriginalPosY = PosY;
            float OriginalScaleFactor = ScaleFactor;
            RectF OriginalViewBounds = new RectF(0, 0, ViewBounds.Width(), ViewBounds.Height());
            RectF OriginalDrawingBounds = new RectF(FinalDrawingBounds.Left, FinalDrawingBounds.Top, FinalDrawingBounds.Right, FinalDrawingBounds.Bottom);
            // Ratio of the shorter view side to the longer one, never above 1; a 1080 by 1920 view
            // gives 0.5625.
            float AspectRatio = ViewBounds.Width() < ViewBounds.Height() ? ViewBounds.Width() / ViewBounds.Height() : ViewBounds.Height() / ViewBounds.Width();
            float ImageWidth = 0;
            float ImageHeight = 0;

            // A drawing wider than tall takes the view's longer side as its width, a taller one
            // the shorter side. In both cases the height comes from Utility.Proportions on
            // BaseSize, the view width and the drawing height, and both sides are multiplied by
            // the export scale setting.
            if (FinalDrawingBounds.Width() > FinalDrawingBounds.Height())
            {
                ImageWidth = Database.Settings.ExportScaleFactor * (ViewBounds.Width() > ViewBounds.Height() ? ViewBounds.Width() : ViewBounds.Height());
                ImageHeight = Database.Settings.ExportScaleFactor * Utility.Proportions(BaseSize, ViewBounds.Width(), FinalDrawingBounds.Height());
            }
            else
            {
                ImageWidth = Database.Settings.ExportScaleFactor * (ViewBounds.Width() < ViewBounds.Height() ? ViewBounds.Width() : ViewBounds.Height());
                ImageHeight = Database.Settings.ExportScaleFactor * Utility.Proportions(BaseSize, ViewBounds.Width(), FinalDrawingBounds.Height());
            }

            // If either side exceeds 5000 pixels, the width becomes 5000 and the height 5000 times
            // the view's aspect ratio. With 0.5625 that is 2812.5, which the cast in CreateBitmap
            // truncates to 2812.
            if (ImageWidth > MaxImageSize || ImageHeight > MaxImageSize)
            {
                ImageWidth = MaxImageSize;
                ImageHeight = ImageWidth * AspectRatio;
            }

            // An index of -1 means the active loadcase. If there is none, the title stays empty
            // and the file is named after the beam alone.
            if (LoadcaseIndex == -1 && Beam.BeamLoadcases.ActiveLoadcase != null)
            {
                LoadcaseIndex = Beam.BeamLoadcases.ActiveLoadcase.Index;
            }

            string LoadcaseTitle = "";
            if (LoadcaseIndex != -1)
            {
                LoadcaseTitle = Beam.BeamLoadcases[LoadcaseIndex].Title;
            }

            string FileName = Utility.CleanFileName(Beam.Name + (LoadcaseTitle != "" ? "_" + LoadcaseTitle : ""), "");
            // The file name is the cleaned "beam_loadcase" string, optionally prefixed with the
            // short time and a separator, with a png extension.
            string FilePath = Utility.CreateFile(FolderPath, (AddTimeStamp ? DateTime.Now.ToShortTimeString() + " | " : "") + FileName, "png");

            try
            {
                // ARGB_8888 uses four bytes per pixel, so a 5000 by 2812 image needs about 56 MB;
                // a failure here lands in the catch below.
                Bitmap Image = Bitmap.CreateBitmap((int)ImageWidth, (int)ImageHeight, Bitmap.Config.Argb8888);
                Canvas ImageCanvas = new Canvas(Image);

                if (Beam.BeamLoadcases.ActiveLoadcase != null)
                {
                    // Remembered so the view's own loadcase can be restored after the export
                    // switches it.
                    OriginalLoadcaseIndex = Beam.BeamLoadcases.ActiveLoadcase.Index;
                }

                if (LoadcaseIndex != -1)
                {
                    // The drawing code reads the active loadcase, so the requested one is made
                    // active for the duration of the render.
                    Beam.BeamLoadcases.ActiveLoadcase = Beam.BeamLoadcases[LoadcaseIndex];
                }

                // The export shows the whole drawing at the fitted scale, independent of the
                // user's current pan and zoom.
                PosX = 0;
                PosY = 0;
                ScaleFactor = 1;

                // Forces a reset with the image rectangle as the view bounds. This re-measures the
                // drawing and recomputes the fit scale, StartX and StartY for the bitmap. It also
                // overwrites ViewBounds, which is restored below.
                UpdateDrawingTransforms(ref ImageCanvas, new RectF(0, 0, ImageWidth, ImageHeight), true);
                // A new bitmap starts fully transparent, so the background colour is painted
                // first.
                ImageCanvas.DrawPaint(BackgroundPaint);

                if (Database.Settings.GRID_TYPE != Database.ApplicationSettings.GridTypes.None)
                {
                    DrawGridLines(ref ImageCanvas, StartX, StartY);
                }

                // This pass also adds its primitives, laid out for the image, to RenderingList.
                // They are removed below so the screen does not replay them.
                DrawBeam(ref FinalDrawingBounds, ref ImageCanvas, StartX, StartY);

                using (System.IO.FileStream ImageStream = new System.IO.FileStream(FilePath, System.IO.FileMode.OpenOrCreate))
                {
                    // The quality value is ignored for PNG, which is lossless.
                    Image.Compress(Bitmap.CompressFormat.Png, 100, ImageStream);
                    ImageStream.Flush();
                    ImageStream.Close();
                }

                ImageCanvas.Dispose();
                Image.Dispose();
                // Forces a collection after disposing the bitmap to release its memory before the
                // next loadcase of a multi-capture export.
                GC.Collect();
            }
            catch
            {
                // Any failure while allocating, drawing or writing yields an empty path, which
                // callers treat as a failed capture. The state restore below still runs.
                FilePath = "";
            }

            PosX = OriginalPosX;
            PosY = OriginalPosY;
            ScaleFactor = OriginalScaleFactor;
            // ViewBounds and FinalDrawingBounds are restored from the copies taken at the start,
            // because the export transform replaced them with image-sized values.
            ViewBounds = OriginalViewBounds;
            FinalDrawingBounds = OriginalDrawingBounds;

            if (OriginalLoadcaseIndex != -1)
            {
                Beam.BeamLoadcases.ActiveLoadcase = Beam.BeamLoadcases[OriginalLoadcaseIndex];
            }

            // Emptying the cache makes the next OnDraw rebuild it for the screen, using the
            // restored view state and loadcase.
            RenderingList.RemoveAll();
            IsExportingDrawings = false;
            return FilePath;
        }

        /// <summary>
        /// Per frame, in order: reload colours if needed, discard the cache if its key is stale
        /// (checked only when not dragging), apply the transforms, and draw the grid. It then
        /// either replays the cache, or rebuilds it through DrawBeam and records the new key.
        /// </summary>
        protected override void OnDraw(Canvas DrawingCanvas)
        {
            base.OnDraw(DrawingCanvas);
            if (Beam == null)
            {
                return;
            }
            // Save and Restore bracket the transforms so they do not accumulate across frames.
            DrawingCanvas.Save();

            UpdateColors();

            // During a drag the key check is skipped entirely, so frames reuse whatever is cached
            // and stay cheap.
            if (!MotionEventInProgress)
            {
                // IsRenderingListValid also refreshes BaseSize, AverageSpanLength and the
                // orientation flag, which the rebuild below depends on.
                if (!IsRenderingListValid())
                {
                    RenderingList.RemoveAll();
                }
            }

            // Reset is passed only when the cache is empty, so the drawing is re-measured and the
            // fit scale recomputed only on frames that rebuild. Replay frames keep the stored
            // translation and scale, so cached coordinates stay valid.
            UpdateDrawingTransforms(ref DrawingCanvas, RenderingList.Count > 0 ? false : true);

            // Setting the view background every frame picks up any colour change loaded by
            // UpdateColors.
            SetBackgroundColor(BackgroundPaint.Color);

            if (Database.Settings.GRID_TYPE != Database.ApplicationSettings.GridTypes.None)
            {
                // Grid lines depend on the visible region, so they are drawn fresh every frame
                // rather than cached.
                DrawGridLines(ref DrawingCanvas, StartX, StartY);
            }

            if (RenderingList.Count > 0)
            {
                // Replays cached primitives with visibility culling instead of recomputing the
                // beam.
                RenderDrawings(ref DrawingCanvas);
            }
            else
            {
                // Rebuild: DrawBeam draws and caches each primitive, rebuilds the hot spots and
                // updates FinalDrawingBounds.
                DrawBeam(ref FinalDrawingBounds, ref DrawingCanvas, StartX, StartY);
                // Recording the key after the rebuild lets later frames replay the cache until
                // something in the key changes.
                RenderingKey = CurrentRenderingKey();
            }

            // Stores the view state on the beam as "PosX|PosY|ScaleFactor", for example
            // "0|-3.2|1".
            Beam.Tag = PosX + "|" + PosY + "|" + ScaleFactor;
            DrawingCanvas.Restore();
        }

        /// <summary>
        /// Uses the whole canvas as the view bounds.
        /// </summary>
        private void UpdateDrawingTransforms(ref Canvas DrawingCanvas, bool Reset = true)
        {
            UpdateDrawingTransforms(ref DrawingCanvas, new RectF(0, 0, DrawingCanvas.Width, DrawingCanvas.Height), Reset);
        }

        /// <summary>
        /// Sets up the canvas transform stack: translate to the view centre, apply the fit scale,
        /// then the user pan and zoom. On a reset it first measures the drawing and re-centres its
        /// bounds on the origin. It then recomputes StartX, StartY, the centre translation and the
        /// fit scale; without a reset the stored values are reused. Stroke widths are rescaled last
        /// so lines keep a similar on-screen weight.
        /// </summary>
        private void UpdateDrawingTransforms(ref Canvas DrawingCanvas, RectF UseViewBounds, bool Reset = true)
        {
            if (Reset)
            {
                // Shorter canvas side in pixels, used later when converting drags into pan
                // offsets.
                ScaleSize = DrawingCanvas.Height > DrawingCanvas.Width ? DrawingCanvas.Width : DrawingCanvas.Height;

                //Critical Parameters
                DrawingBounds = FindDrawingBounds();
                // If the measured bounds are invalid, the analysis results are cleared, the
                // analysis button updated and the drawing measured again.
                if (Utility.IsBoundsInvalid(DrawingBounds))
                {
                    //Clean up invalid analysis - limited 
                    Beam.ClearAnalysis();
                    Database.ContentHostFragment.UpdateAnalysisButton();
                    DrawingBounds = FindDrawingBounds();
                }
                ViewBounds = UseViewBounds;
                // The measuring pass drew the beam with its left end at 0,0, so the bounds' left
                // and top give the shift that moves the drawing's centre to the origin. Bounds
                // from (-0.5, -2) to (9.5, 8) give a 10 by 10 box, StartX = -5 + 0.5 = -4.5 and
                // StartY = -5 - (-2) = -3. Redrawn from (-4.5, -3), the same drawing spans -5 to 5
                // on both axes.
                float DisplacementX = -DrawingBounds.Left;
                float DisplacementY = DrawingBounds.Top;

                float HalfDrawingWidth = DrawingBounds.Width() / 2;
                float HalfDrawingHeight = DrawingBounds.Height() / 2;

                // DrawingBounds now describes that centred box. Its centre is the origin, so the
                // scale pivots below coincide with world (0,0).
                DrawingBounds = new RectF(0 - HalfDrawingWidth, 0 - HalfDrawingHeight, HalfDrawingWidth, HalfDrawingHeight);

                StartX = 0 - HalfDrawingWidth + DisplacementX;
                StartY = 0 - HalfDrawingHeight - DisplacementY; //Spans are drawn directly downwards (so don't invert)

                //Primary Translation
                PrimaryTranslationX = ViewBounds.Width() / 2;
                // With the X half above, this moves the canvas origin to the centre of the view;
                // ToWorldCoordinates subtracts the same half sizes.
                PrimaryTranslationY = ViewBounds.Height() / 2;

                //Primary Zoom
                float FinalDrawingBoundsScale = 5;
                // The drawing's bounds are resized by Utility.ResizeBounds with 5 before fitting.
                // The smaller of the horizontal and vertical ratios wins so the whole box fits
                // both ways: a 1080 by 1920 view and a 12 by 12 box give ratios 90 and 160, so 90.
                RectF BoundsResized = Utility.ResizeBounds(DrawingBounds, FinalDrawingBoundsScale);
                float ScaleX = ViewBounds.Width() / BoundsResized.Width();
                float ScaleY = ViewBounds.Height() / BoundsResized.Height();
                PrimaryScaleFactor = ScaleX < ScaleY ? ScaleX : ScaleY;
            }

            //So now, just do the transforms
            DrawingCanvas.Translate(PrimaryTranslationX, PrimaryTranslationY);
            // The fit scale pivots on the centred drawing, which is the world origin.
            DrawingCanvas.Scale(PrimaryScaleFactor, PrimaryScaleFactor, DrawingBounds.CenterX(), DrawingBounds.CenterY());

            // In portrait, before any analysis, a drawing at the default pan is lifted by 1/2.5 of
            // its height. Writing into PosY makes the shift persist, so it is applied once and
            // later frames see a non-zero PosY.
            if (PosX == 0 && PosY == 0 && !Beam.HasPerformedAnalysis && IsPotriatMode)
            {
                PosY -= (DrawingBounds.Height() / 2.5f);
            }

            DrawingCanvas.Translate(PosX, PosY);
            // The zoom pivots on the drawing centre offset by minus the pan. The combined
            // transform then maps a world point w to centre + PrimaryScaleFactor × ScaleFactor ×
            // (w + Pos), the exact form ToWorldCoordinates and ToScreenCoordinates rely on.
            DrawingCanvas.Scale(ScaleFactor, ScaleFactor, DrawingBounds.CenterX() - PosX, DrawingBounds.CenterY() - PosY);

            //Update Line Widths for Visual Aesthetics
            float RatioParam = Utility.Proportions(139.43f, 1, PrimaryScaleFactor);
            // RatioParam comes from Utility.Proportions of 139.43, 1 and PrimaryScaleFactor, then
            // Utility.FitInRange with bounds 0.75 and 75. The base widths are divided by it so
            // stroke weight follows the fit scale instead of the beam's size.
            RatioParam = Utility.FitInRange(0.75f, 75, RatioParam);

            OutlinePen.StrokeWidth = (0.025f / RatioParam);
            LoadPen.StrokeWidth = (0.025f / RatioParam);
            PlotPen.StrokeWidth = (0.0125f / RatioParam);

            // Axis, grid and dimension widths are also divided by ScaleFactor, so these thin lines
            // stay equally thin on screen as the user zooms in. Outlines, loads and plots thicken
            // with zoom.
            AxisPen.StrokeWidth = (0.0125f / (RatioParam * ScaleFactor));
            GridPen.StrokeWidth = (0.0125f / (RatioParam * ScaleFactor));
            DimensionPen.StrokeWidth = (0.0125f / (RatioParam * ScaleFactor));
        }

        /// <summary>
        /// The cache is valid only if nothing in the rendering key has changed since it was built.
        /// Computing the key has side effects, described at CurrentRenderingKey.
        /// </summary>
        private bool IsRenderingListValid()
        {
            if (CurrentRenderingKey() == RenderingKey)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the cache key from orientation, beam size, the active loadcase's analysed flag
        /// and title, the BMD and SFD switches, and PLOT_ALL. It also refreshes IsPotriatMode,
        /// BaseSize and AverageSpanLength, keeping those fields current. Changes not reflected in
        /// the key, such as edited load values, only show after Refresh clears RenderingKey or the
        /// list is emptied.
        /// </summary>
        private string CurrentRenderingKey()
        {
            string LoadcaseTitle = "";
            bool IsNotAnalyzed = false;

            IsPotriatMode = Utility.IsPotriatMode(Database.Home);

            decimal BaseSize = 0;
            decimal TotalSupportWidth = 0;
            decimal TotalSegmentLength = 0;
            decimal SmallestSegmentLength = 0;
            decimal LargestSegmentLength = 0;
            // Only the base size and the total segment length are kept; the smallest and largest
            // segment lengths are read and discarded.
            Beam.BeamSpanInformation(out BaseSize, out TotalSegmentLength, out SmallestSegmentLength, out LargestSegmentLength);
            FindCurrentLoadcaseParameters(out LoadcaseTitle, out IsNotAnalyzed);
            this.BaseSize = (float)BaseSize;
            this.AverageSpanLength = (float)TotalSegmentLength;

            // The values are concatenated as text. A landscape view of a beam with base size 12,
            // analysed loadcase "Dead", BMD on, SFD off and PLOT_ALL off gives
            // "False12TrueDeadTrueFalseFalse".
            string Key = IsPotriatMode + "" + this.BaseSize + IsNotAnalyzed + LoadcaseTitle + Database.Settings.DRAWING_SHOW_BMD + Database.Settings.DRAWING_SHOW_SFD + PLOT_ALL;
            return Key;
        }

        /// <summary>
        /// Replays cached primitives, drawing only those visible in the current world region. Text
        /// items fall back to DrawTiny with the outline pen when TextTooSmall reports labels would
        /// be unreadable. During a drag or zoom animation with more than PrimitiveRenderingLimit
        /// items, only high-priority items are drawn, and the pass stops after RenderTimeOut
        /// milliseconds. Otherwise high- then low-priority items are drawn in full.
        /// </summary>
        private void RenderDrawings(ref Canvas DrawingCanvas)
        {
            RectF RenderingBounds = VisibleScreenBounds();
            bool TextToSmall = TextTooSmall();
            // Combined on-screen scale divided by 100, used by tiny-text mode; a zoom of 2 over a
            // fit scale of 90 gives 1.8.
            float TinyScale = (ScaleFactor * PrimaryScaleFactor) / 100;

            // The reduced pass applies only while moving and only when the cache is large; smaller
            // drawings are replayed in full even mid-drag.
            if ((MotionEventInProgress || ZoomAnimationInProgress) && RenderingList.Count > PrimitiveRenderingLimit)
            {
                // The time budget starts here and is checked before each item. A slow frame stops
                // part way and leaves later items undrawn until motion ends.
                RenderingStartTime = DateTime.Now;
                foreach (Utility.IDrawing Item in RenderingList.HighPriorityDrawings)
                {
                    if (RenderingOutOfTime())
                    {
                        return;
                    }
                    if (Item.IsVisible(RenderingBounds))
                    {
                        if (Item.Type() == Utility.DrawingTypes.Text)
                        {
                            if (!TextToSmall)
                            {
                                Item.Draw(DrawingCanvas, RenderingPaint[(RenderingPaints)Item.PenID], ScaleFactor);
                            }
                            else
                            {
                                ((Utility.TextF)Item).DrawTiny(ref DrawingCanvas, TinyScale, OutlinePen);
                            }
                        }
                        else
                        {
                            Item.Draw(DrawingCanvas, RenderingPaint[(RenderingPaints)Item.PenID], ScaleFactor);
                        }
                    }
                }
            }
            else
            {
                // Full pass: all high-priority items first, then the low-priority ones such as
                // node markers, dimensions and scale marks, which therefore draw over the former.
                foreach (Utility.IDrawing Item in RenderingList.HighPriorityDrawings)
                {
                    if (Item.IsVisible(RenderingBounds))
                    {
                        if (Item.Type() == Utility.DrawingTypes.Text)
                        {
                            if (!TextToSmall)
                            {
                                Item.Draw(DrawingCanvas, RenderingPaint[(RenderingPaints)Item.PenID], ScaleFactor);
                            }
                            else
                            {
                                ((Utility.TextF)Item).DrawTiny(ref DrawingCanvas, TinyScale, OutlinePen);
                            }
                        }
                        else
                        {
                            Item.Draw(DrawingCanvas, RenderingPaint[(RenderingPaints)Item.PenID], ScaleFactor);
                        }                        
                    }
                }
                // Low-priority items are reached only in the full pass, so they disappear during
                // large-cache motion.
                foreach (Utility.IDrawing Item in RenderingList.LowPriorityDrawings)
                {
                    if (Item.IsVisible(RenderingBounds))
                    {
                        if (Item.Type() == Utility.DrawingTypes.Text)
                        {
                            if (!TextToSmall)
                            {
                                Item.Draw(DrawingCanvas, RenderingPaint[(RenderingPaints)Item.PenID], ScaleFactor);
                            }
                            else
                            {
                                ((Utility.TextF)Item).DrawTiny(ref DrawingCanvas, TinyScale, OutlinePen);
                            }
                        }
                        else
                        {
                            Item.Draw(DrawingCanvas, RenderingPaint[(RenderingPaints)Item.PenID], ScaleFactor);
                        } 
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Elapsed time since RenderingStartTime, measured with DateTime.Now. At or beyond 100 ms
        /// the reduced pass gives up.
        /// </summary>
        private bool RenderingOutOfTime()
        {
            RenderingDuration = DateTime.Now - RenderingStartTime;
            if (RenderingDuration.TotalMilliseconds >= RenderTimeOut )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reloads every pen colour except PlotPen's from the settings, but only when the settings'
        /// colour key differs from the one last applied. PlotPen takes loadcase colours instead.
        /// </summary>
        private void UpdateColors()
        {
            if (LastColorKey != Database.Settings.ColorKey())
            {
                BackgroundPaint.Color = Database.Settings.BackgroundColor;

                OutlinePen.Color = Database.Settings.OutlineColor;
                DimensionPen.Color = Database.Settings.DimensionColor;
                AxisPen.Color = Database.Settings.AxisColor;
                GridPen.Color = Database.Settings.GridColor;
                LoadPen.Color = Database.Settings.LoadColor;
                TextPen.Color = Database.Settings.TextColor;

                LastColorKey = Database.Settings.ColorKey();
            }
        }

        /// <summary>
        /// Chooses the symbol sizes for this pass. With autosizing off they are fixed values from
        /// the settings. With it on, each default goes through Utility.Proportions against a
        /// reference of 5 and AverageSpanLength, then Utility.FitInRange with its own bounds. Plot
        /// spacing and text size are set in both cases.
        /// </summary>
        private void EvaluateDrawingSizes(float AverageSpanLength)
        {
            if (!Database.Settings.DRAWING_AUTOSIZE)
            {
                //Just use the user settings for consistent rendering
                USE_SUPPORT_SIZE = Database.Settings.DRAWING_SUPPORT_SIZE;
                USE_PLOT_SIZE = Database.Settings.DRAWING_PLOT_SIZE;
                USE_PLOT_DROP = Database.Settings.DRAWING_PLOT_DROP;
                USE_NODE_SIZE = Database.Settings.DRAWING_NODE_SIZE;
                USE_UDL_SIZE = Database.Settings.DRAWING_UDL_SIZE;
                USE_SPOTLOAD_SIZE = Database.Settings.DRAWING_SPOTLOAD_SIZE;
                USE_DIM_SIZE = Database.Settings.DRAWING_DIM_SIZE;
                USE_DIM_DROP = Database.Settings.DRAWING_DIM_SIZE;
            }
            else
            {
                USE_SUPPORT_SIZE = Utility.FitInRange(0.1f, 2.0f, Utility.Proportions(5, 1.0f, AverageSpanLength));
                USE_PLOT_SIZE = Utility.FitInRange(0.25f, 2.5f, Utility.Proportions(5, 1.25f, AverageSpanLength));
                USE_PLOT_DROP = Utility.FitInRange(0.5f, 5.0f, Utility.Proportions(5, 2.0f, AverageSpanLength));
                USE_NODE_SIZE = Utility.FitInRange(0.02f, 0.25f, Utility.Proportions(5, 0.1f, AverageSpanLength));
                USE_UDL_SIZE = Utility.FitInRange(0.25f, 2.0f, Utility.Proportions(5, 1.0f, AverageSpanLength));
                USE_SPOTLOAD_SIZE = Utility.FitInRange(0.25f, 2.0f, Utility.Proportions(5, 1.0f, AverageSpanLength));
                USE_DIM_SIZE = Utility.FitInRange(0.1f, 1.0f, Utility.Proportions(5, 0.5f, AverageSpanLength));
                USE_DIM_DROP = Utility.FitInRange(0.2f, 5.0f, Utility.Proportions(5, 2.5f, AverageSpanLength));
            }

            //Not dependent on any constraints - not worth checking!
            USE_PLOT_SPACING = Database.Settings.DRAWING_PLOT_SPACING;

            // Plot spacing is reduced so at least five steps fit across AverageSpanLength. With a
            // length of 1 and a setting of 0.25 only 4 steps fit, so the spacing becomes 0.2.
            if (AverageSpanLength / USE_PLOT_SPACING < 5)
            {
                USE_PLOT_SPACING = AverageSpanLength / 5;
            }

            // Text size comes from the span length, bounded between 0.025 and 0.5, even when the
            // other sizes come from fixed settings.
            USE_TEXT_SIZE = Utility.FitInRange(0.025f, 0.5f, Utility.Proportions(5, 0.25f, AverageSpanLength));
        }

        /// <summary>
        /// Draws grid lines across the visible world region at the configured spacings. The lines
        /// are aligned to X, Y (the beam origin) rather than to the screen, so the grid moves with
        /// the drawing as it pans. They are stroked directly, never cached.
        /// </summary>
        private void DrawGridLines(ref Canvas DrawingCanvas, float X, float Y)
        {
            try
            {
                float SnapGridX = Database.Settings.GRID_XSPACING;
                float SnapGridY = Database.Settings.GRID_YSPACING;

                var DrawingBounds = VisibleScreenBounds();
                float RenderingX = 0;
                float RenderingY = 0;
                long XLines = 0;
                long YLines = 0;

                float LocalX = 0;
                float LocalY = 0;

                if (Database.Settings.GRID_TYPE == Database.ApplicationSettings.GridTypes.Vertical || Database.Settings.GRID_TYPE == Database.ApplicationSettings.GridTypes.Both)
                {
                    // The first line is placed a whole number of spacings from X toward the
                    // visible left edge, minus one spacing; the loop starting at i = 1 adds that
                    // spacing back. One more line is drawn than whole spacings fit across the
                    // width, so the far edge is covered.
                    RenderingX = (X + (SnapGridX * Utility.WholeNumber((decimal)((DrawingBounds.Left - X) / SnapGridX), 6))) - SnapGridX;
                    XLines = Utility.WholeNumber((decimal)(DrawingBounds.Width() / SnapGridX), 6) + 1;
                    for (int i = 1; i <= XLines; i++)
                    {
                        LocalX = RenderingX + (i * SnapGridX);
                        DrawingCanvas.DrawLine(LocalX, DrawingBounds.Bottom, LocalX, DrawingBounds.Top, GridPen);
                    }
                }

                if (Database.Settings.GRID_TYPE == Database.ApplicationSettings.GridTypes.Horizontal || Database.Settings.GRID_TYPE == Database.ApplicationSettings.GridTypes.Both)
                {
                    RenderingY = (Y + (SnapGridY * Utility.WholeNumber((decimal)((DrawingBounds.Top - Y) / SnapGridY), 6))) - SnapGridY;
                    YLines = Utility.WholeNumber((decimal)(DrawingBounds.Height() / SnapGridY), 6) + 1;
                    for (int i = 1; i <= YLines; i++)
                    {
                        LocalY = RenderingY + (i * SnapGridY);
                        DrawingCanvas.DrawLine(DrawingBounds.Left, LocalY, DrawingBounds.Right, LocalY, GridPen);
                    }
                }

            }
            catch
            {
                // A zero spacing makes the division infinite and the decimal cast throw. The empty
                // catch then skips the rest of the grid and lets the frame continue.
                ;
            }
        }

        /// <summary>
        /// Builds the whole drawing from X, Y, the beam's left end. In order: spans and supports
        /// with optional reactions, the active loadcase's loads, node markers, load dimensions,
        /// span dimensions, deflection, BMD, SFD and the title. It serves both measuring and real
        /// passes, accumulating every part into FinalBounds and refilling HotSpots and HotBands.
        /// Parts are stacked downwards using the symbol sizes chosen at the start.
        /// </summary>
        private void DrawBeam(ref RectF FinalBounds, ref Canvas DrawingCanvas, float X, float Y)
        {
            float StartPointX = X;
            float EndPointX = 0;
            float SegmentX = 0;
            float SegmentY = 0;
            decimal EffectiveSpan = 0;
            float PartialLoadDimensionPosX = 0;
            float PartialLoadDimensionPosY = 0;

            bool OverlappingLoad = false;
            BeamAnalysisLibrary.Beam.Loadcase LoadCase = null;
            BeamAnalysisLibrary.Reaction SupportReaction = null;
            RectF Bounds = new RectF();
            RectF LeftBounds = null;
            RectF RightBounds = null;
            // Padding value handed to Utility.ResizeBounds when turning support shapes into tap
            // targets.
            float Adjustment = 20;

            Units Units = Database.Settings.GetQuantityFormatter();

            // Everything measured in this pass starts from empty state, so values from a previous
            // pass cannot leak in.
            FinalBounds = new RectF();
            DimensionShift = 0;
            EvaluateDrawingSizes(AverageSpanLength);

            HotSpots.Clear();
            HotBands.Clear();

            // Reactions are labelled only when the setting is on and the active loadcase has
            // results. Otherwise LoadCase stays null, which makes each support helper skip its
            // labels.
            if (Database.Settings.DRAWING_SHOW_SUPPORT_RXNS && Beam.BeamLoadcases.ActiveLoadcase != null && Beam.BeamLoadcases.ActiveLoadcase.Analysis.IsAnalyzed)
            {
                LoadCase = Beam.BeamLoadcases.ActiveLoadcase;
            }

            // Superimposed diagrams need at least two analysed loadcase titles, so PLOT_ALL is
            // switched off otherwise. It is also switched off for a mobile beam.
            if(Beam.IsMobile || !Beam.HasPerformedAnalysis || Beam.BeamLoadcases.AnalyzedLoadcaseTitles().Count <= 1 )
            {
                PLOT_ALL = false;
            }


            // Beam segments are indexed from 1 up to Count.
            for (int iSegment = 1; iSegment <= Beam.BeamSegments.Count; iSegment++)
            {
                //Effective Span Length
                EffectiveSpan += Beam.BeamSegments[iSegment].Length;

                // EffectiveSpan, summed just above, is a running total of span lengths. After the
                // loop it is the beam length used for load dimensions and the title width.
                EndPointX = StartPointX + (float)Beam.BeamSegments[iSegment].Length;

                if (!IsFindingBounds)
                {
                    // The span itself is a pen-1 (outline) line along Y, drawn and cached in one
                    // call.
                    RenderingList.Add(StartPointX, Y, EndPointX, Y, 1, Utility.DrawingGrades.High ).Draw(DrawingCanvas, OutlinePen);
                }

                // Both span ends enter the bounds even when the span has no support symbols.
                FinalBounds = Utility.UpdateBounds(FinalBounds, StartPointX, Y);
                FinalBounds = Utility.UpdateBounds(FinalBounds, EndPointX, Y);
                LeftBounds = null;
                RightBounds = null;
                // Only the first span draws a support at its left end, while every span draws the
                // support at its right end. An interior support shared by two spans is therefore
                // drawn once. A free end draws nothing.
                Adjustment = 20; 

                //Draw Supports - Minimum of 2 supports
                if (iSegment == 1 && Beam.BeamSegments[iSegment].LeftEnd.Type != BeamAnalysisLibrary.Beam.Segment.EndTypes.Free)
                {
                    if (LoadCase != null)
                    {
                        // The reaction is looked up by the support's position on the beam.
                        SupportReaction = LoadCase.Analysis.Reactions.GetReactionAtPoint(Beam.BeamSegments[iSegment].StartPoint);
                    }
                    else
                    {
                        SupportReaction = null;
                    }

                    switch (Beam.BeamSegments[iSegment].LeftEnd.Type)
                    {
                        case BeamAnalysisLibrary.Beam.Segment.EndTypes.Fixed:
                            // Angle 270 turns the fixed wall upright at the left end with its
                            // tails down. The right end uses 90 with tails up, mirroring it.
                            DrawFixedSupport(ref FinalBounds, ref Bounds, ref DrawingCanvas, StartPointX, Y, USE_SUPPORT_SIZE, 270f, TailsDown: true, SupportReaction: SupportReaction);
                            break;
                        case BeamAnalysisLibrary.Beam.Segment.EndTypes.Pinned:
                            DrawPinSupport(ref FinalBounds, ref Bounds, ref DrawingCanvas, StartPointX, Y, USE_SUPPORT_SIZE, 180, SupportReaction);
                            break;
                        case BeamAnalysisLibrary.Beam.Segment.EndTypes.Roller:
                            DrawRollerSupport(ref FinalBounds, ref Bounds, ref DrawingCanvas, StartPointX, Y, USE_SUPPORT_SIZE, 180, SupportReaction);
                            break;
                    }

                    // LeftBounds is the padded support box. Its right edge later trims the start
                    // of this span's hot band, so a tap on the support does not also count as the
                    // span.
                    LeftBounds = Utility.ResizeBounds(Bounds, Adjustment, 20);
                    // The tap data is "beam name|support index", the index found by the support's
                    // position.
                    HotSpots.Add(new Utility.HotRectF(Utility.HotRegions.Support, Bounds, Beam.Name + "|" + Beam.BeamSupports.SupportAtPoint(Beam.BeamSegments[iSegment].StartPoint).Index));
                }
                if (Beam.BeamSegments[iSegment].RightEnd.Type != BeamAnalysisLibrary.Beam.Segment.EndTypes.Free)
                {
                    if (LoadCase != null)
                    {
                        SupportReaction = LoadCase.Analysis.Reactions.GetReactionAtPoint(Beam.BeamSegments[iSegment].EndPoint);
                    }
                    else
                    {
                        SupportReaction = null;
                    }
                    switch (Beam.BeamSegments[iSegment].RightEnd.Type)
                    {
                        case BeamAnalysisLibrary.Beam.Segment.EndTypes.Fixed:
                            DrawFixedSupport(ref FinalBounds, ref Bounds, ref DrawingCanvas, EndPointX, Y, USE_SUPPORT_SIZE, 90f, TailsDown: false, SupportReaction: SupportReaction);
                            break;
                        case BeamAnalysisLibrary.Beam.Segment.EndTypes.Pinned:
                            DrawPinSupport(ref FinalBounds, ref Bounds, ref DrawingCanvas, EndPointX, Y, USE_SUPPORT_SIZE, 180, SupportReaction);
                            break;
                        case BeamAnalysisLibrary.Beam.Segment.EndTypes.Roller:
                            DrawRollerSupport(ref FinalBounds, ref Bounds, ref DrawingCanvas, EndPointX, Y, USE_SUPPORT_SIZE, 180, SupportReaction);
                            break;
                    }

                    // The right support's box is padded the same way before it becomes a hot spot.
                    Bounds = Utility.ResizeBounds(Bounds, Adjustment, 20);
                    HotSpots.Add(new Utility.HotRectF(Utility.HotRegions.Support, Bounds, Beam.Name + "|" + Beam.BeamSupports.SupportAtPoint(Beam.BeamSegments[iSegment].EndPoint).Index));
                }

                
                // SegmentX and SegmentY hold the left and right X of the span's band. They start
                // at the span ends and are trimmed by any padded support box.
                SegmentX = StartPointX;
                SegmentY = EndPointX;

                if (LeftBounds != null)
                {
                    SegmentX = LeftBounds.Right;
                }
                if (RightBounds != null)
                {
                    SegmentY = RightBounds.Left;
                }

                // The band reaches from the beam line down by support size plus dimension drop,
                // covering the supports and span dimensions under the span.
                Bounds = new RectF(SegmentX, Y, SegmentY, Y + ( USE_SUPPORT_SIZE + USE_DIM_DROP));

                // The same object goes into HotSpots and HotBands, tagged "beam name|span number"
                // with the 1-based span number.
                Utility.HotRectF ExHotBound = new Utility.HotRectF(Utility.HotRegions.Span, Bounds, Beam.Name + "|" + iSegment );
                HotSpots.Add(ExHotBound);
                HotBands.Add(ExHotBound);

                StartPointX = EndPointX; //Repeat Loop Task
            }

            // Loads, node markers and load dimensions are drawn only for a single active loadcase,
            // not in superimposed mode.
            if ( !PLOT_ALL && Beam.BeamLoadcases.ActiveLoadcase != null)
            {
                float MaxLoad = 0;
                float MinLoad = 0;
                float SmallestSpan = 0;
                LoadCase = Beam.BeamLoadcases.ActiveLoadcase;
                // Smallest span carrying a distributed load; it sets the bar spacing of the
                // bar-style load symbols.
                SmallestSpan = (float)Beam.BeamLoadcases.SmallestDistributedLoadSpan();

                // When no distributed load comes back, the extreme stays 0.
                BeamAnalysisLibrary.Beam.Load Load = Beam.BeamLoadcases.MaxDistributedLoad();
                if (Load != null)
                {
                    // For a varying load, the larger end value counts toward the maximum and the
                    // smaller end value toward the minimum.
                    MaxLoad = (float)(Load.Type == BeamAnalysisLibrary.Beam.Load.Types.UVL ? Math.Max(Load.UVLStartValue, Load.UVLEndValue) : Load.Value);
                }
                Load = Beam.BeamLoadcases.MinDistributedLoad();
                if (Load != null)
                {
                    MinLoad = (float)(Load.Type == BeamAnalysisLibrary.Beam.Load.Types.UVL ? Math.Min(Load.UVLStartValue, Load.UVLEndValue) : Load.Value);                
                }

                // If every distributed load is 5, equal extremes would leave no range to
                // interpolate over, so the minimum becomes half the maximum, 2.5.
                if (MaxLoad == MinLoad)
                {
                    MinLoad = MaxLoad / 2;
                }

                //Draw Individual Loads (Follows Same Order as In LoadCase View)
                for (int iLoad = 1; iLoad <= LoadCase.Loading.Count; iLoad++)
                {
                    // Each load is positioned from the beam origin, plus its span's start point,
                    // plus its distance along that span.
                    StartPointX = X;
                    switch (LoadCase.Loading[iLoad].Type)
                    {
                        case Beam.Load.Types.PointLoad:
                            // Finds the gap to the nearest spot load. The point load uses it to
                            // shorten its label when the label would not fit.
                            FindLoadDrawPosition(LoadCase.Loading[iLoad], LoadCase, out PartialLoadDimensionPosX, out PartialLoadDimensionPosY);
                            DrawPointLoad(ref FinalBounds, ref Bounds, ref DrawingCanvas, StartPointX + (float)LoadCase.Loading[iLoad].OnSpan.StartPoint, Y,
                                          (float)LoadCase.Loading[iLoad].Orientation.DistanceFromLeft, StartPointX + PartialLoadDimensionPosX, PartialLoadDimensionPosY,
                                          USE_SPOTLOAD_SIZE, (float)LoadCase.Loading[iLoad].Orientation.InclineAngle, Units.Format(Units.Quantities.kN, LoadCase.Loading[iLoad].Value), USE_TEXT_SIZE,
                                          true, 0, false, false);
                            break;
                        case Beam.Load.Types.UDL:
                            // The setting chooses between arc-style (DrawUDL, DrawUVL) and
                            // bar-style (DrawUDL2, DrawUVL2) distributed-load symbols.
                            if (Database.Settings.DRAWING_CURVED_DL_STYLE)
                            {
                                DrawUDL(ref FinalBounds, ref Bounds, ref DrawingCanvas, StartPointX + (float)LoadCase.Loading[iLoad].OnSpan.StartPoint, Y,
                                    (float)LoadCase.Loading[iLoad].Orientation.DistanceFromLeft, (float)LoadCase.Loading[iLoad].Orientation.Span,
                                    (float)LoadCase.Loading[iLoad].Value, MaxLoad, MinLoad, USE_UDL_SIZE, 0, Units.Format(Units.Quantities.kNpm, LoadCase.Loading[iLoad].Value), USE_TEXT_SIZE,
                                    true, 0, false, false);
                            }
                            else
                            {
                                DrawUDL2(ref FinalBounds, ref Bounds, ref DrawingCanvas, StartPointX + (float)LoadCase.Loading[iLoad].OnSpan.StartPoint, Y,
                                    (float)LoadCase.Loading[iLoad].Orientation.DistanceFromLeft, (float)LoadCase.Loading[iLoad].Orientation.Span,
                                    (float)LoadCase.Loading[iLoad].Value, MaxLoad, MinLoad, SmallestSpan, USE_UDL_SIZE, 0, Units.Format(Units.Quantities.kNpm, LoadCase.Loading[iLoad].Value), USE_TEXT_SIZE,
                                    true, 0, false, false);
                            }
                            break;
                        case Beam.Load.Types.UVL:
                            if (Database.Settings.DRAWING_CURVED_DL_STYLE)
                            {
                                // The arc-style varying load is told whether it is the only
                                // distributed load, in which case it uses the largest arc size
                                // outright.
                                DrawUVL(ref FinalBounds, ref Bounds, ref DrawingCanvas, LoadCase.Loading.DistributedLoadCount() == 1 ? true : false,  StartPointX + (float)LoadCase.Loading[iLoad].OnSpan.StartPoint, Y,
                                    (float)LoadCase.Loading[iLoad].Orientation.DistanceFromLeft, (float)LoadCase.Loading[iLoad].Orientation.Span,
                                    (float)LoadCase.Loading[iLoad].UVLStartValue, (float)LoadCase.Loading[iLoad].UVLEndValue, MaxLoad, MinLoad, USE_UDL_SIZE, 0,
                                     Units.Format(Units.Quantities.kNpm, LoadCase.Loading[iLoad].UVLStartValue), Units.Format(Units.Quantities.kNpm, LoadCase.Loading[iLoad].UVLEndValue),
                                    USE_TEXT_SIZE, true, 0, false, false);
                            }
                            else
                            {
                                DrawUVL2(ref FinalBounds, ref Bounds, ref DrawingCanvas, StartPointX + (float)LoadCase.Loading[iLoad].OnSpan.StartPoint, Y,
                                       (float)LoadCase.Loading[iLoad].Orientation.DistanceFromLeft, (float)LoadCase.Loading[iLoad].Orientation.Span,
                                       (float)LoadCase.Loading[iLoad].UVLStartValue, (float)LoadCase.Loading[iLoad].UVLEndValue, MaxLoad, MinLoad, SmallestSpan, USE_UDL_SIZE, 0,
                                       Units.Format(Units.Quantities.kNpm, LoadCase.Loading[iLoad].UVLStartValue), Units.Format(Units.Quantities.kNpm, LoadCase.Loading[iLoad].UVLEndValue),
                                       USE_TEXT_SIZE, true, 0, false, false);

                            }
                            break;
                        case Beam.Load.Types.Moment:
                            // A moment on the same point as a spot load is drawn with its stem
                            // raised, so the two symbols do not overlap.
                            bool OverlappingPointLoad = LoadCase.Loading.FindSpotLoadOnPoint(LoadCase.Loading[iLoad].OnSpan.Index, LoadCase.Loading[iLoad].Orientation.DistanceFromLeft, iLoad) == null ? false : true;
                            FindLoadDrawPosition(LoadCase.Loading[iLoad], LoadCase, out PartialLoadDimensionPosX, out PartialLoadDimensionPosY);
                            DrawMoment(ref FinalBounds, ref Bounds, ref DrawingCanvas, OverlappingPointLoad, StartPointX + (float)LoadCase.Loading[iLoad].OnSpan.StartPoint, Y,
                                (float)LoadCase.Loading[iLoad].Orientation.DistanceFromLeft, StartPointX + PartialLoadDimensionPosX, PartialLoadDimensionPosY,
                                LoadCase.Loading[iLoad].Orientation.Direction, 90, USE_SPOTLOAD_SIZE, 0, Units.Format(Units.Quantities.kNm, LoadCase.Loading[iLoad].Value),
                                USE_TEXT_SIZE, true, 0, false, false);
                            break;
                    }
                    // Bounds holds the box of the load's value label returned by the helper.
                    // Resized with 0 and 100, it becomes the load's tap target, tagged
                    // "beam|loadcase title|load number".
                    Bounds = Utility.ResizeBounds(Bounds, 0, 100);
                    HotSpots.Add(new Utility.HotRectF(Utility.HotRegions.Load, Bounds, Beam.Name + "|" + LoadCase.Title + "|" + iLoad));
                }

                //Draw Node Markers
                if (Database.Settings.DRAWING_SHOW_NODES)
                {
                    // Node markers use the loadcase's plot colour. A circle is placed at the start
                    // of the first analysis section and at the end of every section.
                    PlotPen.Color = Database.ColorFromIndex(LoadCase.PlotColor);
                    string ColorID = Utility.Drawings.ReadPenProperties(PlotPen);
                    foreach (BeamAnalysisLibrary.Fragment Section in LoadCase.Analysis.Sections)
                    {
                        if (Section.Index == 1)
                        {
                            if (!IsFindingBounds)
                            {
                                RenderingList.Add(X + (float)Section.StartPoint, Y, USE_NODE_SIZE, 6, Utility.DrawingGrades.Low, false, IsExportingDrawings, ExportCurveQuality, "", ColorID ).Draw(DrawingCanvas, PlotPen);
                            }
                        }

                        if (!IsFindingBounds)
                        {
                            RenderingList.Add(X + (float)Section.EndPoint, Y, USE_NODE_SIZE, 6, Utility.DrawingGrades.Low, false, IsExportingDrawings, ExportCurveQuality, "", ColorID ).Draw(DrawingCanvas, PlotPen );
                        }
                    }
                }

                //Draw Load Dimensions
                if (Database.Settings.DRAWING_SHOW_DIM && Database.Settings.DRAWING_LOAD_DIMSTYLE != Database.ApplicationSettings.LoadDimensionStyles.None)
                {
                    decimal Dimension = 0;
                    bool InclPoint = false;
                    bool InclMoment = false;
                    bool InclUDL = false;

                    // Maps the dimension style to the kinds of load that contribute positions:
                    // point loads, moments, distributed loads, or combinations of these.
                    switch (Database.Settings.DRAWING_LOAD_DIMSTYLE)
                    {
                        case Database.ApplicationSettings.LoadDimensionStyles.PointOnly:
                            InclPoint = true;
                            break;
                        case Database.ApplicationSettings.LoadDimensionStyles.MomentOnly:
                            InclMoment = true;
                            break;
                        case Database.ApplicationSettings.LoadDimensionStyles.UDLOnly:
                            InclUDL = true;
                            break;
                        case Database.ApplicationSettings.LoadDimensionStyles.SpotOnly:
                            InclPoint = true;
                            InclMoment = true;
                            break;
                        case Database.ApplicationSettings.LoadDimensionStyles.All:
                            InclPoint = true;
                            InclMoment = true;
                            InclUDL = true;
                            break;
                    }
                    // Dimensions are chained between consecutive positions, but only when more
                    // than two come back; positions 0, 2, 5 and 8 give 2, 3 and 3.
                    List<decimal> LoadPoints = LoadCase.Loading.FindLoadPoints(EffectiveSpan, InclPoint, InclMoment, InclUDL, true);
                    if (LoadPoints.Count > 2)
                    {
                        // Once load dimensions exist, span dimensions below move further down (0.9
                        // instead of 0.65 of the drop) so the two rows do not collide.
                        OverlappingLoad = true;
                        for (int iPnt = 1; iPnt < LoadPoints.Count; iPnt++)
                        {
                            Dimension = LoadPoints[iPnt] - LoadPoints[iPnt - 1];
                            // Dimension rows start below the tallest stack of reaction labels,
                            // recorded in DimensionShift.
                            DrawHorizontalDimension(ref FinalBounds, ref DrawingCanvas, X + (float)LoadPoints[iPnt - 1], Y + (float)DimensionShift, (float)Dimension,
                            USE_DIM_SIZE, USE_DIM_DROP * 0.65f, Units.Format(Units.Quantities.m, Dimension), USE_TEXT_SIZE);
                        }
                    }
                }
            }

            if (Database.Settings.DRAWING_SHOW_DIM)
            {
                //Draw Span Dimensions
                StartPointX = X;
                // Span dimensions: one per span, chained from the beam origin.
                for (int iSegment = 1; iSegment <= Beam.BeamSegments.Count; iSegment++)
                {
                    EndPointX = StartPointX + (float)Beam.BeamSegments[iSegment].Length;
                    DrawHorizontalDimension(ref FinalBounds, ref DrawingCanvas, StartPointX, Y + (float)DimensionShift, (float)Beam.BeamSegments[iSegment].Length, USE_DIM_SIZE,
                                                   USE_DIM_DROP * (OverlappingLoad ? 0.9f : 0.65f), Units.Format(Units.Quantities.m, Beam.BeamSegments[iSegment].Length), USE_TEXT_SIZE);
                    StartPointX = EndPointX;
                }
            }

            //Draw Shear Force and Bending Moment Plots
            if (PLOT_ALL || Beam.BeamLoadcases.IsActiveLoadcaseAnalyzed())
            {
                // Diagrams appear for the active loadcase once it is analysed, or for all analysed
                // loadcases in superimposed mode.
                RectF PlotBounds = new RectF();
                int PlotLoadcaseIndex = 0;

                // Snapping of the diagram axes to the grid is requested when the grid type is Both
                // or Vertical.
                bool SnapAxisToGrid = (Database.Settings.GRID_TYPE == Database.ApplicationSettings.GridTypes.Both || Database.Settings.GRID_TYPE == Database.ApplicationSettings.GridTypes.Vertical)  ? true : false;
                if (Beam.BeamLoadcases.ActiveLoadcase != null)
                {
                    PlotLoadcaseIndex = Beam.BeamLoadcases.ActiveLoadcase.Index;
                }

                //Draw Deflection Structure
                if (Database.Settings.DRAWING_SHOW_DEFLECTION)
                {
                    // The deflected shape is drawn about the beam line itself.
                    DrawBeamDeflection(ref FinalBounds, ref DrawingCanvas, X, Y, PlotLoadcaseIndex , PLOT_ALL);
                }

                //Draw Bending Moment Diagram
                if (Database.Settings.DRAWING_SHOW_BMD)
                {
                    // The BMD block starts below the supports and dimensions; DrawBMD adds the
                    // plot drop to place its axis.
                    DrawBMD(ref FinalBounds, ref PlotBounds, ref DrawingCanvas, X, Y + USE_SUPPORT_SIZE + USE_DIM_DROP, USE_PLOT_SIZE, USE_PLOT_DROP, USE_PLOT_SPACING, PlotLoadcaseIndex,
                            PLOT_ALL, true, true, SnapAxisToGrid, Y, Database.Settings.GRID_YSPACING);

                    //HotSpot
                    LeftBounds = Utility.ResizeBounds(PlotBounds, 20, 20);
                    // The padded diagram box becomes a tap target, tagged "beam|loadcase title",
                    // or with an empty string in superimposed mode.
                    if (PLOT_ALL)
                    {
                        HotSpots.Add(new Utility.HotRectF(Utility.HotRegions.SuperImposedDiagrams, LeftBounds, ""));
                    }
                    else
                    {
                        HotSpots.Add(new Utility.HotRectF(Utility.HotRegions.BMD, LeftBounds, Beam.Name + "|" + LoadCase.Title));
                    }
                }

                //Draw Shear Force Diagram
                if (Database.Settings.DRAWING_SHOW_SFD)
                {
                    // The SFD block starts 2.5 plot drops lower when the BMD is also shown, so the
                    // two diagrams stack.
                    DrawSFD(ref FinalBounds, ref PlotBounds, ref DrawingCanvas, X, Y + USE_SUPPORT_SIZE + USE_DIM_DROP + (Database.Settings.DRAWING_SHOW_BMD ? USE_PLOT_DROP * 2.5f : 0), USE_PLOT_SIZE, USE_PLOT_DROP,
                            USE_PLOT_SPACING, PlotLoadcaseIndex, PLOT_ALL, true, true, SnapAxisToGrid, Y, Database.Settings.GRID_YSPACING);

                    //HotSpot
                    LeftBounds = Utility.ResizeBounds(PlotBounds, 20, 20);
                    if (PLOT_ALL)
                    {
                        HotSpots.Add(new Utility.HotRectF(Utility.HotRegions.SuperImposedDiagrams, LeftBounds, ""));
                    }
                    else
                    {
                        HotSpots.Add(new Utility.HotRectF(Utility.HotRegions.SFD, LeftBounds, Beam.Name + "|" + LoadCase.Title));
                    }
                }

            }

            //Loadcase Title
            if (PLOT_ALL || (Beam.BeamLoadcases.ActiveLoadcase != null && Database.Settings.ShowLoadcaseTitleInDrawing))
            {
                // The title goes below everything drawn so far, centred on the beam, with room for
                // 1.5 times its length.
                string Title = PLOT_ALL ? "(Superimposed Diagrams)" : Beam.BeamLoadcases.ActiveLoadcase.Title;
                float TextWidth = (float)EffectiveSpan;
                DrawText(ref FinalBounds, ref DrawingCanvas, OutlinePen, RenderingPaints.Outline, X + TextWidth / 2,
                    FinalBounds.Bottom + Database.Settings.DRAWING_TEXT_DROP, TextWidth * 1.5f, Title, USE_TEXT_SIZE, true, Android.Graphics.TypefaceStyle.Bold, true );
            }
        }

        /// <summary>
        /// Draws the deflected shape of the chosen loadcase, or of every analysed loadcase in
        /// superimposed mode. Each analysis section is sampled at USE_PLOT_SPACING and the samples
        /// are joined with lines. Deflections are scaled so the largest across loadcases plots at
        /// the deflection scale setting: half the critical value with a scale of 1 plots 0.5 from
        /// the beam line. Every primitive is tagged "DEFLECTION" so ReDrawBeamDeflection can find
        /// it.
        /// </summary>
        private void DrawBeamDeflection(ref RectF FinalBounds, ref Canvas DrawingCanvas, float X, float Y, int LoadcaseIndex, bool PlotAll = false)
        {
            string RenderingTag = "DEFLECTION";
            float DistortionFactor = Database.Settings.DRAWING_DEFLECTION_SCALE;
            float DataPointSpacing = USE_PLOT_SPACING;
            float CriticalDeflection = (float)Beam.BeamLoadcases.CriticalDeflectionValue();
            // With no deflection anywhere the divisor becomes 1, so the plotted points stay
            // finite.
            if (CriticalDeflection == 0) { CriticalDeflection = 1; }
            // Spans that already carry a maximum-deflection label; a span split into several
            // sections gets only one.
            List<int> IndeterminatSegments= new List<int>();

            foreach (BeamAnalysisLibrary.Beam.Loadcase LoadCase in Beam.BeamLoadcases)
            {
                int PlotIndex = PlotAll ? LoadCase.Index : LoadcaseIndex;
                if ( LoadCase.UseInAnalysis && LoadCase.Analysis.IsAnalyzed && LoadCase.Index == PlotIndex)
                {
                    PlotPen.Color = Database.ColorFromIndex(LoadCase.PlotColor);
                    string ColorID = Utility.Drawings.ReadPenProperties(PlotPen);

                    // The sampling cursor runs along the whole beam and is not reset per section,
                    // so sampling continues across section boundaries at the same spacing.
                    float X0 = 0;

                    foreach (BeamAnalysisLibrary.Fragment Section in LoadCase.Analysis.Sections)
                    {
                        Units Units = Database.Settings.GetQuantityFormatter();
                        PointF LeftData = null;
                        PointF RightData = null;
                        float AxisMarkerOffset = 0;
                        bool Complete = false;

                        //Critical Marker
                        if (!PlotAll && Database.Settings.DRAWING_SHOW_MAX_DEFLECTION && LoadCase.Index == LoadcaseIndex && !IndeterminatSegments.Contains(Section.OnSpan.Index))
                        {
                            // Recording the span first ensures its later sections skip the label.
                            IndeterminatSegments.Add(Section.OnSpan.Index);
                            BeamAnalysisLibrary.Analysis.KeyAnalysisValues CriticalValues = LoadCase.Analysis.CriticalSpanValues(Section.OnSpan.Index);
                            PointF CriticalPoint = new PointF(X + (float)Section.StartPoint + (float)CriticalValues.MaxDeflectionPosition, Y + ((float)CriticalValues.MaxDeflection * DistortionFactor / CriticalDeflection));
                            // A positive maximum gets its label 0.1 further down than the point;
                            // otherwise it goes 0.6 up.
                            AxisMarkerOffset = CriticalValues.MaxDeflection > 0 ? 0.1f : -0.6f;

                            // The label gives the span's largest deflection in millimetres (the
                            // magnitude of the value in metres times 1000) and its position in
                            // metres from the beam start, at 0.85 of the text size.
                            if (!IsFindingBounds)
                            {
                                DrawText( ref DrawingCanvas, PlotPen, RenderingPaints.Plot, CriticalPoint.X, CriticalPoint.Y + AxisMarkerOffset, (float)Section.OnSpan.Length,
                                             "δmax = " + Units.Format(Units.Quantities.mm, Math.Abs(CriticalValues.MaxDeflection * (decimal)1000)) + Utility.NEWLINE + "@ " + Units.Format(Units.Quantities.m, CriticalValues.MaxDeflectionPosition + Section.OnSpan.StartPoint),
                                             USE_TEXT_SIZE * 0.85f, true, 0, false, false, ColorID, Utility.TextF.DrawStyles.Normal, RenderingTag);
                            }
                        }

                        //Plot Departure Point
                        LeftData = new PointF(X + (float)Section.StartPoint, Y + ((float)Section.DeflectionAt(0) * DistortionFactor / CriticalDeflection));

                        //Plot Points
                        do
                        {
                            // Once the cursor passes the section end, a last line runs to the
                            // exact end and the loop stops, leaving the cursor for the next
                            // section. For a section from 0 to 1.1 with spacing 0.25, samples fall
                            // at 0, 0.25, 0.5, 0.75 and 1.0, then 1.1, and the next section
                            // resumes at 1.25.
                            if (X0 > (float)Section.EndPoint)
                            {
                                float RemainX = (float)Section.EndPoint;
                                decimal RemainXLocal = (decimal)RemainX - Section.StartPoint;
                                RightData = new PointF(X + RemainX, Y + ((float)Section.DeflectionAt(RemainXLocal) * DistortionFactor / CriticalDeflection));
                                if (!IsFindingBounds)
                                {
                                    // Deflection lines are high priority, so they stay visible
                                    // during large-cache motion.
                                    RenderingList.Add(LeftData.X, LeftData.Y, RightData.X, RightData.Y, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                                }

                                FinalBounds = Utility.UpdateBounds(FinalBounds, RightData);
                                Complete = true;
                            }
                            else
                            {
                                decimal XLocal = (decimal)X0 - Section.StartPoint;
                                RightData = new PointF(X + X0, Y + ((float)Section.DeflectionAt(XLocal) * DistortionFactor / CriticalDeflection));

                                if (!IsFindingBounds)
                                {
                                    RenderingList.Add(LeftData.X, LeftData.Y, RightData.X, RightData.Y, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID).Draw(DrawingCanvas, PlotPen, 1F);
                                }

                                FinalBounds = Utility.UpdateBounds(FinalBounds, RightData);
                                LeftData = RightData;
                                X0 += DataPointSpacing;
                            }
                        } while (!Complete);
                    }
                }
            }

            
        }

        /// <summary>
        /// Replaces only the deflection primitives in the cache. It deletes the run of "DEFLECTION"
        /// items from the high-priority list, starting at the first one found. It then adds a fresh
        /// set through DrawBeamDeflection with a throwaway canvas and requests a redraw. It relies
        /// on those items sitting together, as DrawBeamDeflection adds them in one run, and it
        /// needs an active loadcase.
        /// </summary>
        internal void ReDrawBeamDeflection()
        {
            string RenderingTag = "DEFLECTION";
            for (int iDel = 0; iDel < RenderingList.HighPriorityDrawings.Count; iDel++)
            {
                if (RenderingList.HighPriorityDrawings[iDel].Tag == RenderingTag)
                {
                    int iDx = iDel;
                    bool RemoveMore = true;

                    do
                    {
                        if (RenderingList.HighPriorityDrawings[iDx].Tag == RenderingTag)
                        {
                            // Removing at the same index shifts the next item into it, so the loop
                            // keeps deleting until a non-deflection item or the end of the list is
                            // reached.
                            RenderingList.HighPriorityDrawings.RemoveAt(iDel);
                            if (iDx >= RenderingList.HighPriorityDrawings.Count)
                            {
                                RemoveMore = false;
                            }
                        }
                        else
                        {
                            RemoveMore = false;
                        }
                    } while ( RemoveMore );
                    
                    break;
                }
            }

            Canvas Dummy = new Canvas();
            RectF Dummy2 = new RectF();
            // StartX and StartY from the last transform reset place the new lines exactly where
            // the removed ones were.
            DrawBeamDeflection(ref Dummy2, ref Dummy, StartX, StartY, Beam.BeamLoadcases.ActiveLoadcase.Index, PLOT_ALL);
            Dummy.Dispose();
            Dummy2.Dispose();
            Invalidate();
        }

        /// <summary>
        /// Draws the bending-moment diagram. It places an axis with end caps at Y + Drop
        /// (optionally snapped to the grid), a "B.M.D" label and scale marks, then each selected
        /// loadcase's curve sampled at Spacing with vertical hatching to the axis, and finally
        /// labels at supports and at the largest sagging and hogging moments. Moments are scaled so
        /// the critical moment across loadcases plots Size from the axis; with Size 1.25, a
        /// critical 40 and a moment of 20, the point lies 0.625 away.
        /// </summary>
        private void DrawBMD(ref RectF FinalBounds, ref RectF PlotBounds, ref Canvas DrawingCanvas, float X, float Y, float Size, float Drop, float Spacing, int LoadcaseIndex,
                             bool PlotAll = false, bool ShowLabels = true, bool ShowCriticalValues = true, bool SnapAxisToGrid = true, float GridOrigin = 0, float GridSpacing = 0.5f)
        {
            bool PrimaryPass = true;
            bool SecondaryPass = false;
            float LastY = 0;
            float X0 = 0;
            float BeamLength = 0;
            int LineCount = 0;
            float CriticalMoment = 0;
            float MomentDirectionMultiplier = 0;
            int PlotIndex = 0;
            string RenderingTag = "";
            string ColorID = "";
            PointF MomentPoint = new PointF();

            //Units
            Units Units = Database.Settings.GetQuantityFormatter();
            Units.ShowSymbols = false;

            //Bounds
            PlotBounds = new RectF();


            //Setup Drawing System
            SecondaryPass = false;
            LastY = Y + Drop;

            if (SnapAxisToGrid) //Snap Axis To Grid Primarily For Deflection Plot
            {
                LastY = Utility.FitToGrid(GridOrigin, LastY, GridSpacing, Utility.FitToGridTypes.Normal);
            }

            // Size carries the sign: negative when the axis is inverted, which turns the diagram
            // upside down.
            MomentDirectionMultiplier = Size * (Database.Settings.DRAWING_INVERT_AXIS ? -1 : 1);

            BeamLength = (float)Beam.Length;

            LineCount = (int)((BeamLength / Spacing) + 1);

            if (((LineCount - 1) * Spacing) < BeamLength)
            {
                LineCount++;
            }

            // A specific loadcase is plotted only when it exists; otherwise PlotIndex stays 0 and
            // the diagram is skipped below.
            if (!PlotAll && Beam.BeamLoadcases[LoadcaseIndex] != null)
            {
                PlotIndex = LoadcaseIndex;
            }

            //Endcap Lines
            if (!PlotAll)
            {
                // In single mode nothing at all is drawn, not even the axis, when no loadcase was
                // selected or the selected one has no results.
                if (PlotIndex == 0)
                {
                    return;
                }

                if (!Beam.BeamLoadcases[LoadcaseIndex].Analysis.IsAnalyzed)
                {
                    return;
                }
            }

            if (!IsFindingBounds)
            {
                // End caps run from the beam line down to the axis at both beam ends, followed by
                // the axis itself.
                RenderingList.Add(X, Y, X, LastY, 5, Utility.DrawingGrades.High).Draw(DrawingCanvas, AxisPen);
                RenderingList.Add(X + BeamLength, Y, X + BeamLength, LastY, 5, Utility.DrawingGrades.High).Draw(DrawingCanvas, AxisPen);
                RenderingList.Add(X, LastY, X + BeamLength, LastY, 5, Utility.DrawingGrades.High).Draw(DrawingCanvas, AxisPen);
            }

            // The axis extent seeds the plot bounds used for the diagram's tap target.
            PlotBounds = Utility.UpdateBounds(PlotBounds, X, LastY);
            PlotBounds = Utility.UpdateBounds(PlotBounds, X + BeamLength, LastY);

            //Create Label
            if (ShowLabels)
            {
                /* Draw the label A the left hand of the axis using the xspan set */
                RectF Bounds = new RectF();
                // The label and scale marks are sized from three quarters of the diagram size; the
                // label sits left of the axis.
                float LableOffset = Size * 0.75f;
                DrawText(ref Bounds, ref DrawingCanvas, AxisPen, RenderingPaints.Axis, X - LableOffset, LastY, LableOffset, "B.M.D", USE_TEXT_SIZE, false, 0, false, false);

                /* Draw circle markers on the axis for scale */
                float MarkOffset = 0;
                // The circled plus goes on the side where positive values plot and the circled
                // minus on the other, so the marks follow the inversion setting.
                if (Database.Settings.DRAWING_INVERT_AXIS)
                {
                    MarkOffset = LastY - LableOffset;
                }
                else
                {
                    MarkOffset = LastY + LableOffset;
                }

                // Circle radius is a sixth of the label offset, and the strokes inside are 0.6 of
                // that.
                float Offset = LableOffset / 6;
                RectF CenterMark = new RectF(X + BeamLength + LableOffset - Offset, MarkOffset - Offset, X + BeamLength + LableOffset + Offset, MarkOffset + Offset);
                if (!IsFindingBounds)
                {
                    RenderingList.Add(CenterMark.CenterX(), CenterMark.CenterY(), Offset, 5, Utility.DrawingGrades.Low, false, IsExportingDrawings, ExportCurveQuality ).Draw(DrawingCanvas, AxisPen );
                }

                Offset *= 0.6f;
                CenterMark = new RectF(CenterMark.CenterX() - Offset, CenterMark.CenterY() - Offset, CenterMark.CenterX() + Offset, CenterMark.CenterY() + Offset);

                if (!IsFindingBounds)
                {
                    RenderingList.Add(CenterMark.Left, CenterMark.CenterY(), CenterMark.Right, CenterMark.CenterY(), 5, Utility.DrawingGrades.Low).Draw(DrawingCanvas, AxisPen);
                    RenderingList.Add(CenterMark.CenterX(), CenterMark.Top, CenterMark.CenterX(), CenterMark.Bottom, 5, Utility.DrawingGrades.Low).Draw(DrawingCanvas, AxisPen);
                }

                /* Draw circle markers on the axis for scale */
                if (Database.Settings.DRAWING_INVERT_AXIS)
                {
                    MarkOffset = LastY + LableOffset;
                }
                else
                {
                    MarkOffset = LastY - LableOffset;
                }
                Offset = LableOffset / 6;
                CenterMark = new RectF(X + BeamLength + LableOffset - Offset, MarkOffset - Offset, X + BeamLength + LableOffset + Offset, MarkOffset + Offset);
                if (!IsFindingBounds)
                {
                    RenderingList.Add(CenterMark.CenterX(), CenterMark.CenterY(), Offset, 5, Utility.DrawingGrades.Low, false, IsExportingDrawings, ExportCurveQuality ).Draw(DrawingCanvas, AxisPen );
                }

                Offset *= 0.6f;
                CenterMark = new RectF(CenterMark.CenterX() - Offset, CenterMark.CenterY() - Offset, CenterMark.CenterX() + Offset, CenterMark.CenterY() + Offset);

                if (!IsFindingBounds)
                {
                    //Horizontal Line
                    RenderingList.Add(CenterMark.Left, CenterMark.CenterY(), CenterMark.Right, CenterMark.CenterY(), 5, Utility.DrawingGrades.Low).Draw(DrawingCanvas, AxisPen);
                }
            }

            // Critical values come from all loadcases together, so in superimposed mode every
            // curve shares one scale.
            BeamAnalysisLibrary.Analysis.KeyAnalysisValues CriticalValues = Beam.BeamLoadcases.CriticalAnalysisValues();
            // If every loadcase has zero moment, the divisor is 1 so that the plotted points stay finite.
            CriticalMoment = Math.Abs((float)CriticalValues.CriticalMoment(false).Value);
            if (CriticalMoment == 0) { CriticalMoment = 1; }

            //START PLOT
            foreach (BeamAnalysisLibrary.Beam.Loadcase LoadCase in Beam.BeamLoadcases)
            {
                if (PlotAll)
                {
                    PlotIndex = LoadCase.Index;
                }

                // Unused loadcases, unanalysed ones and, in single mode, all but the selected one
                // are skipped.
                if (LoadCase.UseInAnalysis && LoadCase.Analysis.IsAnalyzed && LoadCase.Index == PlotIndex)
                {
                    PlotPen.Color = Database.ColorFromIndex(LoadCase.PlotColor);
                    ColorID = Utility.Drawings.ReadPenProperties(PlotPen);

                    // The sampling cursor restarts at the beam's left end for each loadcase and
                    // continues across its sections.
                    X0 = 0;

                    foreach (BeamAnalysisLibrary.Fragment Section in LoadCase.Analysis.Sections)
                    {
                        PointF LeftData = null;
                        PointF RightData = null;
                        bool Complete = false;

                        //Plot Departure Point (Which is left end of the segment regardless)
                        LeftData = new PointF(X + (float)Section.StartPoint, LastY + ((float)Section.LeftEnd.Moment * MomentDirectionMultiplier / CriticalMoment));
                        // A non-zero moment at a section's left end gets a vertical line from the
                        // axis, so the curve does not start away from it.
                        if (Section.LeftEnd.Moment != 0)
                        {
                            if (!IsFindingBounds)
                            {
                                RenderingList.Add(X + (float)Section.StartPoint, LastY, LeftData.X, LeftData.Y, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                            }
                        }

                        //Plot Points
                        do
                        {
                            // Same stepping as the deflection curve: a sample every Spacing, then
                            // a last point at the section end.
                            if (X0 > (float)Section.EndPoint)
                            {
                                float RemainX = (float)Section.EndPoint;
                                decimal RemainXLocal = (decimal)RemainX - Section.StartPoint;
                                RightData = new PointF(X + RemainX, LastY + ((float)Section.MomentAt(RemainXLocal) * MomentDirectionMultiplier / CriticalMoment));

                                if (Math.Abs(RightData.X - LeftData.X) >= Spacing / 2)
                                {
                                    if (!IsFindingBounds)
                                    {
                                        RenderingList.Add(X + RemainX, LastY, RightData.X, RightData.Y, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                                    }
                                }

                                if (!IsFindingBounds)
                                {
                                    RenderingList.Add(LeftData.X, LeftData.Y, RightData.X, RightData.Y, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                                }

                                PlotBounds = Utility.UpdateBounds(PlotBounds, RightData);
                                Complete = true;
                            }
                            else
                            {
                                decimal XLocal = (decimal)X0 - Section.StartPoint;
                                RightData = new PointF(X + X0, LastY + ((float)Section.MomentAt(XLocal) * MomentDirectionMultiplier / CriticalMoment));

                                // A hatch line from the axis is drawn only when the new sample is
                                // at least half a spacing from the previous point, so closely
                                // spaced end samples do not stack hatch lines.
                                if (Math.Abs(RightData.X - LeftData.X) >= Spacing / 2) //Prevent Overlaps, but disallow failures if too tight spacing (resolution)
                                {
                                    if (PrimaryPass)
                                    {
                                        if (!IsFindingBounds)
                                        {
                                            RenderingList.Add(X + X0, LastY, RightData.X, RightData.Y, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                                        }
                                    }
                                }

                                if (!IsFindingBounds)
                                {
                                    RenderingList.Add(LeftData.X, LeftData.Y, RightData.X, RightData.Y, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                                }

                                PlotBounds = Utility.UpdateBounds(PlotBounds, RightData);
                                LeftData = RightData;
                                X0 += Spacing;
                            }
                        } while (!Complete);
                    }
                }

                //Plot Critical Markings
                //Some critical values are only permitted to ONE ITEM OCCURANCE, so skip these on multiplot extents.
                //Use the critical evaluators instead (regardless of which loadcase is selected).
                if (ShowCriticalValues && !SecondaryPass)
                {
                    // Labels are drawn for one loadcase only. SecondaryPass is set after the first
                    // labelled loadcase, so in superimposed mode the combined values from
                    // CriticalSegmentValues are labelled once instead of once per curve.
                    if (PlotAll || (!PlotAll && LoadCase.Index == PlotIndex))
                    {

                        RectF Bounds = new RectF();
                        BeamAnalysisLibrary.Analysis.KeyAnalysisValues Values = new BeamAnalysisLibrary.Analysis.KeyAnalysisValues();
                        // Labels sit a third of the support size off the curve, reduced to a
                        // quarter of that and reversed when inverted; with support size 1 that is
                        // 0.333 or -0.083.
                        float AdjustY = USE_SUPPORT_SIZE / 3 * (Database.Settings.DRAWING_INVERT_AXIS ? -0.25f : 1);
                        float LabelMoment = 0;
                        float LabelPosition = 0;
                        // Labels are allowed a width of 1.5 support sizes.
                        float TextSize = USE_SUPPORT_SIZE * 1.5f;

                        foreach (Beam.Segment Segment in Beam.BeamSegments)
                        {
                            if (PlotAll)
                            {
                                if (PlotAll == PrimaryPass)
                                {
                                    Values = Beam.BeamLoadcases.CriticalSegmentValues(Segment.Index);
                                }
                            }
                            else
                            {
                                Values = LoadCase.Analysis.CriticalSpanValues(Segment.Index);
                            }

                            // The left support's moment is labelled on the first span only; the
                            // right-support labels of each span cover the rest.
                            if (Segment.Index == 1)
                            {
                                //Left Support
                                LabelMoment = (float)Values.MomentAtLeft.Value;
                                LabelPosition = (float)Values.MomentAtLeft.PositionToBeam;
                                MomentPoint = new PointF(X + LabelPosition, LastY + ((LabelMoment * MomentDirectionMultiplier / CriticalMoment) - (AdjustY * (LabelMoment <= 0 ? 1 : -1))));
                                // Bounds is passed twice: by reference, receiving this label's
                                // box, and by value, holding the previous label's box. A label
                                // that would overlap the one just drawn is skipped.
                                DrawText(ref DrawingCanvas, ref PlotBounds, ref Bounds, Bounds, PlotPen, RenderingPaints.Plot, MomentPoint.X, MomentPoint.Y, TextSize,
                                Units.Format(Units.Quantities.kNm, (decimal)LabelMoment), USE_TEXT_SIZE, true, 0, false, false, ColorID, Utility.TextF.DrawStyles.IgnoreUnfit);
                            }

                            //Mid
                            LabelMoment = (float)Values.MaxSaggingMoment.Value;
                            LabelPosition = (float)Values.MaxSaggingMoment.PositionToBeam;

                            // Mid-span maxima are labelled only when non-zero and away from the
                            // span ends, where the support labels already show values.
                            if(LabelMoment != 0 && LabelPosition != (float)Segment.StartPoint && LabelPosition != (float)Segment.EndPoint )
                            {
                                MomentPoint = new PointF(X + LabelPosition, LastY + ((LabelMoment * MomentDirectionMultiplier / CriticalMoment) - (AdjustY * 0.25f * (LabelMoment <= 0 ? 1 : -1) * (Database.Settings.DRAWING_INVERT_AXIS ? 16 : 1))));
                                DrawText(ref DrawingCanvas, ref PlotBounds, ref Bounds, Bounds, PlotPen, RenderingPaints.Plot, MomentPoint.X, MomentPoint.Y, TextSize,
                                    Units.Format(Units.Quantities.kNm, (decimal)LabelMoment), USE_TEXT_SIZE, true, 0, false, false, ColorID, Utility.TextF.DrawStyles.IgnoreUnfit);
                            }

                            LabelMoment = (float)Values.MaxHoggingMoment.Value;
                            LabelPosition = (float)Values.MaxHoggingMoment.PositionToBeam;
                            // The hogging label is also skipped when it equals the overall maximum
                            // moment.
                            if (LabelMoment != 0 && LabelPosition != (float)Segment.StartPoint && LabelPosition != (float)Segment.EndPoint && LabelMoment != (float)Values.MaxMoment.Value )
                            {
                                MomentPoint = new PointF(X + LabelPosition, LastY + ((LabelMoment * MomentDirectionMultiplier / CriticalMoment) - (AdjustY * (LabelMoment <= 0 ? 1 : -1))));
                                DrawText(ref DrawingCanvas, ref PlotBounds, ref Bounds, Bounds, PlotPen, RenderingPaints.Plot, MomentPoint.X, MomentPoint.Y, TextSize,
                                    Units.Format(Units.Quantities.kNm, (decimal)LabelMoment), USE_TEXT_SIZE, true, 0, false, false, ColorID, Utility.TextF.DrawStyles.IgnoreUnfit);
                            }


                            //Right Support
                            LabelMoment = (float)Values.MomentAtRight.Value;
                            LabelPosition = (float)Values.MomentAtRight.PositionToBeam;
                            MomentPoint = new PointF(X + LabelPosition, LastY + ((LabelMoment * MomentDirectionMultiplier / CriticalMoment) - (AdjustY * (LabelMoment <= 0 ? 1 : -1))));
                            DrawText(ref DrawingCanvas, ref PlotBounds, ref Bounds, Bounds, PlotPen, RenderingPaints.Plot, MomentPoint.X, MomentPoint.Y, TextSize,
                                Units.Format(Units.Quantities.kNm, (decimal)LabelMoment), USE_TEXT_SIZE, true, 0, false, false, ColorID, Utility.TextF.DrawStyles.IgnoreUnfit);

                        }
                        SecondaryPass = true;
                    }
                }
            }

            // The diagram's bounds join the overall drawing bounds.
            FinalBounds = Utility.UpdateBounds(FinalBounds, PlotBounds);
        }

        /// <summary>
        /// Draws the shear-force diagram in the same layout as the BMD. Within a section, shear is
        /// a straight line between the end values, with vertical steps where adjacent sections' end
        /// values differ. Sections containing a varying load are sampled at Spacing and joined as a
        /// curve, and sampling also draws the hatching. Values are scaled by the critical shear:
        /// with Size 1.25, a critical 50 and a shear of 25, the point lies 0.625 from the axis.
        /// </summary>
        private void DrawSFD(ref RectF FinalBounds, ref RectF PlotBounds, ref Canvas DrawingCanvas, float X, float Y, float Size, float Drop, float Spacing, int LoadcaseIndex,
                             bool PlotAll = false, bool ShowLabels = true, bool ShowCriticalValues = true, bool SnapAxisToGrid = true, float GridOrigin = 0, float GridSpacing = 0.5f)
        {
            float StartX = 0;
            float StartY = 0;
            float LastX = 0;
            float LastY = 0;
            float EndX = 0;
            float EndY = 0;
            float PreviousEndY = 0;
            float BeamLength = 0;
            int LineCount = 0;
            float CriticalShear = 0;
            float DirectionMultiplier = 0;
            int PlotIndex = 0;
            string RenderingTag = "";
            string ColorID = "";
            bool PrimaryPass = true;

            //Units
            Units Units = Database.Settings.GetQuantityFormatter();
            Units.ShowSymbols = false;

            //Bounds
            PlotBounds = new RectF();

            //Setup Drawing System
            PrimaryPass = true;
            LastY = Y + Drop;

            if (SnapAxisToGrid) //Snap Axis To Grid Primarily For Deflection Plot
            {
                LastY = Utility.FitToGrid(GridOrigin, LastY, GridSpacing, Utility.FitToGridTypes.Normal);
            }

            DirectionMultiplier = Size * (Database.Settings.DRAWING_INVERT_AXIS ? -1 : 1);

            BeamLength = (float)Beam.Length;

            LineCount = (int)((BeamLength / Spacing) + 1);

            if (((LineCount - 1) * Spacing) < BeamLength)
            {
                LineCount++;
            }

            if (!PlotAll && Beam.BeamLoadcases[LoadcaseIndex] != null)
            {
                PlotIndex = LoadcaseIndex;
            }

            //Endcap Lines
            if (!PlotAll)
            {
                if (PlotIndex == 0)
                {
                    return;
                }

                if (!Beam.BeamLoadcases[LoadcaseIndex].Analysis.IsAnalyzed)
                {
                    return;
                }
            }

            if (!IsFindingBounds)
            {
                RenderingList.Add(X, Y, X, LastY, 5, Utility.DrawingGrades.High).Draw(DrawingCanvas, AxisPen);
                RenderingList.Add(X + BeamLength, Y, X + BeamLength, LastY, 5, Utility.DrawingGrades.High).Draw(DrawingCanvas, AxisPen);
                RenderingList.Add(X, LastY, X + BeamLength, LastY, 5, Utility.DrawingGrades.High).Draw(DrawingCanvas, AxisPen);
            }

            PlotBounds = Utility.UpdateBounds(PlotBounds, X, LastY);
            PlotBounds = Utility.UpdateBounds(PlotBounds, X + BeamLength, LastY);

            //Create Label
            if (ShowLabels)
            {
                //Draw the label A the left hand of the axis using the xspan set
                float LableOffset = Size * 0.75f;
                RectF LabelBounds = new RectF();
                DrawText(ref LabelBounds, ref DrawingCanvas, AxisPen, RenderingPaints.Axis, X - LableOffset, LastY, LableOffset, "S.F.D", USE_TEXT_SIZE, false, 0, false, false);

                //Draw circle markers on the axis for scale
                float MarkOffset = 0;
                if (Database.Settings.DRAWING_INVERT_AXIS)
                {
                    MarkOffset = LastY - LableOffset;
                }
                else
                {
                    MarkOffset = LastY + LableOffset;
                }

                float Offset = LableOffset / 6;
                RectF CenterMark = new RectF(X + BeamLength + LableOffset - Offset, MarkOffset - Offset, X + BeamLength + LableOffset + Offset, MarkOffset + Offset);
                if (!IsFindingBounds)
                {
                    RenderingList.Add(CenterMark.CenterX(), CenterMark.CenterY(), Offset, 5, Utility.DrawingGrades.Low, false, IsExportingDrawings, ExportCurveQuality  ).Draw(DrawingCanvas, AxisPen, 1f);
                }

                Offset *= 0.6f;
                CenterMark = new RectF(CenterMark.CenterX() - Offset, CenterMark.CenterY() - Offset, CenterMark.CenterX() + Offset, CenterMark.CenterY() + Offset);
                if (!IsFindingBounds)
                {
                    RenderingList.Add(CenterMark.Left, CenterMark.CenterY(), CenterMark.Right, CenterMark.CenterY(), 5, Utility.DrawingGrades.Low).Draw(DrawingCanvas, AxisPen );
                    RenderingList.Add(CenterMark.CenterX(), CenterMark.Top, CenterMark.CenterX(), CenterMark.Bottom, 5, Utility.DrawingGrades.Low).Draw(DrawingCanvas, AxisPen );
                }

                //Draw circle markers on the axis for scale
                if (Database.Settings.DRAWING_INVERT_AXIS)
                {
                    MarkOffset = LastY + LableOffset;
                }
                else
                {
                    MarkOffset = LastY - LableOffset;
                }
                Offset = LableOffset / 6;
                CenterMark = new RectF(X + BeamLength + LableOffset - Offset, MarkOffset - Offset, X + BeamLength + LableOffset + Offset, MarkOffset + Offset);
                if (!IsFindingBounds)
                {
                    RenderingList.Add(CenterMark.CenterX(), CenterMark.CenterY(), Offset, 5, Utility.DrawingGrades.Low, false, IsExportingDrawings, ExportCurveQuality ).Draw(DrawingCanvas, AxisPen, 1F);
                }

                Offset *= 0.6f;

                CenterMark = new RectF(CenterMark.CenterX() - Offset, CenterMark.CenterY() - Offset, CenterMark.CenterX() + Offset, CenterMark.CenterY() + Offset);
                if (!IsFindingBounds)
                {
                    //Horizontal Line
                    RenderingList.Add(CenterMark.Left, CenterMark.CenterY(), CenterMark.Right, CenterMark.CenterY(), 5, Utility.DrawingGrades.Low).Draw(DrawingCanvas, AxisPen );
                    
                }
            }

            CriticalShear = Math.Abs((float)Beam.BeamLoadcases.CriticalAnalysisValues().CriticalShear(false).Value);
            // With no shear anywhere, the critical moment is used as the divisor instead (1 if that
            // is zero too), so the plot stays finite.
            if (CriticalShear == 0)
            {
                CriticalShear = Math.Abs((float)Beam.BeamLoadcases.CriticalAnalysisValues().CriticalMoment(false).Value);
            }
            if (CriticalShear == 0) { CriticalShear = 1; }

            // Label offset from the plotted point, reduced to a quarter and reversed when the axis
            // is inverted.
            float AdjustY = USE_SUPPORT_SIZE / 3 * (Database.Settings.DRAWING_INVERT_AXIS ? -0.25f : 1);
            float LabelShear = 0;
            // Set per section when the right-end label should be omitted because the next
            // section's start label shows a larger value of the same sign.
            bool SkipExtremeValueLabiling = false; //Remove Repeats

            PointF ShearPoint = new PointF();
            RectF Bounds = new RectF();
            float TextSize = USE_SUPPORT_SIZE * 1.5f;

            foreach (BeamAnalysisLibrary.Beam.Loadcase LoadCase in Beam.BeamLoadcases)
            {
                if (PlotAll)
                {
                    PlotIndex = LoadCase.Index;
                }

                if (LoadCase.UseInAnalysis && LoadCase.Analysis.IsAnalyzed && LoadCase.Index == PlotIndex)
                {
                    float X0 = 0;
                    PointF LeftData = null;
                    PointF RightData = null;
                    // PreviousEndY starts at zero for each loadcase; the step test below only runs
                    // from the second section on.
                    PreviousEndY = 0;

                    PlotPen.Color = Database.ColorFromIndex(LoadCase.PlotColor);
                    ColorID = Utility.Drawings.ReadPenProperties(PlotPen);

                    for (int iSection = 1; iSection <= LoadCase.Analysis.Sections.Count; iSection++)
                    {
                        // Shear values map like moments: LastY plus value × Size / critical shear.
                        StartY = (float)LoadCase.Analysis.Sections[iSection].LeftEnd.Shear;
                        StartY = LastY + StartY * DirectionMultiplier / CriticalShear;

                        StartX = (float)LoadCase.Analysis.Sections[iSection].StartPoint;

                        EndX = (float)LoadCase.Analysis.Sections[iSection].Length;
                        EndY = (float)LoadCase.Analysis.Sections[iSection].RightEnd.Shear;
                        EndY = LastY + EndY * DirectionMultiplier / CriticalShear;
                        EndX += (float)LoadCase.Analysis.Sections[iSection].StartPoint;

                        bool ContainsUVL = LoadCase.Analysis.Sections[iSection].ContainsUVL();

                        LeftData = new PointF(X + StartX, StartY);

                        // The first section gets a vertical line from the axis to its left-end
                        // value.
                        if (iSection == 1)
                        {
                            if (PrimaryPass)
                            {
                                if (!IsFindingBounds)
                                {
                                    RenderingList.Add(X + StartX, LastY, X + StartX, StartY, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                                }
                            }
                        }

                        if (iSection != 1)
                        {
                            // A jump in shear between two sections is drawn as a vertical line at
                            // their boundary.
                            if (PreviousEndY != StartY)
                            {
                                if (PrimaryPass)
                                {
                                    if (!IsFindingBounds)
                                    {
                                        RenderingList.Add(LastX, PreviousEndY, LastX, StartY, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1F);
                                    }
                                }
                            }
                        }

                        if (ShowCriticalValues)
                        {
                            // In superimposed mode a left-end label is drawn only when this
                            // loadcase's shear there is at least as large in magnitude as the
                            // critical shear from all loadcases at that point. In single mode
                            // every left-end label is attempted.
                            LabelShear = (float)LoadCase.Analysis.Sections[iSection].LeftEnd.Shear;

                            //This bit will ignore the rendering of labels on the analysis that are only featured once for shear analysis ie if the loadcase is superimposed
                            if (!PlotAll || (PlotAll && Math.Abs(LabelShear) >= Math.Abs((float)Beam.BeamLoadcases.CriticalShearAt(LoadCase.Analysis.Sections[iSection].StartPoint))))
                            {
                                ShearPoint = new PointF(X + StartX, StartY - (AdjustY * (LabelShear <= 0 ? 1 : -0.25f) * (Database.Settings.DRAWING_INVERT_AXIS ? 16 : 1)));
                                DrawText(ref DrawingCanvas, ref PlotBounds, ref Bounds, Bounds, PlotPen, RenderingPaints.Plot, ShearPoint.X, ShearPoint.Y, TextSize,
                                Units.Format(Units.Quantities.kN, (decimal)LabelShear), USE_TEXT_SIZE, true, 0, false, false, ColorID, Utility.TextF.DrawStyles.IgnoreUnfit);
                            }
                        }


                        // Without a varying load, one straight line between the end values
                        // represents the section.
                        if (!ContainsUVL)
                        {
                            if (PrimaryPass)
                            {
                                if (!IsFindingBounds)
                                {
                                    RenderingList.Add(X + StartX, StartY, X + EndX, EndY, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                                }
                            }
                        }

                        // LastX and PreviousEndY remember where this section ended, for the step
                        // line at the next boundary.
                        LastX = X + EndX;
                        PreviousEndY = EndY;

                        // The last section gets a vertical line from its right-end value back to
                        // the axis, closing the diagram.
                        if (iSection == LoadCase.Analysis.Sections.Count)
                        {
                            if (PrimaryPass)
                            {
                                if (!IsFindingBounds)
                                {
                                    RenderingList.Add(X + EndX, LastY, X + EndX, EndY, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1F);
                                }
                            }
                        }

                        // The sampling loop draws the hatch lines, and for sections with a varying
                        // load also the curve itself.
                        if (PrimaryPass)
                        {
                            bool Complete = false;

                            do
                            {
                                if (X0 > (float)LoadCase.Analysis.Sections[iSection].EndPoint)
                                {
                                    decimal XLocal = (decimal)(float)LoadCase.Analysis.Sections[iSection].EndPoint - LoadCase.Analysis.Sections[iSection].StartPoint;
                                    RightData = new PointF(X + (float)LoadCase.Analysis.Sections[iSection].EndPoint, LastY + ((float)LoadCase.Analysis.Sections[iSection].ShearAt(XLocal) * DirectionMultiplier / CriticalShear));

                                    if (Math.Abs(RightData.X - LeftData.X) >= Spacing / 2) //Prevent Overlaps, but disallow failures if too tight spacing (resolution)
                                    {
                                        if (!IsFindingBounds)
                                        {
                                            RenderingList.Add(X + (float)LoadCase.Analysis.Sections[iSection].EndPoint, LastY, RightData.X, RightData.Y, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                                        }
                                    }

                                    // LeftData is the previous sample, or the section's left end,
                                    // so the curve stays continuous within the section.
                                    if (ContainsUVL && LeftData != null)
                                    {
                                        if (!IsFindingBounds)
                                        {
                                            RenderingList.Add(LeftData.X, LeftData.Y, RightData.X, RightData.Y, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                                        }
                                    }

                                    Complete = true;
                                }
                                else
                                {
                                    decimal XLocal = (decimal)X0 - LoadCase.Analysis.Sections[iSection].StartPoint;
                                    RightData = new PointF(X + X0, LastY + ((float)LoadCase.Analysis.Sections[iSection].ShearAt(XLocal) * DirectionMultiplier / CriticalShear));

                                    if (Math.Abs(RightData.X - LeftData.X) >= Spacing / 2) //Prevent Overlaps, but disallow failures if too tight spacing (resolution)
                                    {
                                        if (!IsFindingBounds)
                                        {
                                            RenderingList.Add(X + X0, LastY, RightData.X, RightData.Y, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                                        }
                                    }

                                    if (ContainsUVL && LeftData != null)
                                    {
                                        if (!IsFindingBounds)
                                        {
                                            RenderingList.Add(LeftData.X, LeftData.Y, RightData.X, RightData.Y, 6, Utility.DrawingGrades.High, false, RenderingTag, ColorID ).Draw(DrawingCanvas, PlotPen, 1f);
                                        }
                                    }

                                    LeftData = RightData;
                                    X0 = X0 + Spacing;
                                }
                            } while (!Complete);
                        }

                        if (ShowCriticalValues)
                        {
                            //Mitigate repeats of ValuesAt Labels...sometimes the last section may still do evaluations one at the left of a section ending on a support 
                            //(where the SFD reads zero) - which is the critical spot, however the left of the last section is also seen as critical (solely because it is
                            //at the end of the beam - thus duplication. Mitigate that with a simple check as below:
                            //If Magnitude of Absolute at End of One Section < Absolute Magnitude of Adjacent Next Section - Skip Rendering   
                            if (iSection != LoadCase.Analysis.Sections.Count)
                            {
                                float ThisMag = (float)LoadCase.Analysis.Sections[iSection].RightEnd.Shear;
                                float NextMag = (float)LoadCase.Analysis.Sections[iSection + 1].LeftEnd.Shear;

                                // A right-end shear of 10 followed by a next-section left-end
                                // shear of 15 share a sign, and 10 is smaller, so only 15 is
                                // labelled.
                                if (Math.Sign(ThisMag) == Math.Sign(NextMag) && Math.Abs(ThisMag) < Math.Abs(NextMag))
                                {
                                    SkipExtremeValueLabiling = true;
                                }
                                else
                                {
                                    SkipExtremeValueLabiling = false;
                                }
                            }
                            else
                            {
                                SkipExtremeValueLabiling = false;
                            }

                            if (!SkipExtremeValueLabiling)
                            {
                                LabelShear = (float)LoadCase.Analysis.Sections[iSection].RightEnd.Shear;

                                //This bit will ignore the rendering of labels on the analysis that are only featured once for shear analysis ie if the loadcase is superimposed
                                if (!PlotAll || (PlotAll && Math.Abs(LabelShear) >= Math.Abs((float)Beam.BeamLoadcases.CriticalShearAt(LoadCase.Analysis.Sections[iSection].EndPoint))))
                                {
                                    // Under an inverted axis, positive values get the larger,
                                    // 16-fold push from the curve; negative ones keep the plain
                                    // offset.
                                    ShearPoint = new PointF(X + EndX, EndY - (AdjustY * (LabelShear <= 0 ? 1 : -0.25f) * (Database.Settings.DRAWING_INVERT_AXIS ? (LabelShear <= 0 ? 1 : 16) : 1)));
                                    DrawText(ref DrawingCanvas, ref PlotBounds, ref Bounds, Bounds, PlotPen, RenderingPaints.Plot, ShearPoint.X, ShearPoint.Y, TextSize,
                                    Units.Format(Units.Quantities.kN, (decimal)LabelShear), USE_TEXT_SIZE, true, 0, false, false, ColorID, Utility.TextF.DrawStyles.IgnoreUnfit);
                                }
                            }
                        }
                    }
                }
            }
            // Diagram bounds join the overall drawing bounds.
            FinalBounds = Utility.UpdateBounds(FinalBounds, PlotBounds);
        }

        /// <summary>
        /// Draws a fixed support at (X, Y): a wall of length Size centred on the point with nine
        /// hatch tails, built horizontally and then turned by Angle about the point. The combined
        /// box becomes the hot spot and joins FinalBounds. When a reaction is given, its non-zero
        /// horizontal, vertical and moment components are stacked as labels under the hot spot, and
        /// the stack height raises DimensionShift.
        /// </summary>
        private void DrawFixedSupport(ref RectF FinalBounds, ref RectF HotSpot, ref Canvas DrawingCanvas, float X, float Y, float Size, float Angle, bool TailsDown = true, BeamAnalysisLibrary.Reaction SupportReaction = null)
        {
            float CtrX = 0;
            float CtrY = 0;
            float WallHeight = 0;
            float TailHeight = 0;
            float TailDx = 0;

            Utility.LineF Part, Tail;
            List<Utility.LineF> Parts = new List<Utility.LineF>();
            PointF TailTip = new PointF();
            HotSpot = new RectF();

            //Draw Wall
            WallHeight = 0.75f * Size;
            // With Size 1 the tails are 0.25 long and 1/9 apart, starting half a step in from the
            // wall's left end.
            TailHeight = Size - WallHeight;
            TailDx = Size / 9;
            Part = new Utility.LineF(X - Size / 2, Y, 0, 0, 0, 0, 0, "");
            Part.X2 = Part.X1 + Size;
            Part.Y2 = Y;
            CtrX = Part.X1 + TailDx / 2;
            CtrY = Part.Y1;

            //Draw Tails
            for (int i = 1; i <= 9; i++)
            {
                // Tails lean at 225 or 315 degrees depending on TailsDown, and are given the same
                // Angle and pivot as the wall.
                TailTip = Utility.PointFromRadius(CtrX, CtrY, TailHeight, (!TailsDown ? 315 : 225));
                Tail = new Utility.LineF(CtrX, CtrY, TailTip.X, TailTip.Y, Angle, X, Y);
                Parts.Add(Tail);
                CtrX += TailDx;
            }

            //Rotate Wall
            if (Angle != 360 && Angle != 0)
            {
                // A zero or full-turn angle leaves the wall as built.
                Part.Rotate(Angle, X, Y);
            }
            if (!IsFindingBounds)
            {
                RenderingList.Add(Part.X1, Part.Y1, Part.X2, Part.Y2, 1, Utility.DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
            }
            HotSpot = Utility.UpdateBounds(HotSpot, Part);

            //Draw Tails
            foreach (Utility.LineF SubPart in Parts)
            {
                if (!IsFindingBounds)
                {
                    RenderingList.Add(SubPart.X1, SubPart.Y1, SubPart.X2, SubPart.Y2, 1, Utility.DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                }
                HotSpot = Utility.UpdateBounds(HotSpot, SubPart);
            }

            // The unrotated horizontal extent is also added, so the hot spot covers the wall's
            // footprint along the beam line.
            Part = new Utility.LineF(X - Size / 2, Y, X + Size / 2, Y, 0, 0, 0, "");
            HotSpot = Utility.UpdateBounds(HotSpot, Part);

            //'Include HotSpot Region
            FinalBounds = Utility.UpdateBounds(FinalBounds, HotSpot);

            //Support Reaction
            if (SupportReaction != null)
            {
                Units Units = Database.Settings.GetQuantityFormatter();
                RectF Bounds = new RectF();
                float Length = 2 * Size;
                float LineDrop = TailDx;
                // Labels start one tail spacing below the symbol's box, and each further label one
                // spacing below the previous.
                float LastY = HotSpot.Bottom + LineDrop;

                // Labels are skipped during measuring and for components that are zero at the
                // formatter's precision.
                if (!IsFindingBounds && !Utility.IsZero(SupportReaction.HorizontalComponent, Units.Precision))
                {
                    DrawText(ref FinalBounds, ref Bounds, ref DrawingCanvas, TextPen, RenderingPaints.Text, X, LastY, Length, "H" + Utility.NumberToSubscript(SupportReaction.Index) + " = " + Units.Format(Units.Quantities.kN, SupportReaction.HorizontalComponent), USE_TEXT_SIZE, true, 0, false, false, "", Utility.TextF.DrawStyles.FitDown);
                    LastY = Bounds.Bottom + LineDrop;
                    FinalBounds = Utility.UpdateBounds(FinalBounds, Bounds);
                }
                if (!IsFindingBounds && !Utility.IsZero(SupportReaction.VerticalComponent, Units.Precision))
                {
                    DrawText(ref FinalBounds, ref Bounds, ref DrawingCanvas, TextPen, RenderingPaints.Text, X, LastY, Length, "V" + Utility.NumberToSubscript(SupportReaction.Index) + " = " + Units.Format(Units.Quantities.kN, SupportReaction.VerticalComponent), USE_TEXT_SIZE, true, 0, false, false, "", Utility.TextF.DrawStyles.FitDown);
                    LastY = Bounds.Bottom + LineDrop;
                    FinalBounds = Utility.UpdateBounds(FinalBounds, Bounds);
                }
                if (!IsFindingBounds && !Utility.IsZero(SupportReaction.MomentComponent, Units.Precision))
                {
                    DrawText(ref FinalBounds, ref Bounds, ref DrawingCanvas, TextPen, RenderingPaints.Text, X, LastY, Length, "M" + Utility.NumberToSubscript(SupportReaction.Index) + " = " + Units.Format(Units.Quantities.kNm, SupportReaction.MomentComponent), USE_TEXT_SIZE, true, 0, false, false, "", Utility.TextF.DrawStyles.FitDown);
                    LastY = Bounds.Bottom;
                    FinalBounds = Utility.UpdateBounds(FinalBounds, Bounds);
                }

                // Height of the label stack below the symbol. During measuring no labels are
                // drawn, so it is just the initial gap. The largest value across supports is kept.
                float Dimension = LastY - HotSpot.Bottom;
                if (Dimension > DimensionShift)
                {
                    DimensionShift = Dimension;
                }
            }
        }

        /// <summary>
        /// Draws a pinned support: a triangle with its apex at (X, Y) and its base ShortHeight
        /// away, with nine hatch tails along the base, all turned by Angle about the apex (DrawBeam
        /// passes 180). Bounds and reaction labels are handled as for the fixed support.
        /// </summary>
        private void DrawPinSupport(ref RectF FinalBounds, ref RectF HotSpot, ref Canvas DrawingCanvas, float X, float Y, float Size, float Angle, BeamAnalysisLibrary.Reaction SupportReaction = null)
        {
            float SecondHeight = 0;
            float ShortHeight = 0;
            float ShortDx = 0;
            float InteriorAngle = 0;
            float BaseAngle = 0;
            float EndAngle = 0;
            float WedgeAngle = 0;
            float Hyp = 0;
            float WallHeight = 0;
            float Cx = 0;
            float Cy = 0;

            Utility.LineF Part, Part1, Part2, Part3;
            List<Utility.LineF> Parts = new List<Utility.LineF>();
            PointF T = new PointF();
            HotSpot = new RectF();

            SecondHeight = (float)0.6666667 * Size;
            ShortHeight = (float)0.75 * Size;
            ShortDx = Size - ShortHeight;
            // For Size 1: ShortHeight 0.75 and half-base 0.333 give an interior angle atan(2.25) ≈
            // 66.04° and a base angle 2 × (90 − 66.04) ≈ 47.92°. The legs are ≈ 0.821 long at ≈
            // 246.04° and ≈ 293.96°, symmetric about 270°.
            InteriorAngle = (float)Utility.ToDeg(Math.Atan((double)(ShortHeight / (SecondHeight / 2))));
            BaseAngle = (float)(2 * (90 - InteriorAngle));
            EndAngle = (float)(180 + (90 - BaseAngle / 2));
            WedgeAngle = EndAngle + BaseAngle;
            Hyp = (float)(Math.Sqrt(Math.Pow(ShortHeight, 2) + Math.Pow(SecondHeight / 2, 2)));
            WallHeight = Size / 9;

            //----------------------
            //Draw Wedge
            //----------------------
            T = Utility.PointFromRadius(X, Y, Hyp, EndAngle);
            Part1 = new Utility.LineF(X, Y, T.X, T.Y, 0, 0, 0, "");
            T = Utility.PointFromRadius(X, Y, Hyp, WedgeAngle);
            Part2 = new Utility.LineF(X, Y, T.X, T.Y, 0, 0, 0, "");
            // The base is built at Y − ShortHeight; the rotation passed in decides where it
            // finally lies.
            Part3 = new Utility.LineF(X - Size / 2, Y - ShortHeight, 0, 0, 0, 0, 0, "");
            Part3.X2 = Part3.X1 + Size;
            Part3.Y2 = Y - ShortHeight;

            //Draw Tails
            Cx = Part3.X1 + WallHeight / 2;
            Cy = Part3.Y1;
            // Tails are Size/9 apart and Size/4 long at 315 degrees, starting half a step in from
            // the base's left end.
            for (int i = 1; i <= 9; i++)
            {
                T = Utility.PointFromRadius(Cx, Cy, ShortDx, 315);
                Part = new Utility.LineF(Cx, Cy, T.X, T.Y, Angle, X, Y);
                Parts.Add(Part);
                Cx += WallHeight;
            }

            //Rotate
            if (Angle != 360 && Angle != 0)
            {
                Part1.Rotate(Angle, X, Y);
                Part2.Rotate(Angle, X, Y);
                Part3.Rotate(Angle, X, Y);
            }

            if (!IsFindingBounds)
            {
                //Draw Wedge
                RenderingList.Add(Part1.X1, Part1.Y1, Part1.X2, Part1.Y2, 1, Utility.DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                RenderingList.Add(Part2.X1, Part2.Y1, Part2.X2, Part2.Y2, 1, Utility.DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                RenderingList.Add(Part3.X1, Part3.Y1, Part3.X2, Part3.Y2, 1, Utility.DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
            }

            HotSpot = Utility.UpdateBounds(HotSpot, Part1);
            HotSpot = Utility.UpdateBounds(HotSpot, Part2);
            HotSpot = Utility.UpdateBounds(HotSpot, Part3);

            //Draw Tails
            foreach (Utility.LineF SubPart in Parts)
            {
                if (!IsFindingBounds)
                {
                    RenderingList.Add(SubPart.X1, SubPart.Y1, SubPart.X2, SubPart.Y2, 1, Utility.DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                }

                HotSpot = Utility.UpdateBounds(HotSpot, SubPart);
            }

            //'Include HotSpot Region
            FinalBounds = Utility.UpdateBounds(FinalBounds, HotSpot);

            //Support Reaction
            if (SupportReaction != null)
            {
                Units Units = Database.Settings.GetQuantityFormatter();
                RectF Bounds = new RectF();
                float Length = 2 * Size;
                float LineDrop = WallHeight;
                // Labels start one tail spacing (Size/9) below the triangle's box.
                float LastY = HotSpot.Bottom + LineDrop;

                if (!IsFindingBounds && !Utility.IsZero(SupportReaction.HorizontalComponent, Units.Precision))
                {
                    DrawText(ref FinalBounds, ref Bounds, ref DrawingCanvas, TextPen, RenderingPaints.Text, X, LastY, Length, "H" + Utility.NumberToSubscript(SupportReaction.Index) + " = " + Units.Format(Units.Quantities.kN, SupportReaction.HorizontalComponent), USE_TEXT_SIZE, true, 0, false, false, "", Utility.TextF.DrawStyles.FitDown);
                    LastY = Bounds.Bottom + LineDrop;
                    FinalBounds = Utility.UpdateBounds(FinalBounds, Bounds);
                }
                if (!IsFindingBounds && !Utility.IsZero(SupportReaction.VerticalComponent, Units.Precision))
                {
                    DrawText(ref FinalBounds, ref Bounds, ref DrawingCanvas, TextPen, RenderingPaints.Text, X, LastY, Length, "V" + Utility.NumberToSubscript(SupportReaction.Index) + " = " + Units.Format(Units.Quantities.kN, SupportReaction.VerticalComponent), USE_TEXT_SIZE, true, 0, false, false, "", Utility.TextF.DrawStyles.FitDown);
                    LastY = Bounds.Bottom + LineDrop;
                    FinalBounds = Utility.UpdateBounds(FinalBounds, Bounds);
                }
                if (!IsFindingBounds && !Utility.IsZero(SupportReaction.MomentComponent, Units.Precision))
                {
                    DrawText(ref FinalBounds, ref Bounds, ref DrawingCanvas, TextPen, RenderingPaints.Text, X, LastY, Length, "M" + Utility.NumberToSubscript(SupportReaction.Index) + " = " + Units.Format(Units.Quantities.kNm, SupportReaction.MomentComponent), USE_TEXT_SIZE, true, 0, false, false, "", Utility.TextF.DrawStyles.FitDown);
                    LastY = Bounds.Bottom;
                    FinalBounds = Utility.UpdateBounds(FinalBounds, Bounds);
                }

                float Dimension = LastY - HotSpot.Bottom;
                if (Dimension > DimensionShift)
                {
                    DimensionShift = Dimension;
                }
            }
        }

        /// <summary>
        /// Draws a roller support: a shorter triangle (0.6 × Size high), a second base line
        /// TailSize (0.2 × Size) beyond the first, three wheels between the two lines, and nine
        /// hatch tails on the outer line, all turned by Angle about (X, Y). Bounds and reaction
        /// labels are handled as for the other supports.
        /// </summary>
        private void DrawRollerSupport(ref RectF FinalBounds, ref RectF HotSpot, ref Canvas DrawingCanvas, float X, float Y, float Size, float Angle, BeamAnalysisLibrary.Reaction SupportReaction = null)
        {
            float SecondHeight = 0;
            float ShortHeight = 0;
            float Dx = 0;
            float InteriorAngle = 0;
            float BaseAngle = 0;
            float EndAngle = 0;
            float WedgeAngle = 0;
            float Hyp = 0;
            float TailSize = 0;
            float RollerWidth = 0;
            float ConnectorWidth = 0;
            float Cx = 0;
            float Cy = 0;

            Utility.LineF Part;
            Utility.LineF Part1;
            Utility.LineF Part2;
            Utility.LineF Part3;
            Utility.LineF Part4;

            List<Utility.LineF> Parts = new List<Utility.LineF>();

            PointF T = new PointF();
            HotSpot = new RectF();

            SecondHeight = (float)0.6666667 * Size;
            ShortHeight = (float)0.6 * Size;
            TailSize = (float)0.2 * Size;
            InteriorAngle = (float)Utility.ToDeg(Math.Atan((double)(ShortHeight / (SecondHeight / 2))));
            BaseAngle = (float)(2 * (90 - InteriorAngle));
            EndAngle = (float)(180 + (90 - BaseAngle / 2));
            WedgeAngle = EndAngle + BaseAngle;
            Hyp = (float)(Math.Sqrt(Math.Pow(ShortHeight, 2) + Math.Pow(SecondHeight / 2, 2)));

            float WallHeight = Size;
            Dx = WallHeight / 9;
            RollerWidth = TailSize / 2;
            // With Size 1 the wheels have radius 0.1 and gaps of (1 − 0.8) / 2 = 0.1. Their
            // centres land at X − 0.3, X and X + 0.3, halfway between the two base lines.
            ConnectorWidth = (WallHeight - 4 * TailSize) / 2;

            //Draw Wedge Lines
            T = Utility.PointFromRadius(X, Y, Hyp, EndAngle);
            Part1 = new Utility.LineF(X, Y, T.X, T.Y, 0, 0, 0, "");
            T = Utility.PointFromRadius(X, Y, Hyp, WedgeAngle);
            Part2 = new Utility.LineF(X, Y, T.X, T.Y, 0, 0, 0, "");
            Part3 = new Utility.LineF(X - Size / 2, Y - ShortHeight, 0, 0, 0, 0, 0, "");
            Part3.X2 = Part3.X1 + Size;
            Part3.Y2 = Y - ShortHeight;

            Part4 = new Utility.LineF(X - Size / 2, Y - ShortHeight - TailSize, 0, 0, 0, 0, 0, "");
            Part4.X2 = Part4.X1 + Size;
            Part4.Y2 = Part4.Y1;

            //Draw Tails
            Cx = Part4.X1 + Dx / 2;
            Cy = Part4.Y1;

            for (int i = 1; i <= 9; i++)
            {
                T = Utility.PointFromRadius(Cx, Cy, TailSize, 315);
                Part = new Utility.LineF(Cx, Cy, T.X, T.Y, Angle, X, Y);
                Parts.Add(Part);
                Cx += Dx;
            }

            //Draw Wheels
            Cx = Part4.X1 + RollerWidth + TailSize / 2;
            Cy = Part3.Y1 - TailSize / 2;

            for (int i = 1; i <= 3; i++)
            {
                T = new PointF(Cx, Cy);
                // Each wheel centre is rotated on its own because circles are stored by centre and
                // radius, unlike the lines rotated below.
                if (Angle != 360 && Angle != 0)
                {
                    T = Utility.RotateCenter(X, Y, T.X, T.Y, Angle);
                }
                if (!IsFindingBounds)
                {
                    RenderingList.Add(T.X, T.Y, RollerWidth, 1, Utility.DrawingGrades.High, false, IsExportingDrawings, ExportCurveQuality ).Draw(DrawingCanvas, OutlinePen);
                }

                Cx = Cx + TailSize + ConnectorWidth;
            }

            if (Angle != 360 && Angle != 0)
            {
                Part1.Rotate(Angle, X, Y);
                Part2.Rotate(Angle, X, Y);
                Part3.Rotate(Angle, X, Y);
                Part4.Rotate(Angle, X, Y);
            }

            if (!IsFindingBounds)
            {
                //Draw Wedge
                RenderingList.Add(Part1.X1, Part1.Y1, Part1.X2, Part1.Y2, 1, Utility.DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                RenderingList.Add(Part2.X1, Part2.Y1, Part2.X2, Part2.Y2, 1, Utility.DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                RenderingList.Add(Part3.X1, Part3.Y1, Part3.X2, Part3.Y2, 1, Utility.DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                RenderingList.Add(Part4.X1, Part4.Y1, Part4.X2, Part4.Y2, 1, Utility.DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
            }

            HotSpot = Utility.UpdateBounds(HotSpot, Part1);
            HotSpot = Utility.UpdateBounds(HotSpot, Part2);
            HotSpot = Utility.UpdateBounds(HotSpot, Part3);
            HotSpot = Utility.UpdateBounds(HotSpot, Part4);

            //Draw Tails
            foreach (Utility.LineF SubPart in Parts)
            {
                if (!IsFindingBounds)
                {
                    RenderingList.Add(SubPart.X1, SubPart.Y1, SubPart.X2, SubPart.Y2, 1, Utility.DrawingGrades.High).Draw(DrawingCanvas, OutlinePen);
                }
                HotSpot = Utility.UpdateBounds(HotSpot, Parts);
            }

            //'Include HotSpot Region
            FinalBounds = Utility.UpdateBounds(FinalBounds, HotSpot);

            //Support Reaction
            if (SupportReaction != null)
            {
                Units Units = Database.Settings.GetQuantityFormatter();
                RectF Bounds = new RectF();
                float Length = 2 * Size;
                float LineDrop = Dx;
                // Labels start one tail spacing (Size/9) below the roller's box.
                float LastY = HotSpot.Bottom + LineDrop;

                if (!IsFindingBounds && !Utility.IsZero(SupportReaction.HorizontalComponent, Units.Precision))
                {
                    DrawText(ref FinalBounds, ref Bounds, ref DrawingCanvas, TextPen, RenderingPaints.Text, X, LastY, Length, "H" + Utility.NumberToSubscript(SupportReaction.Index) + " = " + Units.Format(Units.Quantities.kN, SupportReaction.HorizontalComponent), USE_TEXT_SIZE, true, 0, false, false, "", Utility.TextF.DrawStyles.FitDown);
                    LastY = Bounds.Bottom + LineDrop;
                    FinalBounds = Utility.UpdateBounds(FinalBounds, Bounds);
                }
                if (!IsFindingBounds && !Utility.IsZero(SupportReaction.VerticalComponent, Units.Precision))
                {
                    DrawText(ref FinalBounds, ref Bounds, ref DrawingCanvas, TextPen, RenderingPaints.Text, X, LastY, Length, "V" + Utility.NumberToSubscript(SupportReaction.Index) + " = " + Units.Format(Units.Quantities.kN, SupportReaction.VerticalComponent), USE_TEXT_SIZE, true, 0, false, false, "", Utility.TextF.DrawStyles.FitDown);
                    LastY = Bounds.Bottom + LineDrop;
                    FinalBounds = Utility.UpdateBounds(FinalBounds, Bounds);
                }
                if (!IsFindingBounds && !Utility.IsZero(SupportReaction.MomentComponent, Units.Precision))
                {
                    DrawText(ref FinalBounds, ref Bounds, ref DrawingCanvas, TextPen, RenderingPaints.Text, X, LastY, Length, "M" + Utility.NumberToSubscript(SupportReaction.Index) + " = " + Units.Format(Units.Quantities.kNm, SupportReaction.MomentComponent), USE_TEXT_SIZE, true, 0, false, false, "", Utility.TextF.DrawStyles.FitDown);
                    LastY = Bounds.Bottom;
                    FinalBounds = Utility.UpdateBounds(FinalBounds, Bounds);
                }
                float Dimension = LastY - HotSpot.Bottom;
                if (Dimension > DimensionShift)
                {
                    DimensionShift = Dimension;
                }
            }
        }

        private void DrawPointLoad(ref RectF FinalBounds, ref RectF HotSpot, ref Canvas DrawingCanvas, float OnSpanStartX, float OnSpanStartY, float DistanceFromOnSpanLeft,
                                               float RelativeStartPoint, float RelativeDimensionLength, float Size, float RotationAngle,
                                               string LoadValueText, float TextSize, bool CentralizeText = true, Android.Graphics.TypefaceStyle TextStyle = 0, bool Underline = false, bool StrikeThru = false)
        {
            float X1 = 0;
            float X2 = 0;
            float Y1 = 0;
            float Y2 = 0;
            // X1, Y1 is the arrow tip on the beam. Y2, 0.75 × Size from the beam, is the level the
            // text-fit test uses.
            X1 = OnSpanStartX + DistanceFromOnSpanLeft;
            Y1 = OnSpanStartY;
            X2 = 0.25f * Size;
            Y2 = Y1 - 0.75f * Size;

            /* Draws the arrow Head with the two lines */
            DrawArrowHead(ref FinalBounds, ref DrawingCanvas, ref LoadPen, RenderingPaints.Load, X1, Y1, X2, 40, -RotationAngle);

            /* calculating the to point of the horizontal line */
            float BodyX2 = X1 + 0.8f * Size;
            Utility.LineF Body = new Utility.LineF(X1, Y1, BodyX2, Y1, -RotationAngle, X1, Y1);

            /* Draw the horizontal line */
            if (!IsFindingBounds)
            {
                RenderingList.Add(Body.X1, Body.Y1, Body.X2, Body.Y2, 3, Utility.DrawingGrades.High).Draw(DrawingCanvas, LoadPen );
            }

            FinalBounds = Utility.UpdateBounds(FinalBounds, Body);

            //Fit Text Into Specified Region
            if (RelativeDimensionLength != 0)
            {
                // When a neighbouring spot load is near, the label is tested against the gap to
                // it. It is replaced by ".." if too wide or "." if the gap is too tight.
                Utility.TextF.TextFitting Fit = Utility.TextF.TextFit(TextPen, Utility.TextF.DrawStyles.FitDownIgnore, RelativeStartPoint, Y2, RelativeDimensionLength, LoadValueText, USE_TEXT_SIZE, true, 0, false, false);
                switch (Fit)
                {
                    case Utility.TextF.TextFitting.SomewhatTooWide:
                    case Utility.TextF.TextFitting.TooWide:
                        LoadValueText = "..";
                        break;
                    case Utility.TextF.TextFitting.TooTight:
                        LoadValueText = ".";
                        break;
                }
            }

            /* Draw the load value text - added the width of the arrow plus 20 percent of the arrow. */
            float W = 3 * Size;
            // The label is anchored a little beyond the body, Size × 7/6 from the tip in the same
            // direction, with a width allowance of 3 × Size.
            Body = new Utility.LineF(X1, Y1, X1 + Size  + (Size/6), Y1, -RotationAngle, X1, Y1);

            DrawText(ref FinalBounds, ref HotSpot, ref DrawingCanvas, TextPen, RenderingPaints.Text, Body.X2, Body.Y2, W, LoadValueText, TextSize, CentralizeText, TextStyle, Underline, StrikeThru, "", Utility.TextF.DrawStyles.FitDownIgnore);
        }

        /// <summary>
        /// Draws a uniform load as a row of half-circle arcs along its length, with the value label
        /// centred above them. The arc size is scaled by the load's share of the largest
        /// distributed load. The label box is returned through HotSpot.
        /// </summary>
        private void DrawUDL(ref RectF FinalBounds, ref RectF HotSpot, ref Canvas DrawingCanvas, float OnSpanStartX, float OnSpanStartY, float DistanceFromOnSpanLeft,
                                         float UDLSpan, float LoadValue, float MaxUDLValue, float MinUDLValue, float MaxArcSize, float RotationAngle,
                                         string LoadValueText, float TextSize, bool CentralizeText = true, Android.Graphics.TypefaceStyle TextStyle = 0, bool Underline = false, bool StrikeThru = false)
        {
            float ArcSize = 0;
            float X1 = 0;
            float X2 = 0;
            int Arcs = 0;
            float HalfArc = 0;
            float RemainX = 0;
            float BarY = 0;
            float StartX = 0;

            PointF BarStartPoint = new PointF();
            RectF ArcBounds = new RectF();

            X1 = OnSpanStartX + DistanceFromOnSpanLeft;
            X2 = OnSpanStartY;

            /* Arc Size Is Based on Discreet Values (Small, Medium, Large) Depending On Beam Load Intensity */
            ArcSize = Utility.Interpolate(LoadValue, MaxUDLValue, 0, MaxArcSize / 1.85f, 0);
            // The arc count rounds up when the leftover exceeds a third of an arc, and the arcs
            // are then resized to fill the span exactly. A span of 3 with a nominal arc of 0.4
            // gives 7 arcs and a leftover of 0.2, which is above 0.133, so 8 arcs of 0.375.
            Arcs = (int)(UDLSpan / ArcSize);

            if (Arcs < 1)
            {
                Arcs = 1;
            }

            if ((UDLSpan - (ArcSize * Arcs)) > (ArcSize / 3))
            {
                Arcs++;
            }

            ArcSize = UDLSpan / Arcs;
            HalfArc = ArcSize / 2;
            RemainX = X1 + HalfArc;
            BarY = OnSpanStartY - HalfArc - (MaxArcSize / 3);
            StartX = X1 + UDLSpan / 2;

            // Each arc sits in a square of side ArcSize centred on the beam line and sweeps from 0
            // to −180 degrees, so only one half of the circle is drawn.
            for (int i = 1; i <= Arcs; i++)
            {
                BarStartPoint = Utility.RotateCenter(X1, X2, RemainX, X2, RotationAngle);
                ArcBounds = new RectF(BarStartPoint.X - HalfArc, BarStartPoint.Y - HalfArc, BarStartPoint.X + HalfArc, BarStartPoint.Y + HalfArc);
                if (!IsFindingBounds)
                {
                    RenderingList.Add(ArcBounds, 0f, -180f, 3, Utility.DrawingGrades.High, false, IsExportingDrawings, ExportCurveQuality).Draw(DrawingCanvas, LoadPen, 1f);
                }

                FinalBounds = Utility.UpdateBounds(FinalBounds, ArcBounds);
                RemainX = RemainX + ArcSize;
            }

            //Rotate Initial Load Value StartPoint
            BarStartPoint = Utility.RotateCenter(X1, X2, StartX, BarY - HalfArc / 2, RotationAngle);

            DrawText(ref FinalBounds, ref HotSpot, ref DrawingCanvas, TextPen, RenderingPaints.Text, BarStartPoint.X, BarStartPoint.Y, UDLSpan, LoadValueText, TextSize, CentralizeText, TextStyle, Underline, StrikeThru, "", Utility.TextF.DrawStyles.FitDownIgnore);
        }

        /// <summary>
        /// Draws a linearly varying load as arcs whose size follows the load. Starting from the end
        /// the walk direction picks, a loop marks out strips whose width tracks the interpolated
        /// arc height at that position, up to 100 strips, the last ending on the span end. Each
        /// strip then becomes one half-arc. The label shows the start value, an arrow and the end
        /// value.
        /// </summary>
        private void DrawUVL(ref RectF FinalBounds, ref RectF HotSpot, ref Canvas DrawingCanvas, bool IsOnlyDistributedLoad, float OnSpanStartX, float OnSpanStartY, float DistanceFromOnSpanLeft,
                                         float UVLSpan, float StartLoadValue, float EndLoadValue, float MaxUDLValue, float MinUDLValue, float MaxArcSize, float RotationAngle,
                                         string StartLoadValueText, string EndLoadValueText, float TextSize, bool CentralizeText = true, Android.Graphics.TypefaceStyle TextStyle = 0, bool Underline = false, bool StrikeThru = false)
        {
            /* Invalid Zero Minimum - Min Support is 1 - Adjust Accordingly */
            float MaxArcLen = MaxArcSize / 1.85f;
            float MinArcLen = MaxArcLen / 8;
            PointF BarStartPoint = new PointF();
            RectF ArcBounds = new RectF();

            /* Calculated New Drawing Width Based on extent of the load.
               Lines are drawn by starting at the edge of the load structure and always projecting downwards. */
            float X1 = OnSpanStartX + DistanceFromOnSpanLeft;
            float X2 = OnSpanStartY;
            // ZeroStart is true when neither end value is zero; only then is the last strip folded
            // into the others below.
            bool ZeroStart = StartLoadValue == 0 || EndLoadValue == 0 ? false : true;
            // RightToLeft is true when the load increases along the span; the strips are then
            // marked from the right end.
            bool RightToLeft = StartLoadValue < EndLoadValue ? true : false;

            /* Calculates the Arc Size - Use a 0 to 2 Arc Range
    	       Use 0.5 as minimum and 2.0 as maximum
    	       Interpolate Between For The Range

    	       Note*: We are importing the relative arc sizes of the load from another
    	       decided structure above
            */
            float StartArcSize = Utility.Interpolate(StartLoadValue, MaxUDLValue, 0, MaxArcLen, MinArcLen);
            float EndArcSize = Utility.Interpolate(EndLoadValue, MaxUDLValue, 0, MaxArcLen, MinArcLen);
            // A sole distributed load uses the largest arc size; otherwise the size at the end
            // where the walk starts is used.
            float ArcSize = IsOnlyDistributedLoad ? MaxArcLen : RightToLeft ? EndArcSize : StartArcSize;

            /* Used to adjust for realestate overflows - forcing short but fat arcs which will message arc drawings */
            if (!IsOnlyDistributedLoad)
            {
                // If the arc at the starting end is larger than 1, both sizes are rescaled so the
                // larger becomes 1 while keeping their ratio; start 1.6 and end 0.4 become 1 and
                // 0.25.
                if (!RightToLeft && StartArcSize > 1 || RightToLeft && EndArcSize > 1)
                {
                    if (StartArcSize > 1)
                    {
                        float Multiple = EndArcSize / StartArcSize;
                        StartArcSize = 1;
                        EndArcSize = Multiple * StartArcSize;
                        ArcSize = StartArcSize;
                    }
                    else
                    {
                        float Multiple = StartArcSize / EndArcSize;
                        EndArcSize = 1;
                        StartArcSize = Multiple * EndArcSize;
                        ArcSize = EndArcSize;
                    }
                }
            }

            // Same count rule as DrawUDL: round up when the leftover exceeds a third of an arc.
            int iArcCount = (int)(UVLSpan / ArcSize);

            if (iArcCount < 1)
            {
                iArcCount = 1;
            }

            if ((UVLSpan - (ArcSize * iArcCount)) > (ArcSize / 3))
            {
                iArcCount++;
            }

            ArcSize = UVLSpan / iArcCount;
            int Iterations = 0;
            bool LastLoop = false;
            float ArcAdd = 0;
            float CalcArcAdd = 0;
            float StartX = ArcSize;
            float LastX = StartX;
            Utility.LineF LastRefLine = RightToLeft ? new Utility.LineF(X1 + UVLSpan, X2, X1 + UVLSpan, X2 - StartX, 0, 0, 0) : new Utility.LineF(X1, X2, X1, X2 - StartX, 0, 0, 0);

            //Used For Cheesy Border Fix
            List<RectF> BorderStubs = new List<RectF>();

            do
            {
                if (!RightToLeft)
                {
                    ArcAdd = Utility.Interpolate(LastX, UVLSpan, 0, EndArcSize, StartArcSize);
                    if (CalcArcAdd == 0)
                    {
                        // CalcArcAdd is fixed on the first step as the ratio of arc height to
                        // strip width. Each later strip's width is its arc height times that
                        // ratio, keeping the arcs' proportions along the load.
                        CalcArcAdd = ArcAdd / StartX;
                    }

                    Utility.LineF NewRefLine = new Utility.LineF(X1 + (LastLoop ? UVLSpan : LastX), X2, X1 + (LastLoop ? UVLSpan : LastX), X2 - ArcAdd, 0, 0, 0);
                    // Each strip spans from the previous reference line to the new one, with its
                    // top at the shorter of the two heights.
                    BorderStubs.Add(new RectF(LastRefLine.X1, LastRefLine.Y2 > NewRefLine.Y2 ? LastRefLine.Y2 : NewRefLine.Y2, NewRefLine.X1, X2));
                    LastRefLine = NewRefLine;
                }
                else
                {
                    ArcAdd = Utility.Interpolate(UVLSpan - LastX, UVLSpan, 0, EndArcSize, StartArcSize);
                    if (CalcArcAdd == 0)
                    {
                        CalcArcAdd = ArcAdd / StartX;
                    }

                    Utility.LineF NewRefLine = new Utility.LineF(X1 + (LastLoop ? 0 : UVLSpan - LastX), X2, X1 + (LastLoop ? 0 : UVLSpan - LastX), X2 - ArcAdd, 0, 0, 0);
                    BorderStubs.Add(new RectF(NewRefLine.X1, LastRefLine.Y2 > NewRefLine.Y2 ? LastRefLine.Y2 : NewRefLine.Y2, LastRefLine.X1, X2));
                    LastRefLine = NewRefLine;
                }

                StartX = ArcAdd * CalcArcAdd;
                LastX = LastX + StartX;

                Iterations++;
                if (LastLoop)
                {
                    LastX = UVLSpan;
                }

                // The walk ends when it is within 0.1 of the span end or after 100 strips. The
                // final iteration snaps LastX to the span length so the loop condition ends it.
                if ((UVLSpan - LastX) <= (double)0.1 || Iterations >= 100)
                {
                    LastLoop = true;
                }
            } while (LastX != UVLSpan);

            //Super Cheezy - but reduces visual fat problem on one end.
            if (ZeroStart && BorderStubs.Count > 1)
            {
                // The last strip is removed and its width shared equally by the others, which are
                // rebuilt edge to edge from the first strip's outer edge. Five strips with a last
                // one 0.4 wide leave four strips, each widened by 0.1.
                float AdjustSize = BorderStubs[BorderStubs.Count - 1].Width() / (BorderStubs.Count - 1);
                BorderStubs.RemoveAt(BorderStubs.Count - 1);
                List<RectF> NewBorderStubs = new List<RectF>();
                float StartPoint = RightToLeft ? BorderStubs[0].Right : BorderStubs[0].Left;

                foreach (RectF Item in BorderStubs)
                {
                    if (RightToLeft)
                    {
                        NewBorderStubs.Add(new RectF(StartPoint - Item.Width() - AdjustSize, Item.Top, StartPoint, Item.Bottom));
                        StartPoint = NewBorderStubs[NewBorderStubs.Count - 1].Left;
                    }
                    else
                    {
                        NewBorderStubs.Add(new RectF(StartPoint, Item.Top, StartPoint + Item.Width() + AdjustSize, Item.Bottom));
                        StartPoint = NewBorderStubs[NewBorderStubs.Count - 1].Right;
                    }
                }
                BorderStubs = NewBorderStubs;
            }

            foreach (RectF BorderStub in BorderStubs)
            {
                // Each strip becomes an arc rectangle moved down by half its height and swept from
                // 0 to −180 degrees.
                ArcBounds = new RectF(BorderStub.Left, BorderStub.Top + (BorderStub.Height() / 2), BorderStub.Right, BorderStub.Bottom + +(BorderStub.Height() / 2));
                if (!IsFindingBounds)
                {
                    RenderingList.Add(ArcBounds, 0f, -180f, 3, Utility.DrawingGrades.High, false, IsExportingDrawings, ExportCurveQuality ).Draw(DrawingCanvas, LoadPen, 1f);
                }
                FinalBounds = Utility.UpdateBounds(FinalBounds, ArcBounds);
            }

            //Rotate Initial Load Value StartPoint and Draw Text
            string Load = (StartLoadValue == 0 ? "0" : Utility.Choose(0, StartLoadValueText.Split(' '), "")) + " --> " + (EndLoadValue == 0 ? "0 " + Utility.Choose(1, EndLoadValueText.Split(' '), "") : EndLoadValueText);
            BarStartPoint = Utility.RotateCenter(X1, X2, X1 + UVLSpan / 2, X2 - ArcSize / 3 - MaxArcSize / 3 - ArcSize / 3 / 2, RotationAngle);
            // The label built above keeps the first space-separated part of the start text, then "
            // --> ", then the full end text. A zero start is written as "0", and a zero end as "0
            // " followed by the second part of the end text.
            DrawText(ref FinalBounds, ref HotSpot, ref DrawingCanvas, TextPen, RenderingPaints.Text, BarStartPoint.X, BarStartPoint.Y, UVLSpan, Load, TextSize, CentralizeText, TextStyle, Underline, StrikeThru, "", Utility.TextF.DrawStyles.FitDownIgnore);
        }

        /// <summary>
        /// Draws a uniform load as evenly spaced arrows with a top line joining them, and places
        /// the value label above. Arrow length scales with the load's share of the largest
        /// distributed load. The label box is returned through HotSpot.
        /// </summary>
        private void DrawUDL2(ref RectF FinalBounds, ref RectF HotSpot, ref Canvas DrawingCanvas, float OnSpanStartX, float OnSpanStartY, float DistanceFromOnSpanLeft,
                                         float UDLSpan, float LoadValue, float MaxUDLValue, float MinUDLValue, float MinDLSpan, float MaxSize, float RotationAngle,
                                         string LoadValueText, float TextSize, bool CentralizeText = true, Android.Graphics.TypefaceStyle TextStyle = 0, bool Underline = false, bool StrikeThru = false)
        {
            PointF BarStartPoint = new PointF();

            /* Recalculate New Drawing Width Based On Extent Of The Load.
               Lines are drawn by starting at the edge of the load structure and always projecting downwards. */
            float X1 = OnSpanStartX + DistanceFromOnSpanLeft;
            float X2 = OnSpanStartY;

            /* Calculates BarSize
    	       Use Discrete Bar Sizes: 300 = max size
                                       200 = max/2 size
                                       100 = min   size
                                       (At the time, 900 was max, interpolation done accordingly.)
            */
            float BarSize = Utility.Interpolate(LoadValue, MaxUDLValue, 0, MaxSize / 1.85f, (float)0);
            // Arrow heads are a quarter of the bar length but at least 0.1. If the bar itself is
            // shorter than that, they become a third of the bar.
            float BarDensity = BarSize * 0.25f;
            float UseBarMinSize = 0.1f;

            if (BarDensity < UseBarMinSize)
            {
                BarDensity = UseBarMinSize;
            }

            if (BarSize < BarDensity)
            {
                BarDensity = BarSize / 3;
            }

            // Bar spacing is a twentieth of the smallest distributed-load span, at least 0.15,
            // then adjusted so bars land on both ends. A span of 2 with a smallest span of 3.5
            // gives 0.175, then 12 bars and a final spacing of 2/11 ≈ 0.182.
            float BarSpacing = MinDLSpan / 20;
            if (BarSpacing < 0.15f)
            {
                BarSpacing = 0.15f;
            }

            int Bars = (int)(UDLSpan / BarSpacing) + 1;
            BarSpacing = UDLSpan / (Bars - 1);
            float StartX = X1 + UDLSpan / 2;
            float BarY = OnSpanStartY - BarSize - MaxSize / 3;
            float CursorX = X1;

            for (int i = 1; i <= Bars; i++)
            {
                // Each bar is built horizontally from the cursor and turned −90 degrees about its
                // foot on the beam, then gets an arrow head at that foot.
                Utility.LineF Part = new Utility.LineF(CursorX, OnSpanStartY, CursorX + BarSize, OnSpanStartY, -90, CursorX, OnSpanStartY);
                if (!IsFindingBounds)
                {
                    RenderingList.Add(Part.X1, Part.Y1, Part.X2, Part.Y2, 3, Utility.DrawingGrades.High).Draw(DrawingCanvas, LoadPen );
                }

                FinalBounds = Utility.UpdateBounds(FinalBounds, Part);

                DrawArrowHead(ref FinalBounds, ref DrawingCanvas, ref LoadPen, RenderingPaints.Load, CursorX, OnSpanStartY, BarDensity, 40, -90);
                CursorX = CursorX + BarSpacing;
            }

            //Draw Horizontal Line
            if (!IsFindingBounds)
            {
                RenderingList.Add(X1, OnSpanStartY - BarSize, X1 + UDLSpan, OnSpanStartY - BarSize, 3, Utility.DrawingGrades.High).Draw(DrawingCanvas, LoadPen );
            }

            //Rotate Initial Load Value StartPoint
            BarStartPoint = Utility.RotateCenter(X1, X2, StartX, BarY, RotationAngle);
            DrawText(ref FinalBounds, ref HotSpot, ref DrawingCanvas, TextPen, RenderingPaints.Text, BarStartPoint.X, BarStartPoint.Y, UDLSpan, LoadValueText, TextSize, CentralizeText, TextStyle, Underline, StrikeThru, "", Utility.TextF.DrawStyles.FitDownIgnore);
        }

        /// <summary>
        /// Bar-style varying load. Bar length is interpolated along the span between the start and
        /// end sizes, and a top line joins the first and last bar tops. Arrow heads are drawn only
        /// on bars long enough to hold them. Spacing and label follow DrawUDL2 and DrawUVL.
        /// </summary>
        private void DrawUVL2(ref RectF FinalBounds, ref RectF HotSpot, ref Canvas DrawingCanvas, float OnSpanStartX, float OnSpanStartY, float DistanceFromOnSpanLeft,
                                         float UVLSpan, float StartLoadValue, float EndLoadValue, float MaxUDLValue, float MinUDLValue, float MinDLSpan, float MaxSize, float RotationAngle,
                                         string StartLoadValueText, string EndLoadValueText, float TextSize, bool CentralizeText = true, Android.Graphics.TypefaceStyle TextStyle = 0, bool Underline = false, bool StrikeThru = false)
        {
            PointF BarStartPoint = new PointF();

            /* Recalculate New Drawing Width Based On Extent Of The Load.
               Lines are drawn by starting at the edge of the load structure and always projecting downwards. */
            float X1 = OnSpanStartX + DistanceFromOnSpanLeft;
            float X2 = OnSpanStartY;

            /* Calculates BarSize
    	       Use Discrete Bar Sizes: 300 = max size
                                       200 = max/2 size
                                       100 = min   size
                                       (At the time, 900 was max, interpolation done accordingly.)
            */

            float StartBarSize = Utility.Interpolate(StartLoadValue, MaxUDLValue, 0, MaxSize / 1.85f, 0);
            float EndBarSize = Utility.Interpolate(EndLoadValue, MaxUDLValue, 0, MaxSize / 1.85f, 0);

            // Arrow-head size follows the larger end, with the same minimum and fallback as
            // DrawUDL2.
            float BarDensity = Math.Max(StartBarSize, EndBarSize) * 0.25f;
            float UseBarMinSize = 0.1f;

            if (BarDensity < UseBarMinSize)
            {
                BarDensity = UseBarMinSize;
            }

            if (Math.Max(StartBarSize, EndBarSize) < BarDensity)
            {
                BarDensity = Math.Max(StartBarSize, EndBarSize) / 3;
            }

            float BarSpacing = MinDLSpan / 20;
            if (BarSpacing < 0.15f)
            {
                BarSpacing = 0.15f;
            }

            int Bars = (int)(UVLSpan / BarSpacing) + 1;
            BarSpacing = UVLSpan / (Bars - 1);
            float HalfX = X1 + UVLSpan / 2;
            // The label level sits two thirds of the summed end sizes plus a third of the maximum
            // size away from the beam line.
            float BarY = OnSpanStartY - ((StartBarSize + EndBarSize) * (float)0.6666667) - MaxSize / 3;
            Utility.LineF TopLine = null;
            float CursorX = X1;
            float CursorBarSize = 0;

            for (int i = 1; i <= Bars; i++)
            {
                float LineSize = Utility.Interpolate(CursorBarSize, UVLSpan, 0, EndBarSize, StartBarSize);
                Utility.LineF Part = new Utility.LineF(CursorX, OnSpanStartY, CursorX + LineSize, OnSpanStartY, -90, CursorX, OnSpanStartY);
                if (!IsFindingBounds)
                {
                    RenderingList.Add(Part.X1, Part.Y1, Part.X2, Part.Y2, 3, Utility.DrawingGrades.High).Draw(DrawingCanvas, LoadPen );
                }

                FinalBounds = Utility.UpdateBounds(FinalBounds, Part);
                if (TopLine == null)
                {
                    TopLine = new Utility.LineF();
                    TopLine.X1 = Part.X2;
                    TopLine.Y1 = Part.Y2;
                }
                TopLine.X2 = Part.X2;
                TopLine.Y2 = Part.Y2;

                //Arrow Heads
                if (BarDensity <= LineSize)
                {
                    DrawArrowHead(ref FinalBounds, ref DrawingCanvas, ref LoadPen, RenderingPaints.Load, CursorX, OnSpanStartY, BarDensity, 40, -90);
                }
                CursorBarSize = CursorBarSize + BarSpacing;
                CursorX = CursorX + BarSpacing;
            }

            //Draw Horizontal Line
            if (!IsFindingBounds)
            {
                RenderingList.Add(TopLine.X1, TopLine.Y1, TopLine.X2, TopLine.Y2, 3, Utility.DrawingGrades.High).Draw(DrawingCanvas, LoadPen );
            }

            //Write Text
            string Load = (StartLoadValue == 0 ? "0" : Utility.Choose(0, StartLoadValueText.Split(' '), "")) + " --> " + (EndLoadValue == 0 ? "0 " + Utility.Choose(1, EndLoadValueText.Split(' '), "") : EndLoadValueText);

            //Rotate Initial Load Value StartPoint
            BarStartPoint = Utility.RotateCenter(X1, X2, HalfX, BarY, RotationAngle);
            DrawText(ref FinalBounds, ref HotSpot, ref DrawingCanvas, TextPen, RenderingPaints.Text, BarStartPoint.X, BarStartPoint.Y, UVLSpan, Load, TextSize, CentralizeText, TextStyle, Underline, StrikeThru, "", Utility.TextF.DrawStyles.FitDownIgnore);
        }

        /// <summary>
        /// Draws a concentrated moment: a 270-degree arc of radius 0.375 × size around the point,
        /// an arrow head at one end showing the direction, a vertical stem, a small pin circle at
        /// the point, and the value label above the stem. With a 90-degree sector, clockwise runs
        /// from 45 to 315 degrees and anticlockwise from 225 to 495.
        /// </summary>
        private void DrawMoment(ref RectF FinalBounds, ref RectF HotSpot, ref Canvas DrawingCanvas, bool IsOverlappingPointLoad, float OnSpanStartX, float OnSpanStartY, float DistanceFromOnSpanLeft,
                                            float RelativeStartPoint, float RelativeDimensionLength, BeamAnalysisLibrary.Beam.Load.Directions MomentDirection, float MomentArcSectorAngle,
                                            float MomentArcSize, float RotationAngle, string LoadValueText, float TextSize, bool CentralizeText = true, Android.Graphics.TypefaceStyle TextStyle = 0,
                                            bool Underline = false, bool StrikeThru = false)
        {
            float X1 = 0;
            float Y1 = 0;
            float ArcSize = 0;
            float Angle = 0;
            float StartAngle = 0;
            float EndAngle = 0;
            float To_DegPoint_X = 0;
            float To_DegPoint_Y = 0;
            float Space = 0;
            float W = 0;
            float RimOffset = 0;
            float OverlapOffsetY = 0;
            PointF CurveReference = new PointF();

            /* Calculated New Drawing Width Based on extent of the load.
               Lines are drawn by starting at the edge of the load structure and always projecting downwards. */
            X1 = OnSpanStartX + DistanceFromOnSpanLeft;
            Y1 = OnSpanStartY;
            ArcSize = 0.375f * MomentArcSize;
            RimOffset = 0.25f * MomentArcSize;

            /* Draw the Moment Arc depending on the Moment Arc Direction */
            if (MomentDirection == BeamAnalysisLibrary.Beam.Load.Directions.Clockwise)
            {
                /* Draw the arrow Head with the two lines */
                StartAngle = MomentArcSectorAngle / 2;
                // For clockwise, the arrow sits at the start angle and points along 135 degrees
                // (start plus 90); anticlockwise uses the end angle and start plus 180.
                EndAngle = 360 - StartAngle;
                Angle = StartAngle + 90;
                CurveReference = Utility.PointFromRadius(X1, Y1, ArcSize, StartAngle);
            }
            else
            {
                /* Draw the arrow Head with the two lines */
                StartAngle = 180 + MomentArcSectorAngle / 2;
                EndAngle = 360 + 180 - MomentArcSectorAngle / 2;
                Angle = StartAngle + 180;
                CurveReference = Utility.PointFromRadius(X1, Y1, ArcSize, EndAngle);
            }

            To_DegPoint_X = CurveReference.X;
            To_DegPoint_Y = CurveReference.Y;

            /* body of the load - draw a vertical line - spaced slightly higher with overlap to separate adjacent neighboring load symbols - assuming is present */
            Space = Y1 - (MomentArcSize + MomentArcSize / 6);
            W = Y1 - 0.75f * MomentArcSize;
            // The stem and label are raised by size/2.5 when a point load shares the spot.
            OverlapOffsetY = IsOverlappingPointLoad ? (MomentArcSize / 2.5f) : 0;

            /* Draw The Catrionic Moment Vertical Line Body */
            RectF Arc = new RectF(X1 - ArcSize, Y1 - ArcSize, X1 + ArcSize, Y1 + ArcSize);

            if (!IsFindingBounds)
            {
                RenderingList.Add(Arc, StartAngle, EndAngle - StartAngle, 3, Utility.DrawingGrades.High, false, IsExportingDrawings, ExportCurveQuality ).Draw(DrawingCanvas, LoadPen, 1f);
            }

            FinalBounds = Utility.UpdateBounds(FinalBounds, Arc);
            // The arrow head is tilted 12.5 degrees one way or the other with the direction, and
            // turned by RotationAngle.
            DrawArrowHead(ref FinalBounds, ref DrawingCanvas, ref LoadPen, RenderingPaints.Load, To_DegPoint_X, To_DegPoint_Y, RimOffset, 60, Angle + RotationAngle + (MomentDirection == BeamAnalysisLibrary.Beam.Load.Directions.Clockwise ? 12.5f : -12.5f));
            Utility.LineF Vertical = new Utility.LineF(X1, Y1, X1, Y1 - (0.8f * MomentArcSize) - OverlapOffsetY, 0, 0, 0);

            if (!IsFindingBounds)
            {
                RenderingList.Add(Vertical.X1, Vertical.Y1, Vertical.X2, Vertical.Y2, 4, Utility.DrawingGrades.Low).Draw(DrawingCanvas, DimensionPen, 1f);
            }
            FinalBounds = Utility.UpdateBounds(FinalBounds, Vertical);

            //Draw The Catrionic Moment Pin
            if (!IsFindingBounds)
            {
                RenderingList.Add(X1, Y1, ArcSize / 10, 4, Utility.DrawingGrades.Low, false, IsExportingDrawings, ExportCurveQuality ).Draw(DrawingCanvas, DimensionPen, 1f);
            }

            // The bounds include a small box around the pin.
            FinalBounds = Utility.UpdateBounds(FinalBounds, X1, Y1, ArcSize / 5, ArcSize / 5);

            if (RelativeDimensionLength != 0)
            {
                // The label is shortened to ".." or "." as for the point load, tested against the
                // gap to the nearest spot load.
                Utility.TextF.TextFitting Fit = Utility.TextF.TextFit(TextPen, Utility.TextF.DrawStyles.FitDownIgnore, RelativeStartPoint, W, RelativeDimensionLength, LoadValueText, USE_TEXT_SIZE, true, 0, false, false);
                switch (Fit)
                {
                    case Utility.TextF.TextFitting.SomewhatTooWide:
                    case Utility.TextF.TextFitting.TooWide:
                        LoadValueText = "..";
                        break;
                    case Utility.TextF.TextFitting.TooTight:
                        LoadValueText = ".";
                        break;
                }
            }

            /* Draw the load value text - added the width of the arrow plus 20 percent of the arrow. */
            float Length = 3 * MomentArcSize;

            DrawText(ref FinalBounds, ref HotSpot, ref DrawingCanvas, TextPen, RenderingPaints.Text, X1, Space - OverlapOffsetY, Length, LoadValueText, TextSize, CentralizeText, TextStyle, Underline, StrikeThru, "", Utility.TextF.DrawStyles.FitDownIgnore);
        }

        /// <summary>
        /// Draws a dimension: a line extending a quarter Size past both ends, end ticks, diagonal
        /// slashes through the ends, and the text centred above. With StartX 0, Length 4, Size 0.5,
        /// StartY 0 and Drop 1.625, the line lies at y 1.375 from −0.125 to 4.125.
        /// </summary>
        private void DrawHorizontalDimension(ref RectF FinalBounds, ref Canvas DrawingCanvas, float StartX, float StartY, float Length, float Size, float Drop, string Text,
                                             float TextSize, string Font = "")
        {
            float X1 = 0;
            float FirstY = 0;
            float LineEnd = 0;

            LineEnd = Length + Size / 2;
            X1 = StartX - Size / 4;
            FirstY = StartY + Drop;
            float Offset = 0;

            if (!IsFindingBounds)
            {
                RenderingList.Add(X1, FirstY - Size / 2, X1 + LineEnd, FirstY - Size / 2, 4, Utility.DrawingGrades.Low).Draw(DrawingCanvas, DimensionPen, 1f);
                RenderingList.Add(StartX, FirstY - Size / 8, StartX, FirstY - Size + Size / 8, 4, Utility.DrawingGrades.Low).Draw(DrawingCanvas, DimensionPen, 1f);
                RenderingList.Add(StartX + Length, FirstY - Size / 8, StartX + Length, FirstY - Size + Size / 8, 4, Utility.DrawingGrades.Low).Draw(DrawingCanvas, DimensionPen, 1f);
                Offset = Size / 4;
                RenderingList.Add(StartX + Offset, FirstY - Offset, StartX - Offset, FirstY - Size + Offset, 4, Utility.DrawingGrades.Low).Draw(DrawingCanvas, DimensionPen, 1f);
                RenderingList.Add(StartX + Length + Offset, FirstY - Offset, StartX + Length - Offset, FirstY - Size + Offset, 4, Utility.DrawingGrades.Low).Draw(DrawingCanvas, DimensionPen, 1f);
            }

            // The text is allowed three quarters of the dimension's length and sits Size/3.5 above
            // the base level.
            float W = Length * (float)0.75;
            float CX = StartX + Length / 2;
            float CY = FirstY - Size / 3.5f;

            DrawText(ref FinalBounds, ref DrawingCanvas, TextPen, RenderingPaints.Text, CX, CY, W, Text, TextSize, true, 0, false, false, "", Utility.TextF.DrawStyles.FitDownIgnore);
            FinalBounds = Utility.UpdateBounds(FinalBounds, X1, FirstY - Size / 2);
            FinalBounds = Utility.UpdateBounds(FinalBounds, StartX + LineEnd + Offset, FirstY + Size / 2);
        }

        /// <summary>
        /// Draws an arrow head pointing at (CentreX, CentreY): two barbs at ±15 degrees,
        /// ArrowHeadSize long and turned by RotationAngle, joined back to a notch PercentDip
        /// percent of the size along RotationAngle. Size 0.25 with 40 puts the notch 0.1 from the
        /// tip. Only the barbs are added to FinalBounds, and only outside the measuring pass.
        /// </summary>
        private void DrawArrowHead(ref RectF FinalBounds, ref Canvas DrawingCanvas, ref Paint Pen, RenderingPaints PenType, float CentreX, float CentreY, float ArrowHeadSize, int PercentDip, float RotationAngle)
        {
            Utility.LineF Part;
            PointF Line1End = new PointF();
            PointF Line2End = new PointF();
            PointF ArrowTailTip = new PointF();
            PointF Centre = new PointF(CentreX, CentreY);

            Line1End = Utility.PointFromRadius(CentreX, CentreY, ArrowHeadSize, 15.0);
            Part = new Utility.LineF(Centre, Line1End, RotationAngle, CentreX, CentreY); 

            if (!IsFindingBounds)
            {
                RenderingList.Add(Part.X1, Part.Y1, Part.X2, Part.Y2, (int)PenType, Utility.DrawingGrades.High).Draw(DrawingCanvas, Pen, 1f);
                FinalBounds = Utility.UpdateBounds(FinalBounds, Part);
            }
            Line1End = new PointF(Part.X2, Part.Y2);
            Line2End = Utility.PointFromRadius(CentreX, CentreY, ArrowHeadSize, 345.0);
            Part = new Utility.LineF(Centre, Line2End, RotationAngle, CentreX, CentreY);
            if (!IsFindingBounds)
            {
                RenderingList.Add(Part.X1, Part.Y1, Part.X2, Part.Y2, (int)PenType, Utility.DrawingGrades.High).Draw(DrawingCanvas, Pen, 1f);
                FinalBounds = Utility.UpdateBounds(FinalBounds, Part);
            }

            Line2End = new PointF(Part.X2, Part.Y2);

            //NOTE: PercentDip is to specify how sharp the arrow head will be - there is a visible V shaped dip - the smaller the value of the use percent dip, the sharper the head.
            float Arrow = (float)(PercentDip / 100f * ArrowHeadSize);
            ArrowTailTip = Utility.PointFromRadius(CentreX, CentreY, Arrow, RotationAngle);

            if (!IsFindingBounds)
            {
                RenderingList.Add(ArrowTailTip.X, ArrowTailTip.Y, Line1End.X, Line1End.Y, (int)PenType, Utility.DrawingGrades.High).Draw(DrawingCanvas, Pen, 1f);
                RenderingList.Add(ArrowTailTip.X, ArrowTailTip.Y, Line2End.X, Line2End.Y, (int)PenType, Utility.DrawingGrades.High).Draw(DrawingCanvas, Pen, 1f);
            }
        }

        /// <summary>
        /// Draws text when the caller needs neither the overall nor the text bounds; both go into
        /// throwaway rectangles. Tag lets callers mark the text, as the deflection labels do.
        /// </summary>
        private void DrawText(ref Canvas DrawingCanvas, Paint Pen, RenderingPaints PenType, float CenterX, float CenterY, float AllowableWidth, string Text, float TextSize, bool Centralize = true, Android.Graphics.TypefaceStyle TextStyle = 0, bool Underline = false, bool StrikeThru = false, string PenData = "", Utility.TextF.DrawStyles DrawStyle = Utility.TextF.DrawStyles.Normal, string Tag = "")
        {
            RectF FinalBounds = new RectF(), FinalTextBounds = new RectF();
            DrawText(ref  FinalBounds, ref FinalTextBounds, ref DrawingCanvas, Pen, PenType, CenterX, CenterY, AllowableWidth, Text, TextSize, Centralize, TextStyle, Underline, StrikeThru, PenData, DrawStyle, Tag);
        }

        /// <summary>
        /// Grows the caller's bounds by the text box without returning the box itself.
        /// </summary>
        private void DrawText(ref RectF FinalBounds, ref Canvas DrawingCanvas, Paint Pen, RenderingPaints PenType, float CenterX, float CenterY, float AllowableWidth, string Text, float TextSize, bool Centralize = true, Android.Graphics.TypefaceStyle TextStyle = 0, bool Underline = false, bool StrikeThru = false, string PenData = "", Utility.TextF.DrawStyles DrawStyle = Utility.TextF.DrawStyles.Normal)
        {
            RectF FinalTextBounds = new RectF();
            DrawText(ref FinalBounds, ref FinalTextBounds, ref DrawingCanvas, Pen, PenType, CenterX, CenterY, AllowableWidth, Text, TextSize, Centralize, TextStyle, Underline, StrikeThru, PenData, DrawStyle);
        }

        /// <summary>
        /// Draws text only if its box does not intersect LastTextBounds, with the padding 10 handed
        /// to Utility.BoundsIntersecting. An empty LastTextBounds means the text is drawn. When the
        /// label is skipped, FinalTextBounds is not reassigned.
        /// </summary>
        private void DrawText(ref Canvas DrawingCanvas, ref RectF FinalBounds, ref RectF FinalTextBounds, RectF LastTextBounds, Paint Pen, RenderingPaints PenType, float CenterX, float CenterY, float AllowableWidth, string Text, float TextSize, bool Centralize = true, Android.Graphics.TypefaceStyle TextStyle = 0, bool Underline = false, bool StrikeThru = false, string PenData = "", Utility.TextF.DrawStyles DrawStyle = Utility.TextF.DrawStyles.Normal)
        {
            if (!LastTextBounds.IsEmpty)
            {
                if (!Utility.BoundsIntersecting(Utility.TextF.TextBounds( Pen, DrawStyle,  CenterX, CenterY, AllowableWidth, Text, TextSize, Centralize, TextStyle, Underline, StrikeThru), LastTextBounds, 10, 10))
                {
                    DrawText(ref FinalBounds, ref FinalTextBounds, ref DrawingCanvas, Pen, PenType, CenterX, CenterY, AllowableWidth, Text, TextSize, Centralize, TextStyle, Underline, StrikeThru, PenData, DrawStyle);
                }
            }
            else
            {
                DrawText(ref FinalBounds, ref FinalTextBounds, ref DrawingCanvas, Pen, PenType, CenterX, CenterY, AllowableWidth, Text, TextSize, Centralize, TextStyle, Underline, StrikeThru, PenData, DrawStyle);
            }
        }

        /// <summary>
        /// Core text routine. In the measuring pass it only computes the box from a TextF that is
        /// never cached. Otherwise it adds the text to the cache and draws it, which reports the
        /// drawn box. Either way the box is returned in FinalTextBounds and merged into
        /// FinalBounds.
        /// </summary>
        private void DrawText(ref RectF FinalBounds, ref RectF FinalTextBounds, ref Canvas DrawingCanvas, Paint Pen, RenderingPaints PenType, float CenterX, float CenterY, float AllowableWidth, string Text, float TextSize, 
                              bool Centralize = true, Android.Graphics.TypefaceStyle TextStyle = 0, bool Underline = false, bool StrikeThru = false, string PenData = "", Utility.TextF.DrawStyles DrawStyle = Utility.TextF.DrawStyles.Normal, 
                              string Tag = "" )
        {
            FinalTextBounds = new RectF();
            if (IsFindingBounds)
            {
                FinalTextBounds = new Utility.TextF(CenterX, CenterY, AllowableWidth, Text, TextSize, (int)PenType, Utility.DrawingGrades.High, Tag, Centralize, TextStyle, Underline, StrikeThru, false, "", DrawStyle).TextBounds(Pen);
            }
            else
            {
                RenderingList.Add(CenterX, CenterY, AllowableWidth, Text, TextSize, (int)PenType, Utility.DrawingGrades.High, Tag, Centralize,
                                  TextStyle, Underline, StrikeThru, false, PenData, DrawStyle ).Draw(ref FinalTextBounds, ref DrawingCanvas, Pen);
            }

            FinalBounds = Utility.UpdateBounds(FinalBounds, FinalTextBounds);
        }

        /// <summary>
        /// Finds the stretch a spot load's label may use: by default from the beam start to the
        /// load. With a nearest spot load, it is the stretch between the two, starting from
        /// whichever lies further left. A load at 6 with a neighbour at 4 gives start 4 and length
        /// 2; with a neighbour at 7, start 6 and length 1; with none, start 0 and length 6.
        /// </summary>
        private void FindLoadDrawPosition(BeamAnalysisLibrary.Beam.Load Load, BeamAnalysisLibrary.Beam.Loadcase InLoadCase, out float StartPoint, out float DimensionLength)
        {
            StartPoint = 0;
            DimensionLength = (float)(Load.OnSpan.StartPoint + Load.Orientation.DistanceFromLeft);

            BeamAnalysisLibrary.Beam.Load SpotLoad = InLoadCase.Loading.NearestSpotLoad(Load);

            if (SpotLoad != null )
            {
                if (SpotLoad.StartPointOnBeam() < Load.StartPointOnBeam())
                {
                    StartPoint = (float)(SpotLoad.OnSpan.StartPoint + SpotLoad.Orientation.DistanceFromLeft);
                    DimensionLength = (float)(Load.OnSpan.StartPoint + Load.Orientation.DistanceFromLeft - (decimal)StartPoint);
                }
                else
                {
                    StartPoint = (float)(Load.OnSpan.StartPoint + Load.Orientation.DistanceFromLeft);
                    DimensionLength = (float)(SpotLoad.OnSpan.StartPoint + SpotLoad.Orientation.DistanceFromLeft - (decimal)(StartPoint));
                }
            }
        }

        #endregion Visuals

        #region Utilities
        /// <summary>
        /// Text counts as too small when the shorter view side divided by BaseSize, times the zoom,
        /// falls under 40. A 1080-pixel side, base size 30 and zoom 1 give 36, so labels draw in
        /// tiny mode; zoom 1.2 gives 43.2 and full text.
        /// </summary>
        private bool TextTooSmall()
        {                   
            float ViewSize = ViewBounds.Height() < ViewBounds.Width() ? ViewBounds.Height() : ViewBounds.Width();
            float BeamToViewRatio = ViewSize / BaseSize * ScaleFactor;
            float Threshold = 40f;


            if (BeamToViewRatio < Threshold )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs DrawBeam from the origin with IsFindingBounds set and a blank canvas, so nothing is
        /// drawn or cached and only the extent is collected. UpdateDrawingTransforms uses the
        /// result to centre and fit the drawing. The hot spots this pass builds are replaced when
        /// DrawBeam next runs for real.
        /// </summary>
        private RectF FindDrawingBounds()
        {
            Canvas Dummy = new Canvas();
            RectF Bounds = new RectF();
            IsFindingBounds = true;
            DrawBeam(ref Bounds, ref Dummy, 0, 0);
            IsFindingBounds = false;

            return Bounds;
        }

        /// <summary>
        /// Note: This is a primary absolute point map of the visible screen.
        /// Absolute means absolute to the width and height of the display -
        /// useful for evaluations of WITHIN screen bounds.
        /// </summary>
        private RectF VisibleScreenBounds(bool InWorldCoordinates = true)
        {
            float LocalX = ViewBounds.Left;
            float LocalY = ViewBounds.Top;
            float ReawX = ViewBounds.Right;
            float ReawY = ViewBounds.Bottom;

            if (InWorldCoordinates)
            {
                ToWorldCoordinates(LocalX, LocalY, out LocalX, out LocalY);
                ToWorldCoordinates(ReawX, ReawY, out ReawX, out ReawY);
            }

            // The view's corners are passed through ToWorldCoordinates and the box resized by
            // Utility.ResizeBounds with 5. The result drives culling in RenderDrawings, the grid
            // extent and the tap height test.
            return Utility.ResizeBounds(new RectF(LocalX, LocalY, ReawX, ReawY), 5);
        }

        /// <summary>
        /// Shows or hides a node marker at NodePoint on the BMD and SFD axes directly in the cache,
        /// without a rebuild; Invalidate makes it appear on the next replay. Adding appends up to
        /// two markers tagged "NODE_" plus the position. Removing checks the last two low-priority
        /// items and deletes any with that tag, so the markers must still be the last two and at
        /// least two items must exist. An active loadcase is needed.
        /// </summary>
        internal void UpdateSpecialNodeVisibility(float NodePoint, bool IsVisible )
        {
            bool BMD = Database.Settings.DRAWING_SHOW_BMD;
            bool SFD = Database.Settings.DRAWING_SHOW_SFD;
            string RenderingTag = "NODE_" + NodePoint;
            // PlotY repeats DrawBMD's axis height: Y plus support size, dimension drop and plot
            // drop. SFDCtrY adds the 2.5 plot-drop gap when the BMD is shown, as DrawBeam does,
            // and both are snapped under the same grid condition.
            float PlotY = StartY + USE_SUPPORT_SIZE + USE_DIM_DROP + USE_PLOT_DROP;
            float SFDCtrY = StartY + USE_SUPPORT_SIZE + USE_DIM_DROP + USE_PLOT_DROP + (BMD ? USE_PLOT_DROP * 2.5f : 0);

            if (Database.Settings.GRID_TYPE == Database.ApplicationSettings.GridTypes.Both || Database.Settings.GRID_TYPE == Database.ApplicationSettings.GridTypes.Vertical)
            {
                PlotY = Utility.FitToGrid(StartY, PlotY, Database.Settings.GRID_YSPACING, Utility.FitToGridTypes.Normal);
                SFDCtrY = Utility.FitToGrid(StartY, SFDCtrY, Database.Settings.GRID_YSPACING, Utility.FitToGridTypes.Normal);
            }

            PlotPen.Color = Database.ColorFromIndex(Beam.BeamLoadcases.ActiveLoadcase.PlotColor);
            string ColorID = Utility.Drawings.ReadPenProperties(PlotPen);

            //START TOGGLE
            if (IsVisible)
            {
                if (BMD)
                {
                    RenderingList.Add(StartX + NodePoint, PlotY, USE_NODE_SIZE, 6, Utility.DrawingGrades.Low, false, IsExportingDrawings, ExportCurveQuality, RenderingTag, ColorID);
                }

                if (SFD)
                {
                    RenderingList.Add(StartX + NodePoint, SFDCtrY, USE_NODE_SIZE, 6, Utility.DrawingGrades.Low, false, IsExportingDrawings, ExportCurveQuality, RenderingTag, ColorID);
                }
            }
            else
            {
                //REMOVE THE OLD TWO - BMD and SFD
                int iDx = RenderingList.LowPriorityDrawings.Count - 2;

                if (RenderingList.LowPriorityDrawings[iDx].Tag == RenderingTag)
                {
                    // After the first removal the former last item moves into the same index, so
                    // the second check examines it.
                    RenderingList.LowPriorityDrawings.Remove(RenderingList.LowPriorityDrawings[iDx]);
                }
                if (RenderingList.LowPriorityDrawings[iDx].Tag == RenderingTag)
                {
                    RenderingList.LowPriorityDrawings.Remove(RenderingList.LowPriorityDrawings[iDx]);
                }
            }

            Invalidate();
            //END TOGGLE
        }

        /// <summary>
        /// Converts a tap's screen X to a distance along the beam. World X is mapped from the hit
        /// region's horizontal extent onto the beam's bounds, then onto 0 to BaseSize, and clamped
        /// to that range.
        /// </summary>
        internal float ScreenPointToBeamPoint(int HitX, RectF HitRegion, RectF BeamBounds )
        {
            float WorldX = HitX;
            float WorldY = 0;

            ToWorldCoordinates(WorldX, WorldY, out WorldX, out WorldY);
            float BeamPointX = Utility.Interpolate(WorldX, HitRegion.Right, HitRegion.Left, BeamBounds.Right, BeamBounds.Left);
            BeamPointX = Utility.Interpolate(BeamPointX, BeamBounds.Right, BeamBounds.Left, BaseSize, 0);

            if (BeamPointX < 0)
            {
                BeamPointX = 0;
            }
            if (BeamPointX > BaseSize)
            {
                BeamPointX = BaseSize;
            }
            return BeamPointX;
        }

        /// <summary>
        /// Inverse of the canvas transform: subtract the view centre, divide by the fit scale,
        /// subtract the pan times the zoom, divide by the zoom. With a 1080-wide view, fit scale
        /// 90, PosX 0.5 and zoom 2, screen X 720 becomes 180, then 2, then 1, and finally world X
        /// 0.5. This holds because DrawingBounds is centred on the origin after a reset, which puts
        /// the scale pivots at world zero.
        /// </summary>
        internal void ToWorldCoordinates(float ScreenX, float ScreenY, out float WorldX, out float WorldY)
        {
            WorldX = ScreenX; WorldY = ScreenY;
            WorldX -= ViewBounds.Width() / 2; WorldY -= ViewBounds.Height() / 2;
            WorldX /= PrimaryScaleFactor; WorldY /= PrimaryScaleFactor;
            WorldX -= PosX * ScaleFactor; WorldY -= PosY * ScaleFactor;
            WorldX /= ScaleFactor; WorldY /= ScaleFactor;
        }

        /// <summary>
        /// Forward transform, the exact inverse of ToWorldCoordinates: world X 0.5 with the same
        /// values returns screen X 720.
        /// </summary>
        internal void ToScreenCoordinates(float WorldX, float WorldY, out float ScreenX, out float ScreenY)
        {
            ScreenX = WorldX; ScreenY = WorldY;
            ScreenX *= ScaleFactor; ScreenY *= ScaleFactor;
            ScreenX += PosX * ScaleFactor; ScreenY += PosY * ScaleFactor;
            ScreenX *= PrimaryScaleFactor; ScreenY *= PrimaryScaleFactor;
            ScreenX += ViewBounds.Width() / 2; ScreenY += ViewBounds.Height() / 2;
        }

        /// <summary>
        /// Returns an empty title and false when there is no active loadcase.
        /// </summary>
        private void FindCurrentLoadcaseParameters(out string Title, out bool IsAnalyzed)
        {
            Title = "";
            IsAnalyzed = false;

            if (Beam.BeamLoadcases.ActiveLoadcase != null)
            {
                IsAnalyzed = Beam.BeamLoadcases.ActiveLoadcase.Analysis.IsAnalyzed;
                Title = Beam.BeamLoadcases.ActiveLoadcase.Title;
            }
        }

        #endregion Utilities
    }
}
