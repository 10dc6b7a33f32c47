/*
 * Feeds an expandable list with the questions of one FAQ topic. Each entry of the list given at
 * construction becomes a group row reading its number and question, with one child row holding its
 * answer. Group and child rows are both built by ShowText from the same single-TextView layout, so
 * a recycled row of either kind can serve as the other.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        /// <summary>
        /// Lists the questions of one FAQ topic as groups ("1. Question"), each expanding to its answer.
        /// </summary>
        public class FAQExpandableAdapter : BaseExpandableListAdapter
        {
            private Context _Context = default(Context);
            private List<FAQQuestion> _Questions = default(List<FAQQuestion>);

            public FAQExpandableAdapter(Context Context, List<FAQQuestion> Questions)
            {
                _Context = Context;
                _Questions = Questions;
            }

            /// <summary>
            /// Reuses ConvertView, or inflates a new FAQ row, showing Text.
            /// </summary>
            private View ShowText(string Text, View ConvertView, ViewGroup Parent)
            {
                // ConvertView is an earlier row handed back for reuse, and a new row is inflated
                // from faq_topic_item only when there is none. That layout's root must be a
                // TextView for the cast to hold. Passing false attaches the new row to Parent only
                // for its layout parameters, leaving the list to add it.
                TextView Row = (TextView)(ConvertView ?? ((LayoutInflater)_Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.faq_topic_item, Parent, false));
                Row.Text = Text;

                return Row;
            }

            #region Inherited
            public override int GroupCount
            {
                get
                {
                    return _Questions.Count;
                }
            }

            public override bool HasStableIds
            {
                get
                {
                    // Ids are list positions, so they shift whenever the question list changes.
                    return false;
                }
            }

            public override int GetChildrenCount(int GroupPosition)
            {
                // Every question has exactly one child, its answer, so ChildPosition is always 0
                // here.
                return 1;
            }

            public override Java.Lang.Object GetGroup(int GroupPosition)
            {
                return _Questions[GroupPosition].Question;
            }

            public override Java.Lang.Object GetChild(int GroupPosition, int ChildPosition)
            {
                return _Questions[GroupPosition].Answer;
            }

            public override long GetGroupId(int GroupPosition)
            {
                return GroupPosition;
            }

            public override long GetChildId(int GroupPosition, int ChildPosition)
            {
                return ChildPosition;
            }

            public override View GetGroupView(int GroupPosition, bool IsExpanded, View ConvertView, ViewGroup Parent)
            {
                // For example, Number 3 with Question "What is a span?" shows "3. What is a
                // span?".
                return ShowText(_Questions[GroupPosition].Number + ". " + _Questions[GroupPosition].Question, ConvertView, Parent);
            }

            public override View GetChildView(int GroupPosition, int ChildPosition, bool IsLastChild, View ConvertView, ViewGroup Parent)
            {
                return ShowText(_Questions[GroupPosition].Answer, ConvertView, Parent);
            }

            public override bool IsChildSelectable(int GroupPosition, int ChildPosition)
            {
                // Answer rows are for display only, and tapping them selects nothing.
                return false;
            }
            #endregion
        }
    }
}
