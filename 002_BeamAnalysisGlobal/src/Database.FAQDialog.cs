/*
 * Shows a modal FAQ dialog that first lists topic names and, when one is tapped, swaps in an
 * expandable list of that topic's questions. Local variables captured by the event lambdas hold
 * the shared state: which view is showing, the last expanded group and flags that tell code-driven
 * events from user ones. The neutral button and the Back key return from questions to topics, or
 * close the dialog when topics are already shown. Opening the dialog is logged as an FAQ event.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

using Android.Views;
using Android.App;
using Android.Widget;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using Android.Text;

namespace BeamAnalysisGlobal
{
	static partial class Database
	{
		#region FAQ

		public static void ShowFAQ()
		{
			try
			{
				string SelectedTopic = "";
				bool IsShowingContent = false;
				bool BlockKeyEvent = false;
				bool CollapseByCode = false;
				bool IsExpanding = false;
				// -1 means no question group is currently tracked as open.
				int LastExpandIndex = -1;

				Dictionary<string, List<Utility.FAQQuestion>> FAQs = CompileFAQs();
				List<string> Topics = FAQs.Keys.ToList();

				View dialogView = ((LayoutInflater)Home.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.faq_screen, null, false);

				ListView FAQTopicList = dialogView.FindViewById<ListView>(Resource.Id.FAQTopicList);
				ExpandableListView FAQContentList = dialogView.FindViewById<ExpandableListView>(Resource.Id.FAQContentList);
				Button BackButton = null;

				FAQTopicList.Adapter = new ArrayAdapter(Home, Resource.Layout.faq_topic_item, Topics);
				FAQContentList.Visibility = ViewStates.Gone;

				// BackButton is assigned further down, before the dialog can take a tap, so this
				// handler can use it.
				FAQTopicList.ItemClick += (sender, e) =>
				{
					SelectedTopic = Topics[e.Position];
					FAQContentList.SetAdapter(new Utility.FAQExpandableAdapter(Home, FAQs[SelectedTopic]));

					FAQContentList.Visibility = ViewStates.Visible;
					FAQTopicList.Visibility = ViewStates.Gone;

					FAQDialog.SetTitle(SelectedTopic);
					BackButton.Visibility = ViewStates.Visible;
					IsShowingContent = true;
				};

				// Keeps one question open at a time: if group 0 is open and group 2 expands, group
				// 0 is collapsed first and LastExpandIndex becomes 2.
				FAQContentList.GroupExpand += (sender, e) =>
				{
					if (!IsExpanding && LastExpandIndex != e.GroupPosition && LastExpandIndex != -1)
					{
						// Set first so the collapse handler leaves LastExpandIndex at the newly
						// opened group.
						CollapseByCode = true;
						FAQContentList.CollapseGroup(LastExpandIndex);
					}
					LastExpandIndex = e.GroupPosition;
				};
				FAQContentList.GroupCollapse += (sender, e) =>
				{
					if (!CollapseByCode)
					{
						// Only a collapse the user made clears the tracking.
						LastExpandIndex = -1;
						IsExpanding = false;
					}
					else
						CollapseByCode = false;
				};

				FAQDialog = null;

				FAQDialog = new AlertDialog.Builder(Home, Resource.Style.DialogTheme).Create();
				FAQDialog.SetTitle("Frequently Asked Questions");
				FAQDialog.SetView(dialogView);
				FAQDialog.SetCancelable(true);
				FAQDialog.KeyPress += (sender, e) =>
				{
					if (e.KeyCode == Keycode.Back)
					{
						// Alternate Back key events are ignored, so the back action runs on every
						// other event.
						if (BlockKeyEvent)
							BlockKeyEvent = false;
						else
						{
							BlockKeyEvent = true;
							BackButton.PerformClick();
						}
					}
				};
				FAQDialog.ShowEvent += (c, e) =>
				{

				};
				FAQDialog.DismissEvent += (c, e) =>
				{
					// Cleared so a later ShowFAQ call starts with no dialog held.
					FAQDialog = null;
				};
				FAQDialog.SetButton((int)DialogButtonType.Positive, "CLOSE", (c, ev) => { FAQDialog.Dismiss(); });
				FAQDialog.SetButton((int)DialogButtonType.Neutral, "GO BACK", (c, ev) => { });

				Home.RunOnUiThread(() =>
				{
					FAQDialog.Show();
					FAQDialog.Window.SetLayout(DIALOG_WIDTH, DIALOG_HEIGHT);
				});
				// Handlers above read BackButton only when events fire, which happens after this
				// assignment.
				BackButton = FAQDialog.GetButton((int)DialogButtonType.Neutral);
				BackButton.Visibility = IsShowingContent ? ViewStates.Visible : ViewStates.Gone;

				BackButton.Click += (c, e) =>
				{
					// From the question list this returns to topics; from topics it closes the
					// dialog.
					if (IsShowingContent)
					{
						FAQTopicList.Visibility = ViewStates.Visible;
						FAQContentList.Visibility = ViewStates.Gone;

						FAQDialog.SetTitle("Frequently Asked Questions");
						BackButton.Visibility = ViewStates.Gone;
						IsShowingContent = false;
					}
					else
					{
						FAQDialog.Dismiss();
					}
				};

				EventLogs.Write(EventLogger.LogValues.FAQCount, "");
			}
			catch { }
		}

		#endregion
	}
}
