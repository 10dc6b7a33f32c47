// Part of the stand-in's runtime (stands in for the platform's menu implementation): a menu filled by MenuInflater,
// whose chosen item goes to its owner (the activity's OnOptionsItemSelected, a popup menu's listener, a navigation
// view's NavigationItemSelected).
using System;
using System.Collections.Generic;
using Java.Lang;

namespace Android.Views
{
    internal sealed class MenuBuilder : Java.Lang.Object, IMenu
    {
        private readonly Func<IMenuItem, bool> onItemChosen;

        internal MenuBuilder(Func<IMenuItem, bool> onItemChosen) { this.onItemChosen = onItemChosen; }

        internal List<Item> Items { get; } = new List<Item>();

        public IMenuItem FindItem(int id) => Items.Find(item => item.ItemId == id);

        public int Size() => Items.Count;

        public IMenuItem GetItem(int index) => Items[index];

        public bool PerformIdentifierAction(int id, MenuPerformFlags flags)
        {
            IMenuItem item = FindItem(id);
            return item != null && item.IsVisible && onItemChosen(item);
        }

        internal sealed class Item : Java.Lang.Object, IMenuItem
        {
            internal Item(int id, string title, bool visible)
            {
                ItemId = id;
                TitleFormatted = new Java.Lang.String(title);
                IsVisible = visible;
            }

            public int ItemId { get; }

            public bool IsVisible { get; private set; }

            public ICharSequence TitleFormatted { get; private set; }

            public IMenuItem SetTitle(ICharSequence title)
            {
                TitleFormatted = title;
                return this;
            }

            public IMenuItem SetVisible(bool visible)
            {
                IsVisible = visible;
                return this;
            }
        }
    }
}
