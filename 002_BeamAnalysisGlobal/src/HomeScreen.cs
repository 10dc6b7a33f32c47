/*
 * Runs the main screen of a beam-analysis app. It connects the toolbar, the navigation drawer,
 * context and tip popups, a deflection-scale popup, a slide-up edit panel hosting a ViewPager of
 * edit tabs, and an in-app purchase flow. Most shared state and nearly every command live in the
 * static Database object, which OnCreate fills with this activity's views. The activity mostly
 * routes UI events into Database. Edit panel heights are kept separately for portrait and
 * landscape, restored from Settings and the saved-instance bundle, and changed by dragging the tab
 * strip. RegisterTouchDownEvent must record the touch-down position before TabLayout.Touch starts
 * a drag, because Touch_Event measures movement from that recorded point.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Widget;
using Android.Views;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Support.V4.View;
using Plugin.CurrentActivity;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using BeamAnalysisLibrary;
using static BeamAnalysisGlobal.Utility;

namespace BeamAnalysisGlobal
{
	[Activity(Label = "Simple Beam", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/AppTheme")]
	public partial class HomeScreen : AppCompatActivity, PopupMenu.IOnMenuItemClickListener
	{
        /// <summary>
        /// Kept as fields because popup positioning and panel sizing read their heights.
        /// </summary>
        private Android.Support.V7.Widget.Toolbar Toolbar;
        private Android.Support.Design.Widget.TabLayout TabLayout;

        /// <summary>
        /// Used to clear the edit tab adapter after the panel's hide animation has had time to run.
        /// </summary>
        private Android.OS.Handler ProgressHandler = new Android.OS.Handler();

        /// <summary>
        /// Lower bound for dragged and default panel heights, in the same pixel units as
        /// LayoutParameters.Height.
        /// </summary>
        private const int MinEditPanelHeight = 500;

        /// <summary>
        /// True only between OnResume and OnPause; PerformShowTip refuses to show tips while it is
        /// false.
        /// </summary>
        private bool IsActive;
        /// <summary>
        /// Set when a context or magnifier popup is shown and cleared by that popup's DismissEvent,
        /// so tips stay hidden while one is open.
        /// </summary>
        private bool PopupMenuOpen;
        /// <summary>
        /// Only written to and read from the bundle; IsEditPanelOpen checks panel visibility
        /// instead.
        /// </summary>
        private bool EditPanelOpen;
        /// <summary>
        /// Zero means not yet computed; ShowEditPanel fills each orientation's maximum on its first
        /// use.
        /// </summary>
        private int MaxPortriatEditPanelHeight;
        private int MaxLandscapeEditPanelHeight;
        /// <summary>
        /// Zero means no stored height; ShowEditPanel then computes a default and persists it to
        /// Settings.
        /// </summary>
        private int PortriatEditPanelHeight;
        private int LandscapeEditPanelHeight;
        /// <summary>
        /// Once true, later resumes delay the first tip by 8 seconds instead of 4.
        /// </summary>
        private bool HasShownTip;

        /// <summary>
        /// Drag state: while IsDraggingPanel is true, DispatchTouchEvent sends every event to
        /// Touch_Event; the other three hold the touch-down point recorded by
        /// RegisterTouchDownEvent.
        /// </summary>
        private bool IsDraggingPanel;
        private int ActivePointerId;
        private int LastTop;
        private float LastTouchY;

        protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.Layout_Main);

			// Registers this activity with the CurrentActivity plugin so plugins such as
			// InAppBilling can reach it.
			CrossCurrentActivity.Current.Init(this, savedInstanceState);

            // Pans the window instead of resizing it when the soft keyboard appears, so the
            // panel's layout height is not changed by the keyboard.
            Window.SetSoftInputMode(SoftInput.AdjustPan);

            // Persisted heights are loaded first; the bundle values below overwrite them when the
            // activity is being recreated.
            PortriatEditPanelHeight = Database.Settings.EditPanelPotriatHeight;
            LandscapeEditPanelHeight = Database.Settings.EditPanelLandscapeHeight;

            if (savedInstanceState != null)
			{
				EditPanelOpen = savedInstanceState.GetBoolean("EditPanelOpen");
				MaxPortriatEditPanelHeight = savedInstanceState.GetInt("MaxPortriatEditPanelHeight");
				MaxLandscapeEditPanelHeight = savedInstanceState.GetInt("MaxLandscapeEditPanelHeight");
				PortriatEditPanelHeight = savedInstanceState.GetInt("PortriatEditPanelHeight");
				LandscapeEditPanelHeight = savedInstanceState.GetInt("LandscapeEditPanelHeight");
				HasShownTip = savedInstanceState.GetBoolean("HasShownTip");
			}

			// Other code reaches this activity through Database.Home, for example the edit-panel
			// check in ShowContextPopupWindow.
			Database.Home = this;

			// These view references must be stored in Database before any of the handlers below
			// run, because every handler reads them from there.
			Database.UpSlidingPanel = FindViewById<FrameLayout>(Resource.Id.UpSlidingLayout);
			Database.EditTabs = FindViewById<ViewPager>(Resource.Id.EditTabs);
			Database.EditTabAddButton = FindViewById<LinearLayout>(Resource.Id.EditTab_AddButton);
			Database.EditTabApplyButton = FindViewById<LinearLayout>(Resource.Id.EditTab_ApplyButton);
			Database.EditTabDeleteButton = FindViewById<LinearLayout>(Resource.Id.EditTab_DeleteButton);

			TabLayout = FindViewById<Android.Support.Design.Widget.TabLayout>(Resource.Id.EditTabLayout);

			Toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar);
			SetSupportActionBar(Toolbar);
			SupportActionBar.SetTitle(Resource.String.app_name);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);

			Database.SlidingMenu = FindViewById<Android.Support.V4.Widget.DrawerLayout>(Resource.Id.MainLayout);
			// Ties the drawer to the toolbar's home button, and SyncState sets the icon to match
			// the drawer's current state.
			ActionBarDrawerToggle toggle = new ActionBarDrawerToggle(this, Database.SlidingMenu, Toolbar, Resource.String.OpenMenu, Resource.String.CloseMenu);
			Database.SlidingMenu.SetDrawerListener(toggle);
			toggle.SyncState();

			// On opening, the drawer header is refreshed and the floating action menu is closed,
			// so the two are never open together.
			Database.SlidingMenu.DrawerOpened += (c, e) =>
			{
				Database.IsSlidingMenuOpen = true;
				UpdateProjectMenuInformation();

				if (Database.ActionButton.IsOpened)
                    Database.ActionButton.Close(true);
			};

			Database.SlidingMenu.DrawerClosed += (c, e) =>
			{
				Database.IsSlidingMenuOpen = false;
			};
			
			FindViewById<NavigationView>(Resource.Id.NavigationViewMenu).NavigationItemSelected += NavigationView_NavigationItemSelected;

            FindViewById<ImageView>(Resource.Id.ClosePanel).Click += (c, e) => { Database.CancelEdit(true, false); };
            // Resets rather than removes: the beam's edit parameters are replaced with a default
            // beam under the same name, span and support selection go back to index 1, and
            // ChangesMade is set so the reset counts as an edit before the current tab is redrawn.
            FindViewById<LinearLayout>(Resource.Id.EditTab_DeleteButton).Click += (c, e) => {
				Database.Project.ActiveEdits[Database.Project.CurrentBeamName].SelectedSpanIndex = 1;
				Database.Project.ActiveEdits[Database.Project.CurrentBeamName].SelectedSupportIndex = 1;
				Database.Project.ActiveEdits[Database.Project.CurrentBeamName].ChangesMade = true;
				Database.Project.ActiveEdits[Database.Project.CurrentBeamName].EditParameters = Database.AppProject.CreateDefaultBeam();
				Database.Project.ActiveEdits[Database.Project.CurrentBeamName].EditParameters.Name = Database.Project.CurrentBeamName;
				((EditTabPagerAdapter)Database.EditTabs.Adapter).UpdateTab(Database.EditTabs.CurrentItem);
				Utility.Notify("Properties Reset to Default!", "", false);
			};
			Database.EditTabAddButton.Click += (c, e) => { Database.AddNewBeam(Database.Project.ActiveEdits[Database.Project.CurrentBeamName]); };
			// Apply dispatches on the edit type; edit types other than beam and loading do
			// nothing.
			Database.EditTabApplyButton.Click += (c, e) => {
				switch (Database.Project.ActiveEdits[Database.Project.CurrentBeamName].EditType)
				{
					case EditTabPagerAdapter.EditTypes.EditBeam: Database.UpdateBeam(Database.Project.ActiveEdits[Database.Project.CurrentBeamName]); break;
					case EditTabPagerAdapter.EditTypes.EditLoading: Database.UpdateLoadcases(Database.Project.ActiveEdits[Database.Project.CurrentBeamName]); break;
				}
			};

			// A touch-down on the tab strip starts a panel drag and returns without saving. Any
			// other event reaching the strip ends the drag and persists the panel's current height
			// for the current orientation.
			TabLayout.Touch += (object sender, View.TouchEventArgs e) =>
			{
				if ((e.Event.Action & MotionEventActions.Mask) == MotionEventActions.Down)
				{
					IsDraggingPanel = true;
					return;
				}
				else
				{
					IsDraggingPanel = false;
					UpdateAndSaveEditPanelHeight(Database.UpSlidingPanel.LayoutParameters.Height);
				}
			};
			
			// The content fragment is added only on first creation, because on recreation the
			// fragment manager restores it and adding it again would duplicate it.
			if (savedInstanceState == null)
				SupportFragmentManager.BeginTransaction().Add(Resource.Id.ContentContainer, new ContentFragment()).Commit();

			Database.AdPanel = FindViewById<LinearLayout>(Resource.Id.AdLayout);
			Database.AdViewer = FindViewById<Android.Gms.Ads.AdView>(Resource.Id.AdView);

			// MobileAds is initialized with this app ID before Database.LoadAds requests any ads.
			string MyAdKey = "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";
			Android.Gms.Ads.MobileAds.Initialize(this, MyAdKey);

			Database.LoadAds();
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			// Saves exactly the keys OnCreate reads back, so the panel sizes and the tip flag
			// survive rotation.
			outState.PutBoolean("EditPanelOpen", EditPanelOpen);
			outState.PutInt("PortriatEditPanelHeight", PortriatEditPanelHeight);
			outState.PutInt("LandscapeEditPanelHeight", LandscapeEditPanelHeight);
			outState.PutInt("MaxPortriatEditPanelHeight", MaxPortriatEditPanelHeight);
			outState.PutInt("MaxLandscapeEditPanelHeight", MaxLandscapeEditPanelHeight);
			outState.PutBoolean("HasShownTip", HasShownTip);

			base.OnSaveInstanceState(outState);
		}

		public override void OnBackPressed()
		{
			// Each back press closes only the first open item in this order: drawer, action menu,
			// edit panel, plot-all mode. The activity's default back handling runs only when none
			// of these apply.
			if (Database.IsSlidingMenuOpen)
				Database.SlidingMenu.CloseDrawers();
			else if (Database.ActionButton.IsOpened)
				Database.ActionButton.Close(true);
			else if (IsEditPanelOpen())
				Database.CancelEdit(true, false);
			else if (Database.Project.CurrentBeamFragment.FragmentView.PLOT_ALL)
				Database.ToggleLoadcase();
			else
				base.OnBackPressed();
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.ToolMenu, menu);

			if (menu != null)
			{
				var calculator = menu.FindItem(Resource.Id.MenuButton_ShowCalculator);
				// The calculator item is visible only in landscape; its visibility is decided each
				// time the menu is inflated.
				calculator.SetVisible(Utility.IsLandscapeMode(this));

				var exportCopy = menu.FindItem(Resource.Id.MenuButton_ExportCopy);
				var extra = menu.FindItem(Resource.Id.MenuButton_Extra);
				
				exportCopy.SetVisible(true);
				extra.SetVisible(true);
			}

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				// Each toolbar item opens a popup menu anchored to that item's own toolbar view;
				// clicks in it come back to OnMenuItemClick.
				case Resource.Id.MenuButton_ShowCalculator:
					ShowPopupMenu(Toolbar.FindViewById(Resource.Id.MenuButton_ShowCalculator), Resource.Menu.CalculatorMenu);
					return true;

				case Resource.Id.MenuButton_ExportCopy:
					ShowPopupMenu(Toolbar.FindViewById(Resource.Id.MenuButton_ExportCopy), Resource.Menu.DisplayMenu_ExportCopy);
					return true;

				case Resource.Id.MenuButton_Extra:
					ShowPopupMenu(Toolbar.FindViewById(Resource.Id.MenuButton_Extra), Resource.Menu.OptionsMenu);
					return true;

				default: return base.OnOptionsItemSelected(item);
			}
		}

		protected override void OnPostResume()
		{
			base.OnPostResume();
			
			// The demo prompt is scheduled 2 seconds after resume only while the demo has never
			// been viewed and has not been offered in this session. Otherwise tips are shown after
			// 4 seconds on the first resume and after 8 seconds on later ones.
			if (!Database.Settings.HasViewedDemo && !Database.HasPromptedForDemo)
			{
				//Schedule project opening to happen after all UI has been updated
				new Android.OS.Handler().PostDelayed(() =>
				{
					SuggestOpenExampleProject();
				}, 2000);
			}
			else
			{
				ShowTips(HasShownTip ? 8 : 4, 8);
				HasShownTip = true;
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			
			// Subscribed here and removed in OnPause, so repeated resume/pause cycles never attach
			// the handler twice.
			Database.EditTabs.PageSelected += EditTab_Selected;

			Database.ResizeOpenDialogs();
			IsActive = true;
		}

		protected override void OnPause()
		{
			base.OnPause();

			Database.EditTabs.PageSelected -= EditTab_Selected;

			IsActive = false;
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// The billing plugin receives every result before the file-chooser handling below.
			InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);

			Android.Net.Uri URI = null;

			// Request codes 0 and 1 both deliver a file URI. FinishChooseFile is called on every
			// result and receives null when the result is not Ok, data is missing, or the code is
			// something else.
			if (resultCode == Result.Ok && data != null && requestCode == 0)
				URI = data.Data;

			if (resultCode == Result.Ok && data != null && requestCode == 1)
				URI = data.Data;

			Database.FinishChooseFile(URI);
		}

		public override bool DispatchTouchEvent(MotionEvent ev)
		{
			// While a panel drag is active, events are consumed here and never reach child views.
			// Otherwise the touch-down point is recorded before normal dispatch, so it is already
			// stored when TabLayout.Touch starts a drag.
			if (IsDraggingPanel)
			{
				Touch_Event(ev);
				return true;
			}
			else
			{
				RegisterTouchDownEvent(ev);
				return base.DispatchTouchEvent(ev);
			}
		}

        #region Context Menu...
        /// <summary>
        /// Shows a context popup at the touched point for the hot region that was hit, and does
        /// nothing while the edit panel is open. Each region type inflates its own layout, and a
        /// Configure method fills it and returns its height through PopupHeight, which is then used
        /// to keep the popup above the floating button.
        /// </summary>
        internal void ShowContextPopupWindow(int X, int Y, CustomBeamView Display, Utility.HotRectF PopupContext)
		{
			try
			{
				if (Database.Home.IsEditPanelOpen())
                    return;

				PopupWindow Window = null;
				View WindowView = null;

				LayoutInflater Inflator = (LayoutInflater)GetSystemService(LayoutInflaterService);
				
				// Estimated offset from the display's Y to the window's Y. For example, a 56 px
				// toolbar and no tab strip give 70.
				int ActionBarHeight = (int)(Toolbar.Height * 1.25) + TabLayout.Height;
				int PopupHeight = 0;	//This will be set by the popup configuration function

				// If the type matches no case, Window stays null, the DismissEvent line throws,
				// and the empty catch leaves nothing shown.
				switch (PopupContext.Type)
				{
					case Utility.HotRegions.SuperImposedDiagrams:
						WindowView = Inflator.Inflate(Resource.Layout.Dialog_DisplayMenu_05, Database.Tabs, false);
						Window = new PopupWindow(WindowView, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, true);
						ConfigureCancelSuperImposeContextPopup(Display, Window, WindowView, out PopupHeight);
						break;

					case Utility.HotRegions.Load:
						WindowView = Inflator.Inflate(Resource.Layout.Dialog_DisplayMenu_05, Database.Tabs, false);
						Window = new PopupWindow(WindowView, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, true);
						ConfigureLoadContextPopup(Display, Window, WindowView, PopupContext.Tag, out PopupHeight);
						break;

					case Utility.HotRegions.Span:
						WindowView = Inflator.Inflate(Resource.Layout.Dialog_DisplayMenu_03, Database.Tabs, false);
						Window = new PopupWindow(WindowView, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, true);
						ConfigureSpanContextPopup(Display, Window, WindowView, PopupContext.Tag, X, Y + ActionBarHeight, out PopupHeight);
						break;

					case Utility.HotRegions.Support:
						WindowView = Inflator.Inflate(Resource.Layout.Dialog_DisplayMenu_04, Database.Tabs, false);
						Window = new PopupWindow(WindowView, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, true);
						ConfigureSupportContextPopup(Display, Window, WindowView, PopupContext.Tag, out PopupHeight);
						break;

					case Utility.HotRegions.BMD:
					case Utility.HotRegions.SFD:
						WindowView = Inflator.Inflate(Resource.Layout.Dialog_DisplayMenu_02, Database.Tabs, false);
						Window = new PopupWindow(WindowView, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, true);
						ConfigureDiagramsContextPopup(X, PopupContext.Bounds, Display, Window, WindowView, PopupContext.Tag, out PopupHeight);
						break;
				}

				// Height reserved for the floating button, as 40 dp in pixels times 1.25 plus 3.
				// Example at 3x density: 120 * 1.25 + 3 = 153. With a 1920 px screen and a 600 px
				// popup, the top can be at most 1167, so a tap at Y 1200 with offset 200 (1400) is
				// shown at 1167.
				int FabHeight = (int)(Utility.ToPixels(40) * 1.25) + 3;
				int PopupMaxBottomMargin = Utility.ScreenHeight(true) - PopupHeight - FabHeight;
				int NewYPosition = Y + ActionBarHeight;
				
				Window.DismissEvent += (c, e) => { PopupMenuOpen = false; };
				Window.AnimationStyle = Android.Resource.Style.AnimationToast;
				Window.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.OuterDialog));
				Window.ShowAtLocation(WindowView, GravityFlags.NoGravity, X, NewYPosition < PopupMaxBottomMargin ? NewYPosition : PopupMaxBottomMargin);
				PopupMenuOpen = true;
			}
            catch { }
		}

		/// <summary>
		/// Builds a popup menu for a toolbar button, with clicks routed to this activity's
		/// OnMenuItemClick.
		/// </summary>
		public void ShowPopupMenu(View Owner, int MenuResourceID)
		{
			PopupMenu popup = new PopupMenu(this, Owner);
			popup.SetOnMenuItemClickListener(this);
			popup.MenuInflater.Inflate(MenuResourceID, popup.Menu);

			// The copy and paste captions come from Database, and the paste entry is shown only
			// when Database.CanPaste is true.
			if (MenuResourceID == Resource.Menu.DisplayMenu_ExportCopy)
			{
				popup.Menu.FindItem(Resource.Id.DisplayMenu_Copy).SetTitle(Database.CopyCaption());
				popup.Menu.FindItem(Resource.Id.DisplayMenu_Export).SetTitle(Database.PasteCaption()).SetVisible(Database.CanPaste());
			}
            else if (MenuResourceID == Resource.Menu.OptionsMenu)
            {
                // The purchase entry is shown only when PrepareDisplay returns a nonzero value.
                popup.Menu.FindItem(Resource.Id.CalculatorMenu_TryPro).SetVisible(Database.PrepareDisplay() != 0);
			}

            popup.Show();
		}
		#endregion

		#region Menu Button Events...
		/// <summary>
		/// Calculator commands here pass true, while the same commands from the drawer pass false.
		/// Returning true marks the item as handled.
		/// </summary>
		bool PopupMenu.IOnMenuItemClickListener.OnMenuItemClick(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Resource.Id.CalculatorMenu_ForceCalc: Database.StartAnalysis(true); return true;
				case Resource.Id.CalculatorMenu_ClearResults: Database.ClearAnalysis(true); return true;
				case Resource.Id.DisplayMenu_Copy: Database.CopyBeam(); return true;
				case Resource.Id.DisplayMenu_Export: Database.PasteBeam(); return true;
				
				case Resource.Id.CalculatorMenu_MatrixOutput: 
					Database.ViewAnalysisMatrices(true);
					return true;

				case Resource.Id.CalculatorMenu_HTMLReport: 
					Database.ViewAnalysisReports(true);
					return true;

				case Resource.Id.DisplayMenu_Print: Database.ExportDiagrams(); return true;
				case Resource.Id.CalculatorMenu_TryPro:
                    BuyApp();
                    return true;

				case Resource.Id.MenuButton_Settings: Database.ShowSettings(); return true;

				// Shows a tip immediately regardless of the usual conditions and turns tips back
				// on in Settings.
				case Resource.Id.MenuButton_EndTip: ShowTips(0, 0, true); return true;
					
				case Resource.Id.MenuButton_FAQ: Database.ShowFAQ(); return true;
				case Resource.Id.MenuButton_SendBugReport:
					Utility.ComposeEmail(this, new List<string> { Database.CompanyEmail }, "Bug Report (" + Database.Settings.AppID + ")", "Report a Problem...", "Error composing email!");
					return true;

				case Resource.Id.MenuButton_FAQ2:
                    Database.ShowTermsOfUse(this, false, null);
                    return true;
				case Resource.Id.MenuButton_ContactUs:
                    Database.ShowContactUs();
                    return true;
				case Resource.Id.MenuButton_News:
                    Database.ShowNotifications();
                    return true;
				
				// Unknown IDs fall through to the activity's options-item handling.
				default:
					return base.OnOptionsItemSelected(item);
			}
		}
		#endregion

		#region Sliding Menu Events...
		/// <summary>
		/// The drawer is closed before the command runs; unknown item IDs are ignored.
		/// </summary>
		void NavigationView_NavigationItemSelected(object sender, Android.Support.Design.Widget.NavigationView.NavigationItemSelectedEventArgs e)
		{
			Database.SlidingMenu.CloseDrawers();

			switch (e.MenuItem.ItemId)
			{
				case Resource.Id.MenuButton_NewProject: Database.NewProject(); break;
				case Resource.Id.MenuButton_OpenProject: Database.OpenProject(); break;
				case Resource.Id.MenuButton_SaveProject: Database.SaveProject(); break;
				case Resource.Id.MenuButton_ForceCalc: Database.StartAnalysis(false); break;
				case Resource.Id.MenuButton_ClearResults: Database.ClearAnalysis(false); break;
				case Resource.Id.MenuButton_MatrixOutput: Database.ViewAnalysisMatrices(false); break;
				case Resource.Id.MenuButton_HTMLOutput: Database.ViewAnalysisReports(false); break;
			}
		}
		#endregion

		#region Edit Tab Events...
		/// <summary>
		/// Acts only when the current beam has an active edit state. The previously selected tab's
		/// OnLeaving can return a warning, which is shown as a toast, but the tab switch is never
		/// blocked.
		/// </summary>
		void EditTab_Selected(object sender, ViewPager.PageSelectedEventArgs e)
        {
			if(Database.Project.ActiveEdits.ContainsKey(Database.Project.CurrentBeamName))
            {
				EditTabPagerAdapter Pager = (EditTabPagerAdapter)Database.EditTabs.Adapter;
				Database.EditState State = Database.Project.ActiveEdits[Database.Project.CurrentBeamName];

				//Check if previous tab changes are OK. If not, warn user
				if (State.SelectedEditTab != null)
				{
					string Warning = ((EditTabPagerAdapter.IEditBeamTab)State.SelectedEditTab).OnLeaving();
					if (!string.IsNullOrEmpty(Warning))
						Toast.MakeText(Database.Home, Warning, ToastLength.Short).Show();
				}

				//Save new tab settings and update edit panel display
				State.SelectedTab = e.Position;
				Pager.UpdateTab(e.Position);
			}
        }

		/// <summary>
		/// Moves the panel's top edge with the finger. Movement is measured from LastTop and
		/// LastTouchY, which RegisterTouchDownEvent stored at touch-down.
		/// </summary>
		void Touch_Event(MotionEvent e)
		{
			var Action = e.Action & MotionEventActions.Mask;
			int pointerIndex = -1;

			switch (Action)
			{
				case MotionEventActions.Move:
					// The pointer ID recorded at touch-down is used, so a second finger does not
					// take over the drag.
					pointerIndex = e.FindPointerIndex(ActivePointerId);
					float Y = e.GetY(pointerIndex);
					int NewTop = Database.UpSlidingPanel.Top;
					// Example: with a top of 800 at touch-down, a height of 900 and touch-down Y
					// 50, a move to Y 20 gives NewBottomY = 770, Delta = -30 and NewHeight = 930,
					// so the panel grows by 30 px.
					int NewBottomY = LastTop - ((int)LastTouchY - (int)Y);
					int Delta = NewBottomY - NewTop;
					int NewHeight = Database.UpSlidingPanel.LayoutParameters.Height - Delta;
					int MaxHeight = Utility.IsPotriatMode(this) ? MaxPortriatEditPanelHeight : MaxLandscapeEditPanelHeight;

					// Moves that would make the height fall outside the range from
					// MinEditPanelHeight to the orientation's maximum are ignored, and the panel
					// stays where it was.
					if (NewHeight >= MinEditPanelHeight && NewHeight <= MaxHeight)
					{
						Database.UpSlidingPanel.Top = NewBottomY;
						Database.UpSlidingPanel.LayoutParameters.Height = NewHeight;
						Database.UpSlidingPanel.RequestLayout();
						// Only the in-memory height for the current orientation is updated here;
						// it is persisted through UpdateAndSaveEditPanelHeight.
						if (Utility.IsPotriatMode(this))
							PortriatEditPanelHeight = Database.UpSlidingPanel.LayoutParameters.Height;
						else
							LandscapeEditPanelHeight = Database.UpSlidingPanel.LayoutParameters.Height;
					}
					break;

				// Up and Cancel both end the drag, so later events go through normal dispatch
				// again.
				case MotionEventActions.Up:
					IsDraggingPanel = false;
					break;

				case MotionEventActions.Cancel:
					IsDraggingPanel = false;
					break;
			}
		}
		#endregion

		#region In-App Billing Events...
		/// <summary>
		/// Connects to billing and buys the product with a random 10-character developer payload.
		/// On success it stores and uploads a purchase record, then writes unlock keys on a
		/// background task before confirming to the user. Any exception shows a failure alert, and
		/// the finally block always disconnects.
		/// </summary>
		internal async void BuyApp()
		{
            try
            {
                string ProductID = "sba_global_unlock_all";

                //try to connect
                if (!await CrossInAppBilling.Current.ConnectAsync(ItemType.InAppPurchase))
                {
					ShowAlert(this, "Buy and Unlock App!", "Connection Error! Please, check that you have a valid internet connection and try again after a few minutes.", "OK");
					return;
                }

                // The same payload string goes into the purchase request and into the stored
                // purchase record.
                string PayLoad = CreateRandomKey(10, KeyTypes.Mixed, false);
                //try to purchase item
                InAppBillingPurchase purchase = await CrossInAppBilling.Current.PurchaseAsync(ProductID, ItemType.InAppPurchase, PayLoad);
                if (purchase == null)
                {
                    //Not purchased, notify the user
                    ShowAlert(this, "Buy and Unlock App!", "Your purchase could not be completed. You may wait a few minutes and then try again. For inquiries or technical support, see Contact Us in the options menu for contact details.", "OK");
                    return;
				}
				else
                {
					// Fields are separated by '|'. The user name, location and email have any '|'
					// replaced with '!' so that user input cannot add extra fields. The uploaded
					// flag is set to false before UploadInAppPurchase runs.
					Database.Settings.PurchasePayload = Database.Settings.AppID + "|" + Database.GetToken() + "|" + Database.Settings.UserName.Replace("|", "!") + "|" + Database.Settings.UserLocation.Replace("|", "!") + "|" + Database.Settings.UserEmailAddress.Replace("|", "!") + "|" + PayLoad + "|" + purchase.Id + "|" + purchase.PurchaseToken + "|" + purchase.State.ToString() + "|" + System.DateTime.Now.ToString();
					Database.Settings.PurchasePayloadUploaded = false;
					Database.Settings.Save();

					Database.UploadInAppPurchase();

					//Create a task to generate random keys in the background
					Task GenKeys = new Task(() =>
                    {
						// Drops the first two characters of a fixed decimal's text and splits the
						// rest at a random index from RandomInt(5, Length - 5), so both halves
						// keep several characters.
						string RandomString = 3.14159265359979m.ToString().Substring(2);
						int SplitIndex1 = Utility.RandomInt(5, RandomString.Length - 5);
						string HalfValue_01 = RandomString.Substring(0, SplitIndex1);
						string HalfValue_02 = RandomString.Substring(SplitIndex1);

						int WalkIn = 0;
						string Key = CreateRandomKey(Utility.RandomInt(30, 60), Utility.KeyTypes.Numeric, true);
						WalkIn = Utility.RandomInt((int)(Key.Length * 0.25f), (int)(Key.Length * 0.75f));
						if (WalkIn < 10) WalkIn += 10;
						// Format: WalkIn plus its own digit count, then the key with the half
						// inserted at WalkIn, then the half's length. Example: with WalkIn 12 and
						// a 7-character half, the key starts with "14" and ends with "7".
						Key = (WalkIn + (WalkIn.ToString().Length)).ToString() + Key.Insert(WalkIn, HalfValue_01) + HalfValue_01.Length.ToString();

						
						string Key2 = CreateRandomKey(Utility.RandomInt(30, 60), Utility.KeyTypes.Numeric, true);
						WalkIn = Utility.RandomInt((int)(Key2.Length * 0.25f), (int)(Key2.Length * 0.75f));
						if (WalkIn < 10) WalkIn += 10;
						Key2 = (WalkIn + (WalkIn.ToString().Length)).ToString() + Key2.Insert(WalkIn, HalfValue_02) + HalfValue_02.Length.ToString();
						
						// The existing '^'-separated storage list is read first so its entries 7
						// to 9 can be carried into the rewritten files.
						List<string> StorageList = Utility.OpenListFile(Database.GetSource(), true, "^");

						Database.Storage[0] = Key;
						Database.Storage[1] = Key2;

						// Writes the same 10-entry list to the three sources GetSource(1) to
						// GetSource(3). The fourth entry, -3, matches the UnlockMethod set below.
						for (int F = 1; F <= 3; F++)
						{
							string FilePath = Database.GetSource(F);
							List<string> NewList = new List<string>();
							NewList.Add(Key);
							NewList.Add(Key2);
							NewList.Add("0");
							NewList.Add("-3");
							NewList.Add(false.ToString());
							NewList.Add("");
							NewList.Add("");
							NewList.Add(StorageList[7]);
							NewList.Add(StorageList[8]);
							NewList.Add(StorageList[9]);

							Utility.SaveListFile(NewList, FilePath, true, "^");
						}

						// The first-ping payload is cleared and flagged for re-upload as a report
						// before PingFirstTime runs.
						Database.Settings.IsUnlocked = true;
						Database.Settings.UnlockMethod = -3;
						Database.Settings.UnlockDate = System.DateTime.Now.ToString();
						Database.Settings.FirstPingPayload = "";
						Database.Settings.FirstPingUploaded = false;
						Database.Settings.UploadFirstPingAsReport = true;
						Database.Settings.Save();
						Database.PingFirstTime(this, true);

						// Every beam in the open project receives both new keys through EndUpdate.
						foreach(Beam B in Database.Project.Beams)
                        {
							List<string> TempList = new List<string>();
							TempList.Add(Key);
							TempList.Add(Key2);
							B.EndUpdate(TempList.ToArray());
						}
					});

					// Awaiting the started task means the success alert appears only after the
					// keys are written, and any exception inside the task reaches the catch below.
					GenKeys.Start();
					await GenKeys;

					//Notify user of purchase success
					ShowAlert(this, "App Purchase Successful!", "Congratulations, your purchase of the app was completed successfully. All app features are now fully unlocked." + Utility.PARAGRAPH + "Enjoy!", "OK");
				}
            }
            catch
            {
                //Something bad has occurred, alert user
				ShowAlert(this, "Buy and Unlock App!", "Your purchase was not completed. You may wait a few minutes and then try again. For inquiries or technical support, see Contact Us in the options menu for contact details.", "OK");
			}
            finally
            {
                //Disconnect, it is okay if we never connected
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }
		#endregion

		#region ViewDemo...
		/// <summary>
		/// Marks the demo as offered before prompting, so later resumes in this session do not
		/// offer it again. Accepting persists HasViewedDemo, opens the example project and
		/// schedules tips after 2 seconds.
		/// </summary>
		private void SuggestOpenExampleProject()
		{
			Database.HasPromptedForDemo = true;
			ShowPrompt(this, "View Demo", "Would you like to open an example project right now?", "YES", "NO", 7000, delegate(int ReturnID, bool Response)
            {
				if(Response)
				{
					Database.Settings.HasViewedDemo = true;
					Database.Settings.Save();

					Database.OpenProjectFile(Database.ExampleProjectPath);
					ShowTips(2, 8);
					HasShownTip = true;
				}
			});
		}
		#endregion

		#region Edit Panel...
		/// <summary>
		/// Uses IsShown, which is true only when the panel and all of its ancestors are visible.
		/// </summary>
		public bool IsEditPanelOpen()
		{
			return Database.UpSlidingPanel.IsShown;
		}

		/// <summary>
		/// Opens the panel for the given beam if it is hidden, using the stored height for the
		/// current orientation, then shows the tabs matching the beam's edit type. Example: with a
		/// 1920 px screen and a 168 px toolbar, the maximum is 1920 - 420 = 1500 and the portrait
		/// default is 1275. In landscape with a 1080 px screen, the maximum is 660 and 0.7 of it is
		/// 462, which is raised to 500.
		/// </summary>
		public void ShowEditPanel(int BeamIndex)
		{
			string BeamName = Database.Project.Beam(BeamIndex).Name;
			EditTabPagerAdapter Pager = (EditTabPagerAdapter)Database.EditTabs.Adapter;
			
			if(!Database.UpSlidingPanel.IsShown)
            {
				if (Utility.IsPotriatMode(this))
				{
					if (PortriatEditPanelHeight == 0)
					{
						PortriatEditPanelHeight = ComputeDefaultEditPanelHeight(0.85f);
						Database.Settings.EditPanelPotriatHeight = PortriatEditPanelHeight;
						Database.Settings.Save();
					}

					if (MaxPortriatEditPanelHeight == 0)
						MaxPortriatEditPanelHeight = ComputeMaxEditPanelHeight();
				}
				else
				{
					if (LandscapeEditPanelHeight == 0)
					{
						LandscapeEditPanelHeight = ComputeDefaultEditPanelHeight(0.7f);
						Database.Settings.EditPanelLandscapeHeight = LandscapeEditPanelHeight;
						Database.Settings.Save();
					}

					if (MaxLandscapeEditPanelHeight == 0)
						MaxLandscapeEditPanelHeight = ComputeMaxEditPanelHeight();
				}

				Database.UpSlidingPanel.LayoutParameters.Height = Utility.IsPotriatMode(this) ? PortriatEditPanelHeight : LandscapeEditPanelHeight;
				Database.UpSlidingPanel.Visibility = ViewStates.Visible;
				Database.UpSlidingPanel.RequestFocus();
				// Slides the panel up from its measured height to its final position over 300 ms.
				Database.UpSlidingPanel.Animation = new Android.Views.Animations.TranslateAnimation(0, 0, Database.UpSlidingPanel.MeasuredHeight, 0);
				Database.UpSlidingPanel.Animation.Duration = 300;
				EditPanelOpen = true;
			}

			// The Add and Delete buttons appear only for beam edits and are hidden for other edit
			// types.
			var TabButtonVisibility = Database.Project.ActiveEdits[BeamName].EditType == EditTabPagerAdapter.EditTypes.EditBeam ? ViewStates.Visible : ViewStates.Gone;
			Database.EditTabAddButton.Visibility = TabButtonVisibility;
			Database.EditTabDeleteButton.Visibility = TabButtonVisibility;

			// A null adapter, for example after HideEditPanel cleared it, counts as type None, so
			// a new pager is always built in that case. Otherwise the existing pager is reused and
			// only updated when the edit type is unchanged.
			EditTabPagerAdapter.EditTypes PreviousEditType = EditTabPagerAdapter.EditTypes.None;
			if (Database.EditTabs.Adapter != null)
				PreviousEditType = Pager.EditType;

			if (Database.Project.ActiveEdits[BeamName].EditType != PreviousEditType)
				Pager = LoadEditTabs(BeamName, Database.Project.ActiveEdits[BeamName].EditType);
			else
				Pager.UpdateAdapter(BeamName, PreviousEditType);

			// Restores the tab that was last selected for this beam.
			Database.EditTabs.CurrentItem = Database.Project.ActiveEdits[BeamName].SelectedTab;

			if (Pager != null)
				Pager.UpdateTab(Database.Project.ActiveEdits[BeamName].SelectedTab);
		}

		/// <summary>
		/// Returns at once if the panel is already hidden. The adapter is cleared 300 ms later,
		/// matching the slide-down animation, so the next ShowEditPanel builds fresh tabs.
		/// </summary>
		public void HideEditPanel()
		{
			if (!Database.UpSlidingPanel.IsShown)
				return;

			Database.UpSlidingPanel.Visibility = ViewStates.Gone;
			Database.UpSlidingPanel.Animation = new Android.Views.Animations.TranslateAnimation(0, 0, 0, Database.UpSlidingPanel.MeasuredHeight);
			Database.UpSlidingPanel.Animation.Duration = 300;

			ProgressHandler.PostDelayed(() => { Database.EditTabs.Adapter = null; }, 300);
			EditPanelOpen = false;
		}
		#endregion

		#region Background Progress Buttons...
		/// <summary>
		/// Replaces the floating action button with the progress button, which is indeterminate
		/// while preparing; otherwise Progress is passed to UpdateProgress.
		/// </summary>
		public void ShowProgress(bool ShowPreparing, int Progress = 0)
		{
			Database.ActionButton.HideMenuButton(false);
			Database.ActionButton.Visibility = ViewStates.Invisible;

			Database.ProgressButton.Show(false);
			Database.ProgressButton.Max = 100;

			if (ShowPreparing)
			{
				Database.ProgressButton.SetShowProgressBackground(true);
				Database.ProgressButton.SetIndeterminate(true);
			}
			else UpdateProgress(Progress);
		}

		public void UpdateProgress(int Progress)
		{
		}

		/// <summary>
		/// Reverses ShowProgress by hiding the progress button and restoring the action button.
		/// </summary>
		public void HideProgress()
		{
			Database.ProgressButton.Hide(false);
			Database.ActionButton.ShowMenuButton(false);
			Database.ActionButton.Visibility = ViewStates.Visible;
		}
		#endregion

		#region Tips...
		/// <summary>
		/// With IsUserAction, a tip is shown at once regardless of conditions and tips are
		/// re-enabled in Settings. Otherwise ShowDelay and DismissDelay are in seconds, and a
		/// ShowDelay of 0 means no delay. Any exception is swallowed.
		/// </summary>
		public void ShowTips(int ShowDelay = 0, int DismissDelay = 8, bool IsUserAction = false)
		{
            try
            {
                if (IsUserAction)
				{
					PerformShowTip(true, 0);
					Database.Settings.ShowTips = true;
					Database.Settings.Save();
				}
				else if (ShowDelay == 0)
				{
					PerformShowTip(false, DismissDelay);
				}
				else
				{
					new Android.OS.Handler().PostDelayed(() =>
					{
						PerformShowTip(false, DismissDelay);
					}, ShowDelay * 1000);
				}
			}
            catch
            {
            }
		}

		/// <summary>
		/// Unless OverrideFlags is set, a tip is shown only when tips are enabled, none is showing,
		/// the edit panel, popups, drawer and action menu are all closed, the beam display is not
		/// zooming or moving, at least 30 seconds have passed since the last tip, and the activity
		/// is active.
		/// </summary>
		private void PerformShowTip(bool OverrideFlags, int DismissDelay = 8)
		{
            try
            {
                TimeSpan PassedTime = DateTime.Now - Database.LastTipViewTime;
                bool IsActivePage = IsActive;
                bool AreTipsEnabled = Database.Settings.ShowTips;
                bool NotCurrentlyShowingTip = !Database.IsShowingTip;
                bool NotViewingEditTab = !Database.Home.IsEditPanelOpen();
                bool NotShowingPopupMenu = !PopupMenuOpen;
                bool SlidingMenuClosed = !Database.IsSlidingMenuOpen;
                bool ActionMenuClosed = !Database.IsActionMenuOpen;
                bool BeanDisplayNotInMotion = !(Database.Project.CurrentBeamFragment.FragmentView.ZoomAnimationInProgress ||
                                                Database.Project.CurrentBeamFragment.FragmentView.MotionEventInProgress);
                bool HasElaspedSince30Seconds = PassedTime.TotalSeconds >= 30;

                if (!OverrideFlags)
                {
                    if (!AreTipsEnabled || !NotCurrentlyShowingTip || !NotViewingEditTab ||
                        !SlidingMenuClosed || !ActionMenuClosed || !HasElaspedSince30Seconds ||
                        !BeanDisplayNotInMotion || !NotShowingPopupMenu || !IsActivePage)
                    {
                        return;
                    }
                }

                // Both flags are set before the popup is built, so other calls made meanwhile see
                // a tip as already showing.
                Database.IsShowingTip = true;
                Database.LastTipViewTime = DateTime.Now;

                PopupWindow Window = null;
                View PopupView = null;

                LayoutInflater inflater = (LayoutInflater)GetSystemService(LayoutInflaterService);
                // Set once the user pages with Next or Back, so the timed auto-dismiss leaves the
                // tip open.
                bool AbortDismissal = false;

                PopupView = inflater.Inflate(Resource.Layout.Dialog_Tips, Database.Tabs, false);
                Window = new PopupWindow(PopupView, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, true);

                Window.DismissEvent += (c, e) => { Database.IsShowingTip = false; };

                EventHandler UpdateTipDisplay = (c, e) =>
                {
                    PopupView.FindViewById<TextView>(Resource.Id.Dialog_Tips_Title).Text = Database.AllTips[Database.TipDisplayList[Database.TipViewIndex]].Item1;
                    PopupView.FindViewById<TextView>(Resource.Id.Dialog_Tips_TextView).Text = Database.AllTips[Database.TipDisplayList[Database.TipViewIndex]].Item2;
                };

                PopupView.FindViewById<ImageView>(Resource.Id.Dialog_Tips_CloseButton).Click += (c, e) => { Window.Dismiss(); };

                CheckBox HideTips = PopupView.FindViewById<CheckBox>(Resource.Id.Dialog_Tips_CheckBox);
                HideTips.Click += (c, e) =>
                {
                    // Checking the box turns tips off, and unchecking it turns them back on.
                    Database.Settings.ShowTips = HideTips.Checked ? false : true;
                    Database.Settings.Save();
                };

                PopupView.FindViewById<ImageView>(Resource.Id.Dialog_Tips_NextButton).Click += (c, e) => {
                    Database.TipViewIndex = Database.NextTipIndex();
                    UpdateTipDisplay(null, null);
                    AbortDismissal = true;
                };

                PopupView.FindViewById<ImageView>(Resource.Id.Dialog_Tips_BackButton).Click += (c, e) => {
                    Database.TipViewIndex = Database.PreviousTipIndex();
                    UpdateTipDisplay(null, null);
                    AbortDismissal = true;
                };

                // The stored index is validated before the first display.
                Database.TipViewIndex = Database.ValidateTipIndex();
                UpdateTipDisplay(null, null);

                int NewXPosition = 0;
                int ScreenHeight = Utility.ScreenHeight(true);
                int TabsOffset = 0;
                int ActionBarHeight = (int)(Toolbar.Height * 1.25) + TabLayout.Height;
                // The window is assumed to be four times 40 dp tall. With Center gravity, the X
                // and Y passed to ShowAtLocation are offsets from the screen centre, and Y is
                // limited to the screen height minus this estimate.
                int WindowHeight = Utility.ToPixels(40) * 4;
                int FabHeight = 0;
                int WindowMaxY = ScreenHeight - WindowHeight - FabHeight;
                int NewYPosition = TabsOffset + ActionBarHeight;

                Window.AnimationStyle = Android.Resource.Style.AnimationToast;
                Window.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.OuterDialog));
                Window.ShowAtLocation(PopupView, GravityFlags.Center, NewXPosition, NewYPosition < WindowMaxY ? NewYPosition : WindowMaxY);

                // A DismissDelay of 0 leaves the tip open until the user closes it.
                if (DismissDelay > 0)
                {
                    new Handler().PostDelayed(() => {
                        if (!AbortDismissal)
                            if (Window != null)
                                Window.Dismiss();
                    }, DismissDelay * 1000);
                }
            }
            catch { }
		}
		#endregion

		#region Deflection Magnifier...
		/// <summary>
		/// Shows a seek bar that sets Settings.DRAWING_DEFLECTION_SCALE. A background task polls
		/// that setting and asks the UI thread to redraw the deflection whenever the value changes,
		/// until the popup is dismissed.
		/// </summary>
		internal void ShowDeflectionMagnifier()
		{
            try
            {
                View WindowView = null;

                LayoutInflater Inflator = (LayoutInflater)GetSystemService(LayoutInflaterService);
                float MaxScale = 1.0f;
                float MinScale = 0.1f;

                WindowView = Inflator.Inflate(Resource.Layout.Dialog_DeflectionScale, Database.Tabs, false);
                PopupWindow Window = new PopupWindow(WindowView, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, true);

                SeekBar Scale = WindowView.FindViewById<SeekBar>(Resource.Id.Dialog_DispScale_ScaleBar);
                TextView ScaleValue = WindowView.FindViewById<TextView>(Resource.Id.Dialog_DispScale_ScaleValue);

                bool KeepRefreshing = true;

                Task RefreshDraw = new Task(() => {
                    // Starting at 0 forces one redraw on the first pass unless the setting is
                    // itself 0.
                    float OldScale = 0;

                    do
                    {
                        if (OldScale != Database.Settings.DRAWING_DEFLECTION_SCALE)
                        {
                            RunOnUiThread(() => { Database.Project.CurrentBeamFragment.FragmentView.ReDrawBeamDeflection(); } );
                            OldScale = Database.Settings.DRAWING_DEFLECTION_SCALE;
                        }
                    } while (KeepRefreshing);
                });
                RefreshDraw.Start();

                // Utility.Interpolate converts between the setting's MinScale to MaxScale range,
                // the seek bar's 0 to 100 progress, and the 1 to 10 multiplier shown in the label.
                ScaleValue.Text = Utility.FormatNumber((decimal)Utility.Interpolate(Database.Settings.DRAWING_DEFLECTION_SCALE, MaxScale, MinScale, 10f, 1f), 1) + "x";
                Scale.Progress = (int)Utility.Interpolate(Database.Settings.DRAWING_DEFLECTION_SCALE, MaxScale, MinScale, 100f, 0f);
                Scale.ProgressChanged += (object sender, SeekBar.ProgressChangedEventArgs e) => {
					Database.Settings.DRAWING_DEFLECTION_SCALE = Utility.Interpolate(e.Progress, 100, 0, MaxScale, MinScale);
					ScaleValue.Text = Utility.FormatNumber((decimal)Utility.Interpolate(Database.Settings.DRAWING_DEFLECTION_SCALE, MaxScale, MinScale, 10f, 1f), 1) + "x";
				};
                
                int NewXPosition = 0;
                int ScreenHeight = Utility.ScreenHeight(true);
                int TabsOffset = 0;
                int ActionBarHeight = (int)(Toolbar.Height * 1.25) + TabLayout.Height;
                int WindowHeight = 0;
                int FabHeight = 0;
                // WindowHeight is 0 here, so the Y offset is limited only by the screen height.
                int WindowMaxRightMargin = ScreenHeight - WindowHeight - FabHeight;
                int NewYPosition = TabsOffset + ActionBarHeight;

                // Clearing KeepRefreshing ends the polling loop in RefreshDraw.
                Window.DismissEvent += (c, e) => { PopupMenuOpen = false; KeepRefreshing = false; };
                Window.AnimationStyle = Android.Resource.Style.AnimationToast;
                Window.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.OuterDialog));
                Window.ShowAtLocation(WindowView, GravityFlags.Center, NewXPosition, NewYPosition < WindowMaxRightMargin ? NewYPosition : WindowMaxRightMargin);
                PopupMenuOpen = true;
            }
            catch { }
        }
		#endregion

		#region Create and Load Edit Tabs...
		/// <summary>
		/// Replaces the ViewPager's adapter with a new one for this beam and edit type, and rebinds
		/// the tab strip so its tabs match the new pages.
		/// </summary>
		private EditTabPagerAdapter LoadEditTabs(string BeamName, EditTabPagerAdapter.EditTypes EditType)
		{
			// Create the adapter that will return a fragment for each tab.
			EditTabPagerAdapter Pager = new EditTabPagerAdapter(this.SupportFragmentManager, BeamName, EditType);
			Database.EditTabs.Adapter = Pager;
			
			// Give the TabLayout the ViewPager
			TabLayout.TabGravity = Android.Support.Design.Widget.TabLayout.GravityFill;
			TabLayout.SetupWithViewPager(Database.EditTabs);

			return Pager;
		}
		#endregion

		/// <summary>
		/// Fills the drawer header's title and subtitle views, which are found by tag.
		/// </summary>
		internal void UpdateProjectMenuInformation()
		{
			((TextView)Database.SlidingMenu.FindViewWithTag("PROJECT_TITLE")).Text = Database.Project.Title;
			((TextView)Database.SlidingMenu.FindViewWithTag("PROJECT_SUBTITLE")).Text = Database.Project.SubTitle;
		}

		/// <summary>
		/// Takes the given fraction of the maximum height, but never less than MinEditPanelHeight.
		/// </summary>
		private int ComputeDefaultEditPanelHeight(float Factor)
		{
			int EstimatedHeight = (int)(ComputeMaxEditPanelHeight() * Factor);
			if (EstimatedHeight < MinEditPanelHeight)
				EstimatedHeight = MinEditPanelHeight;

			return EstimatedHeight;
		}

		/// <summary>
		/// The screen height minus 2.5 times the toolbar's measured height. This depends on the
		/// toolbar having been laid out, because a measured height of 0 makes the maximum the full
		/// screen height.
		/// </summary>
		private int ComputeMaxEditPanelHeight()
		{
			return Utility.ScreenHeight(true) - (int)(Toolbar.MeasuredHeight * 2.5);
		}

		/// <summary>
		/// Persists the height for the current orientation only.
		/// </summary>
		private void UpdateAndSaveEditPanelHeight(int NewHeight)
		{
			if (Utility.IsPotriatMode(this))
				Database.Settings.EditPanelPotriatHeight = NewHeight;
			else
				Database.Settings.EditPanelLandscapeHeight = NewHeight;
			Database.Settings.Save();
		}

		/// <summary>
		/// Runs for every touch-down in the window, not only on the tab strip, so the stored values
		/// always come from the latest touch. The first pointer's ID becomes the one Touch_Event
		/// follows.
		/// </summary>
		private void RegisterTouchDownEvent(MotionEvent e)
		{
			if ((e.Action & MotionEventActions.Mask) == MotionEventActions.Down)
			{
				LastTouchY = e.GetY();
				ActivePointerId = e.GetPointerId(0);
				LastTop = Database.UpSlidingPanel.Top;
			}
		}
	}
}
