/*
 * Shows each beam of the shared project in its own pager tab, as either a matrix viewer or a text
 * report of the beam's analysed loadcases. The adapter turns a list of beam names into
 * ViewerFragment pages that all share one view type. Each fragment keeps only a beam name and a
 * view type, and finds its beam, its views and the settings through BeamAnalysisGlobal.Database.
 * Views are tagged "MVF_" or "MVV_" plus the beam name and are found again by searching
 * ViewerTabs. So OnCreateView and OnViewCreated must set the tags before MatrixViewer,
 * ReportViewer or FragmentView return anything.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using BeamAnalysisLibrary;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BeamAnalysisGlobal
{
	/// <summary>
	/// Provides one tab per beam name. Every page uses the single view type given to the
	/// constructor.
	/// </summary>
	public class ViewerTabsPagerAdapter : FragmentStatePagerAdapter
	{
		/// <summary>
		/// Fixed at construction and exposed through PagerType, which FindFragmentIdentity reads
		/// when a fragment has lost its identity.
		/// </summary>
		ViewerFragment.ViewTypes Type;

		/// <summary>
		/// Count and the page titles come from this array, but page positions come from the project
		/// (see GetItemPosition), so the two must list beams in the same order.
		/// </summary>
		string [] TabTitles;

		public ViewerFragment.ViewTypes PagerType { get { return Type; } }

		public ViewerTabsPagerAdapter (FragmentManager Manager, ViewerFragment.ViewTypes Type, List<string> BeamNames) : base (Manager)
		{
			this.Type = Type;
			// ToArray copies the names, so later changes to the caller's list reach the tabs only
			// through Update.
			this.TabTitles = BeamNames.ToArray ();
		}

		public override int Count { get { return TabTitles.Length; } }

		/// <summary>
		/// Identity is put into plain fields rather than a fragment arguments bundle, so a fragment
		/// the system recreates must recover it from saved state or from FindFragmentIdentity.
		/// </summary>
		public override Android.Support.V4.App.Fragment GetItem (int Position) { return ViewerFragment.NewInstance (TabTitles [Position], Type); }

		/// <summary>
		/// Works out where an existing fragment now belongs. It is called by the pager after
		/// NotifyDataSetChanged, and by FindFragmentIdentity to locate a fragment that has no name.
		/// </summary>
		public override int GetItemPosition (Java.Lang.Object Item)
		{
			var e = (ViewerFragment)Item;

			var Index = BeamAnalysisGlobal.Database.Project.BeamIndexFromName (e.BeamName);

			// BeamIndexFromName is treated as 1-based here: after subtracting one, a result below
			// zero means the beam is no longer in the project, and the pager is told to drop the
			// tab with PositionNone.
			Index = Index - 1;

			// For example, a project index of 3 becomes pager position 2.
			if (Index >= 0) return Index;

			return PositionNone;
		}

		public override ICharSequence GetPageTitleFormatted (int Position) { return new Java.Lang.String (TabTitles [Position]); }

		/// <summary>
		/// Replaces the titles and notifies the pager. The pager then asks GetItemPosition about
		/// each live fragment, so tabs are moved or dropped to match the project.
		/// </summary>
		public void Update (List<string> UpdatedBeamNames)
		{
			TabTitles = UpdatedBeamNames.ToArray ();

			NotifyDataSetChanged ();
		}
	}

	public class ViewerFragment : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Android recreates fragments through this constructor, which leaves BeamName empty and
		/// ViewType at Matrix, its first member. The real identity is then restored in OnCreateView
		/// or OnViewCreated.
		/// </summary>
		public ViewerFragment () { }

		public enum ViewTypes { Matrix, Report};

		public ViewTypes ViewType;

		/// <summary>
		/// An empty name means the identity is not known yet. OnSaveInstanceState writes nothing in
		/// that case.
		/// </summary>
		public string BeamName = "";

		public static ViewerFragment NewInstance (string BeamName, ViewTypes ViewType)
		{
			var e = new ViewerFragment ();

			e.BeamName = BeamName;
			e.ViewType = ViewType;

			return e;
		}

		/// <summary>
		/// Looked up by name on every access, so it follows whatever the project currently holds
		/// under that name.
		/// </summary>
		public BeamAnalysisLibrary.Beam Beam { get { return BeamAnalysisGlobal.Database.Project.Beam (BeamName); } }

		/// <summary>
		/// Searches from the shared ViewerTabs view rather than from this fragment's own view, so
		/// it works only after OnViewCreated has tagged the root.
		/// </summary>
		public View FragmentView { get { return BeamAnalysisGlobal.Database.ViewerTabs.FindViewWithTag (FragmentTag); } }

		string FragmentTag { get { return "MVF_" + BeamName; } }

		/// <summary>
		/// MatrixViewer and ReportViewer cast the same tagged view, so only the one that matches
		/// ViewType should be used.
		/// </summary>
		public ViewerView MatrixViewer { get { return (ViewerView)BeamAnalysisGlobal.Database.ViewerTabs.FindViewWithTag (ViewerTag); } }

		public TextView ReportViewer { get { return (TextView)BeamAnalysisGlobal.Database.ViewerTabs.FindViewWithTag (ViewerTag); } }

		string ViewerTag { get { return "MVV_" + BeamName; } }

		/// <summary>
		/// Builds the layout for the view type. The matrix layout gets a ViewerView created in code
		/// and added to fmvm_body. The report layout uses its own TextView. Either way, that view
		/// is tagged with ViewerTag so the properties above can find it.
		/// </summary>
		public override View OnCreateView (LayoutInflater Inflater, ViewGroup Container, Bundle SavedInstanceState)
		{
			if (SavedInstanceState != null)
			{
				BeamName = SavedInstanceState.GetString ("BeamName");
				ViewType = (ViewTypes)SavedInstanceState.GetInt ("ViewType");
			}

			if (ViewType == ViewTypes.Matrix)
			{
				var Presenter = Inflater.Inflate (Resource.Layout.ViewerMatrixFragment, Container, false);
				var MClass = new ViewerView (Context, null);

				if (!string.IsNullOrEmpty (BeamName)) MClass.Tag = ViewerTag;
				else if (SavedInstanceState != null)
				{
					BeamName = SavedInstanceState.GetString ("BeamName");
					MClass.Tag = ViewerTag;
				}

				Presenter.FindViewById<LinearLayout> (Resource.Id.fmvm_body).AddView (MClass);

				return Presenter;
			}

			var View = Inflater.Inflate (Resource.Layout.ViewerReportFragment, Container, false);
			var Report = View.FindViewById<TextView> (Resource.Id.rpt_report);

			if (!string.IsNullOrEmpty (BeamName)) Report.Tag = ViewerTag;
			else if (SavedInstanceState != null)
			{
				BeamName = SavedInstanceState.GetString ("BeamName");
				Report.Tag = ViewerTag;
			}

			return View;
		}

		/// <summary>
		/// Resolves the identity a second time, tags the root view, then sets up the controls for
		/// the view type. Every handler here redraws the view and stores the choice in
		/// Database.Settings.
		/// </summary>
		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);

			// The bundle is used only if it holds a non-empty beam name. Otherwise the name and
			// type are taken from the pager position.
			if (SavedStateValid (savedInstanceState))
			{
				BeamName = savedInstanceState.GetString ("BeamName");
				ViewType = (ViewTypes)savedInstanceState.GetInt ("ViewType");
			}
			else FindFragmentIdentity (out BeamName, out ViewType);

			view.Tag = FragmentTag;

			if (ViewType == ViewTypes.Matrix)
			{
				// Makes sure the active loadcase is analysed, because its title is then chosen
				// from the list of analysed titles only.
				if (!Beam.BeamLoadcases.IsActiveLoadcaseAnalyzed ()) Beam.BeamLoadcases.MakeFirstAnalyzedLoadcaseActive ();

				var Viewer = (ViewerView)view.FindViewWithTag (ViewerTag);

				Viewer.Beam = Beam;
				Viewer.LoadcaseTitleList = Beam.BeamLoadcases.AnalyzedLoadcaseTitles ();
				Viewer.SelectedLoadcaseTitle = Beam.BeamLoadcases.ActiveLoadcase.Title;
				// Called after the title list and the selection are set, since the widest text
				// depends on them.
				Viewer.FindWidestText ();

				// Select a loadcase;

				var LoadcaseSelector = view.FindViewById<Spinner> (Resource.Id.fmvm_loadcase_selector);
				var LoadcaseAdapter = new ArrayAdapter (Android.App.Application.Context, Resource.Layout.ItemMessage, Viewer.LoadcaseTitleList);

				LoadcaseAdapter.SetDropDownViewResource (Resource.Layout.ItemMessage);

				LoadcaseSelector.Adapter = LoadcaseAdapter;
				LoadcaseSelector.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs e)
				{
					// Looks the viewer up again by tag instead of using the captured Viewer.
					MatrixViewer.SelectedLoadcaseTitle = MatrixViewer.LoadcaseTitleList [e.Position];
					MatrixViewer.FindWidestText ();
					MatrixViewer.Refresh (true);
				};
				LoadcaseSelector.SetSelection (Utility.IndexOf (Viewer.SelectedLoadcaseTitle, Viewer.LoadcaseTitleList));

				var MatrixSelector = view.FindViewById<Spinner> (Resource.Id.fmvm_matrix_selector);
				var MatrixAdapter = new ArrayAdapter (Android.App.Application.Context, Resource.Layout.ItemMessage, Viewer.BuildMatrixNames (true, true));

				MatrixAdapter.SetDropDownViewResource (Resource.Layout.ItemMessage);

				MatrixSelector.Adapter = MatrixAdapter;
				MatrixSelector.ItemSelected += delegate (object sender, AdapterView.ItemSelectedEventArgs e)
				{
					// The spinner position is cast straight to MatrixTypes, so the names from
					// BuildMatrixNames(true, true) must follow the enum order.
					MatrixViewer.SelectedMatrix = (ViewerView.MatrixTypes)e.Position;
					MatrixViewer.Refresh (true);
				};
				// Does the reverse mapping, from the current matrix type to its spinner position.
				MatrixSelector.SetSelection ((int)Viewer.SelectedMatrix);

				// Help;

				view.FindViewById<ImageView> (Resource.Id.fmvm_help_a).Click += delegate
				{
					var o = System.Environment.NewLine + System.Environment.NewLine;

					Utility.ShowAlert (Activity, "Matrix Viewer", "Select a loadcase from the drop-down list to view all the matrices generated during structural analysis of the beam for the loadcase." + o + "Pick a matrix to display from the Select Matrix drop-down list." + o + "Pinch to zoom into the displayed matrix and pan in any directions to adjust the display." + o + "Double tap the screen to quickly zoom in and out of the selected matrix." + o + "Tap any matrix cell to view the cell row and column index.");
				};

				view.FindViewById<ImageView> (Resource.Id.fmvm_help_b).Click += delegate
				{
					var o = System.Environment.NewLine + System.Environment.NewLine;
					var Details = "";

					// A single matrix shows name, dimension, loadcase and beam. Otherwise a
					// section range is added as well. For example, 4 analysed sections gives
					// "Range: (1 - 4)".
					if (MatrixViewer.IsCurrentMatrixSingle)
					{
						Details = "Name: " + MatrixViewer.MatrixNames [(int)MatrixViewer.SelectedMatrix] + ", " + MatrixViewer.MatrixLabels [(int)MatrixViewer.SelectedMatrix] + o +
							"Dimension: " + MatrixViewer.MatrixDimension (MatrixViewer.CurrentMatrix) + o +
							"Loadcase: " + MatrixViewer.SelectedLoadcaseTitle + o +
							"Beam: " + BeamName;
					}
					else
					{
						Details = "Name: " + MatrixViewer.MatrixNames [(int)MatrixViewer.SelectedMatrix] + ", " + MatrixViewer.MatrixLabels [(int)MatrixViewer.SelectedMatrix] + o +
							"Dimension: " + MatrixViewer.MatrixDimension (MatrixViewer.CurrentMatrix) + o +
							"Range: (1 - " + Beam.BeamLoadcases.FindLoadcaseFromTitle (MatrixViewer.SelectedLoadcaseTitle).Analysis.Sections.Count + ")" + o +
							"Loadcase: " + MatrixViewer.SelectedLoadcaseTitle + o +
							"Beam: " + BeamName;
					}

					Utility.ShowAlert (Activity, "Matrix Details", Details);
				};

				var Body = view.FindViewById<LinearLayout> (Resource.Id.fmvm_options_body);
				var Show = view.FindViewById<ImageView> (Resource.Id.fmvm_show_more_options);
				var Hide = view.FindViewById<ImageView> (Resource.Id.fmvm_hide_more_options);

				// Restores the options panel from the shared ShowViewerOptions setting. Body
				// follows Hide, so both are visible when the options are shown.
				Show.Visibility = Database.Settings.ShowViewerOptions == false ? ViewStates.Visible : ViewStates.Gone;
				Hide.Visibility = Database.Settings.ShowViewerOptions == false ? ViewStates.Gone : ViewStates.Visible;
				Body.Visibility = Hide.Visibility;

				Show.Click += delegate
				{
					Show.Visibility = ViewStates.Gone;
					Body.Visibility = ViewStates.Visible;
					Hide.Visibility = ViewStates.Visible;

					// The setting is shared with report tabs, which read the same flag.
					Database.Settings.ShowViewerOptions = true;
				};

				Hide.Click += delegate
				{
					Hide.Visibility = ViewStates.Gone;
					Body.Visibility = ViewStates.Gone;
					Show.Visibility = ViewStates.Visible;

					Database.Settings.ShowViewerOptions = false;
				};
			}

			else
			{
				// Loadcase Titles;

				var TitleList = Beam.BeamLoadcases.AnalyzedLoadcaseTitles ();
				// ShowLoadcaseReport fetches this list again and indexes it by spinner position,
				// so both calls must return titles in the same order.
				var Titles = view.FindViewById<Spinner> (Resource.Id.fvr_loadcase_selector);
				var TitleAdapter = new ArrayAdapter (Android.App.Application.Context, Resource.Layout.ItemMessage, TitleList);

				TitleAdapter.SetDropDownViewResource (Resource.Layout.ItemMessage);

				Titles.Adapter = TitleAdapter;
				// Each change of loadcase redraws the report and also makes that loadcase the
				// beam's active one.
				Titles.ItemSelected += delegate { ShowLoadcaseReport (); };
				Titles.SetSelection (Utility.IndexOf (Beam.BeamLoadcases.ActiveLoadcase.Title, TitleList));

				// Significant figures;

				var SigFigs = new List<string> ();

				// A position here is the number of decimal places, 0 to 5. It is stored as
				// Settings.Precision and passed to Report. For example, "0.000" is position 3.
				SigFigs.Add ("0");
				SigFigs.Add ("0.0");
				SigFigs.Add ("0.00");
				SigFigs.Add ("0.000");
				SigFigs.Add ("0.0000");
				SigFigs.Add ("0.00000");

				var PrecisionSelector = view.FindViewById<Spinner> (Resource.Id.fvr_precision);
				var PrecisionAdapter = new ArrayAdapter (Android.App.Application.Context, Resource.Layout.ItemMessage, SigFigs);

				PrecisionAdapter.SetDropDownViewResource (Resource.Layout.ItemMessage);

				PrecisionSelector.Adapter = PrecisionAdapter;
				PrecisionSelector.ItemSelected += delegate { ShowLoadcaseReport (); };
				// The stored precision is used directly as a position, so it must lie between 0
				// and 5.
				PrecisionSelector.SetSelection (BeamAnalysisGlobal.Database.Settings.Precision);

				// Show span checkbox;

				var ShowSpanValues = view.FindViewById<CheckBox> (Resource.Id.fvr_span_values);
				var ShowDeflection = view.FindViewById<CheckBox> (Resource.Id.fvr_defl_slope);

				// Set before the CheckedChange handlers are attached, so restoring the saved
				// values does not trigger a redraw.
				ShowSpanValues.Checked = BeamAnalysisGlobal.Database.Settings.ShowSpanValuesInReports;
				ShowDeflection.Checked = BeamAnalysisGlobal.Database.Settings.ShowDeflectionAndSlope;

				ShowSpanValues.CheckedChange += delegate { ShowLoadcaseReport (); };
				ShowDeflection.CheckedChange += delegate { ShowLoadcaseReport (); };

				// Help;

				view.FindViewById<ImageView> (Resource.Id.fvr_help).Click += delegate
				{
					var o = System.Environment.NewLine + System.Environment.NewLine;

					Utility.ShowAlert (Activity, "Report Viewer", "Select a loadcase from the drop-down list to view detailed report of the structural analysis of the beam for the loadcase." + o + "The report is generated during structural analysis and includes information such as equilibrum checks (between external loading and support reactions) and critical analysis values such as maximum sagging and hogging moments, critical shear forces as well as maximum deflection and end slope values.");
				};

				// Show / Hide Options;

				var PrecisionBody = view.FindViewById<LinearLayout> (Resource.Id.fvr_precision_body);
				var SpanValuesBody = view.FindViewById<LinearLayout> (Resource.Id.fvr_span_values_body);
				var DeflectionBody = view.FindViewById<LinearLayout> (Resource.Id.fvr_defl_body);

				var Show = view.FindViewById<ImageView> (Resource.Id.fvr_show_more_options);
				var Hide = view.FindViewById<ImageView> (Resource.Id.fvr_hide_more_options);

				// Works like the matrix branch, except that the three option rows all follow the
				// Hide button's visibility.
				Show.Visibility = BeamAnalysisGlobal.Database.Settings.ShowViewerOptions == false ? ViewStates.Visible : ViewStates.Gone;
				Hide.Visibility = BeamAnalysisGlobal.Database.Settings.ShowViewerOptions == false ? ViewStates.Gone : ViewStates.Visible;
				PrecisionBody.Visibility = Hide.Visibility;
				SpanValuesBody.Visibility = Hide.Visibility;
				DeflectionBody.Visibility = Hide.Visibility;

				Show.Click += delegate
				{
					Show.Visibility = ViewStates.Gone;
					Hide.Visibility = ViewStates.Visible;
					PrecisionBody.Visibility = ViewStates.Visible;
					SpanValuesBody.Visibility = ViewStates.Visible;
					DeflectionBody.Visibility = ViewStates.Visible;

					BeamAnalysisGlobal.Database.Settings.ShowViewerOptions = true;
				};

				Hide.Click += delegate
				{
					Hide.Visibility = ViewStates.Gone;
					Show.Visibility = ViewStates.Visible;
					PrecisionBody.Visibility = ViewStates.Gone;
					SpanValuesBody.Visibility = ViewStates.Gone;
					DeflectionBody.Visibility = ViewStates.Gone;

					BeamAnalysisGlobal.Database.Settings.ShowViewerOptions = false;
				};
			}
		}

		/// <summary>
		/// Redraws and zooms to fit only while the beam's name is still in the project.
		/// </summary>
		public override void OnResume ()
		{
			base.OnResume ();

			if (BeamAnalysisGlobal.Database.Project.BeamNameInUse (BeamName)) RefreshDisplay (true);
		}

		/// <summary>
		/// Saves the two keys that OnCreateView and OnViewCreated read back.
		/// </summary>
		public override void OnSaveInstanceState (Bundle outState)
		{
			if (BeamName == "") return;

			outState.PutString ("BeamName", BeamName);
			outState.PutInt ("ViewType", (int)ViewType);

			base.OnSaveInstanceState (outState);
		}

		public void RefreshDisplay (bool ZoomAll = false)
		{
			// The views are found by tag and may not exist yet, so each branch first checks for
			// null.
			if (ViewType == ViewTypes.Matrix && MatrixViewer != null)
			{
				MatrixViewer.Invalidate ();

				if (ZoomAll) MatrixViewer.ZoomAll (true);
			}

			else if (ViewType == ViewTypes.Report && FragmentView != null) ShowLoadcaseReport ();
		}

		/// <summary>
		/// Exports every analysed loadcase into one new folder: the export folder, then a
		/// date-based folder, then a folder named "time | beam name". Files in it get no time
		/// prefix. Only paths of files that saved are returned.
		/// </summary>
		public List<string> ExportReportToFile ()
		{
			var Published = new List<string> ();

			var FileName = "";
			var Now = DateTime.Now;
			var FolderPath = BeamAnalysisGlobal.Database.ExportReportsFolder;
			var UniqueFileName = Utility.DateToFileName (Now, "_", false, true);
			var ReportFolderPath = Utility.CreateFolder (FolderPath, UniqueFileName, true);

			ReportFolderPath = Utility.CreateFolder (ReportFolderPath, Now.ToShortTimeString () + " | " + Utility.CleanFileName (Beam.Name), true);

			foreach (BeamAnalysisLibrary.Beam.Loadcase l in Beam.BeamLoadcases)
			{
				if (l.Analysis.IsAnalyzed == false) continue;

				FileName = ExportReportToFile (ReportFolderPath, l.Title, false);

				if (!string.IsNullOrEmpty (FileName)) Published.Add (FileName);
			}

			return Published;
		}

		/// <summary>
		/// Exports into a new dated folder. An empty loadcase name means the loadcase selected in
		/// the spinner.
		/// </summary>
		public string ExportReportToFile (string LoadcaseName = "")
		{
			var FolderPath = BeamAnalysisGlobal.Database.ExportReportsFolder;
			var UniqueFileName = Utility.DateToFileName (DateTime.Now, "_", false, true);
			var ReportFolderPath = Utility.CreateFolder (FolderPath, UniqueFileName, true);

			return ExportReportToFile (ReportFolderPath, LoadcaseName);
		}

		/// <summary>
		/// Reads the on-screen options so the file matches what is displayed. Report gets false as
		/// its first argument here, while ShowLoadcaseReport passes true and renders the result
		/// with Html.FromHtml.
		/// </summary>
		string ExportReportToFile (string FolderPath, string LoadcaseName, bool AddTimeStamp = true)
		{
			var i1 = FragmentView.FindViewById<Spinner> (Resource.Id.fvr_loadcase_selector).SelectedItemPosition;
			var i2 = FragmentView.FindViewById<Spinner> (Resource.Id.fvr_precision).SelectedItemPosition;
			var b1 = FragmentView.FindViewById<CheckBox> (Resource.Id.fvr_span_values).Checked;
			var b2 = FragmentView.FindViewById<CheckBox> (Resource.Id.fvr_defl_slope).Checked;

			// The spinner position indexes the analysed titles, the same list the spinner was
			// filled from.
			if (LoadcaseName == "") LoadcaseName = Beam.BeamLoadcases.AnalyzedLoadcaseTitles () [i1];

			var Data = Beam.BeamLoadcases.FindLoadcaseFromTitle (LoadcaseName);
			var Q = BeamAnalysisGlobal.Database.Settings.GetQuantityFormatter ();

			var Report = Data.Analysis.Report (false, i2, true, b1, b2, Q.Format, BeamAnalysisGlobal.Database.Settings.LoadFormat, Q.Symbol);

			var BeamName = Utility.CleanFileName (Beam.Name + "_" + Data.Title);
			var Now = DateTime.Now.ToShortTimeString () + " | ";
			var FilePath = Utility.CreateFile (FolderPath, (AddTimeStamp ? Now : "") + BeamName, "txt");

			// A failed save returns an empty string, which the multi-loadcase export leaves out.
			if (Utility.SaveDataFile (FilePath, Report) == false) return "";

			return FilePath;
		}

		/// <summary>
		/// Besides drawing the report, this stores the selected loadcase as active and saves the
		/// report options, so matrix tabs and later report tabs start from these choices.
		/// </summary>
		void ShowLoadcaseReport ()
		{
			var list = Beam.BeamLoadcases.AnalyzedLoadcaseTitles ();
			var index1 = FragmentView.FindViewById<Spinner> (Resource.Id.fvr_loadcase_selector).SelectedItemPosition;
			var index2 = FragmentView.FindViewById<Spinner> (Resource.Id.fvr_precision).SelectedItemPosition;
			var checked1 = FragmentView.FindViewById<CheckBox> (Resource.Id.fvr_span_values).Checked;
			var checked2 = FragmentView.FindViewById<CheckBox> (Resource.Id.fvr_defl_slope).Checked;

			var name = list [index1];
			var data = Beam.BeamLoadcases.FindLoadcaseFromTitle (name);

			Beam.BeamLoadcases.ActiveLoadcase = data;

			BeamAnalysisGlobal.Database.Settings.Precision = index2;
			BeamAnalysisGlobal.Database.Settings.ShowSpanValuesInReports = checked1;
			BeamAnalysisGlobal.Database.Settings.ShowDeflectionAndSlope = checked2;

			var Q = BeamAnalysisGlobal.Database.Settings.GetQuantityFormatter ();

			ReportViewer.SetText (Android.Text.Html.FromHtml (data.Analysis.Report (true, index2, true, checked1, checked2, Q.Format, BeamAnalysisGlobal.Database.Settings.LoadFormat, Q.Symbol)), TextView.BufferType.Spannable);
		}

		/// <summary>
		/// A bundle without a name, or with an empty one, is treated as absent.
		/// </summary>
		bool SavedStateValid (Bundle SavedState)
		{
			if (SavedState == null || SavedState.GetString ("BeamName", "") == "") return false;

			return true;
		}

		/// <summary>
		/// Does the reverse of GetItemPosition: it adds back the one that was subtracted, so pager
		/// position 0 maps to project beam 1. The view type comes from the adapter, since all tabs
		/// share it.
		/// </summary>
		void FindFragmentIdentity (out string GetName, out ViewTypes GetType)
		{
			var PagerAdapter = (ViewerTabsPagerAdapter)BeamAnalysisGlobal.Database.ViewerTabs.Adapter;
			var Position = PagerAdapter.GetItemPosition (this) + 1;
			var Beam = BeamAnalysisGlobal.Database.Project.Beam (Position);

			GetName = Beam.Name;
			GetType = PagerAdapter.PagerType;
		}
	}
}
