using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        /// <summary>
        /// Lists MessageItems, one ItemMessage row each: the title, then the subtitle and the date;
        /// highlighted items show in bold.
        /// </summary>
        public class MessageListAdapter : BaseAdapter
        {
            private Context _Context = default(Context);
            private MessageItem[] _Items = default(MessageItem[]);

            public MessageListAdapter(Context Context, MessageItem[] Items)
            {
                _Context = Context;
                _Items = Items;
            }

            /// <summary>
            /// Sets or clears the highlight of the item at Position and redraws the list.
            /// </summary>
            public void SetHighlight(int Position, bool Highlight)
            {
                _Items[Position].IsHighlighted = Highlight;
                NotifyDataSetChanged();
            }

            /// <summary>
            /// Replaces the items and redraws the list.
            /// </summary>
            public void Update(MessageItem[] UpdatedItems)
            {
                _Items = UpdatedItems;
                NotifyDataSetChanged();
            }

            #region Inherited
            public override int Count
            {
                get
                {
                    return _Items.Length;
                }
            }

            public override Java.Lang.Object GetItem(int Position)
            {
                return _Items[Position].Title;
            }

            public override long GetItemId(int Position)
            {
                return Position;
            }

            public override View GetView(int Position, View ConvertView, ViewGroup Parent)
            {
                TextView Row = (TextView)(ConvertView ?? ((LayoutInflater)_Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ItemMessage, Parent, false));
                MessageItem Item = _Items[Position];

                Row.Text = Item.Title + NEWLINE + Item.Subtitle + (Item.Date == "" ? "" : "  " + Item.Date);
                Row.SetTypeface(null, Item.IsHighlighted ? TypefaceStyle.Bold : TypefaceStyle.Normal);

                return Row;
            }
            #endregion
        }
    }
}
