/*
 * Supplies the editing tabs to a view pager, with EditType choosing between two sets: BEAM, SPAN
 * and SUPPORT for a beam, or LOADCASE and LOADING for loading. GetItem builds a new fragment for a
 * position and passes it EditName. GetItemPosition maps a fragment back to its position by exact
 * type. Fragments that match neither set return PositionNone, so after UpdateAdapter switches the
 * set and notifies, the pager drops the other set's pages. GetFragmentTabType maps a position to a
 * TabTypes value, and UpdateTab uses it to pick the fragment class whose RefreshDisplay it calls.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using BeamAnalysisLibrary;
using Android.Support.V4.View;
using Android.Graphics;
using Android.Text;

namespace BeamAnalysisGlobal
{
    public class EditTabPagerAdapter : FragmentStatePagerAdapter
    {
        /// <summary>
        /// Its length is Count. For EditTypes.None, SetTabTitles assigns nothing, so the array set
        /// earlier stays in place, or null if none was ever set.
        /// </summary>
        private string[] TabTitles;

        public string EditName = "";
        public EditTypes EditType = EditTypes.EditBeam;

        /// <summary>
        /// The defaults open the beam set with an empty name.
        /// </summary>
        public EditTabPagerAdapter(Android.Support.V4.App.FragmentManager Manager, string EditBeamName = "", EditTypes Type = EditTypes.EditBeam) : base(Manager)
        {
            this.EditName = EditBeamName;
            this.EditType = Type;
            SetTabTitles(Type);
        }

        /// <summary>
        /// Chosen by the constructor and again by UpdateAdapter, which may change the type.
        /// </summary>
        private void SetTabTitles(EditTypes Type)
        {
            if (Type == EditTypes.EditBeam)
            {
                TabTitles = new string[] { "BEAM", "SPAN", "SUPPORT" };
            }
            else if (Type == EditTypes.EditLoading)
            {
                TabTitles = new string[] { "LOADCASE", "LOADING" };
            }
        }

        #region Inherited

        public override int Count
        {
            get
            {
                return TabTitles.Length;
            }
        }

        public override Android.Support.V4.App.Fragment GetItem(int Position)
        {
            // Stays null for a position outside the current set.
            Android.Support.V4.App.Fragment FragmentEdit = null;

            switch (this.EditType)
            {
                case EditTypes.EditBeam:

                    switch (Position)
                    {
                        case 0:
                            FragmentEdit = EditBeamFragment.NewInstance(Position, EditName);
                            break;

                        case 1:
                            FragmentEdit = EditSpanFragment.NewInstance(Position, EditName);
                            break;

                        case 2:
                            FragmentEdit = EditSupportFragment.NewInstance(Position, EditName);
                            break;
                    }
                    break;

                case EditTypes.EditLoading:

                    switch (Position)
                    {
                        case 0:
                            FragmentEdit = EditLoadcaseFragment.NewInstance(Position, EditName);
                            break;

                        case 1:
                            FragmentEdit = EditLoadingFragment.NewInstance(Position, EditName);
                            break;
                    }
                    break;
            }

            return FragmentEdit;
        }

        public override int GetItemPosition(Java.Lang.Object Item)
        {
            // -1 marks "not found", since 0 is a valid position.
            int Position = -1; 

            switch (this.EditType)
            {
                case EditTypes.EditBeam:

                    // Compares exact runtime types, so a subclass of one of these fragments
                    // matches no position.
                    if (typeof(EditBeamFragment) == Item.GetType()) { Position = 0; }
                    if (typeof(EditSpanFragment) == Item.GetType()) { Position = 1; }
                    if (typeof(EditSupportFragment) == Item.GetType()) { Position = 2; }

                    break;

                case EditTypes.EditLoading:

                    if (typeof(EditLoadcaseFragment) == Item.GetType()) { Position = 0; }
                    if (typeof(EditLoadingFragment) == Item.GetType()) { Position = 1; }

                    break;
            }

            if (Position >= 0)
            {                
                return Position;
            }
            else
            {
                // PositionNone tells the pager this page no longer belongs to the data set, so it
                // is removed.
                return PositionNone;
            }
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int Position)
        {
            // A position past the end of TabTitles throws.
            var Title = new Java.Lang.String(TabTitles[Position]);

            return Title;
        }

        public TabTypes GetFragmentTabType(int Position)
        {
            // Stays Unknown for a position or edit type outside the cases, and UpdateTab then
            // refreshes nothing.
            TabTypes TabType = TabTypes.Unknown;

            switch (this.EditType)
            {
                case EditTypes.EditBeam:

                    switch (Position)
                    {
                        case 0:
                            TabType = TabTypes.EditBeam;
                            break;

                        case 1:
                            TabType = TabTypes.EditSpan;
                            break;

                        case 2:
                            TabType = TabTypes.EditSupport;
                            break;
                    }
                    break;

                case EditTypes.EditLoading:

                    switch (Position)
                    {
                        case 0:
                            TabType = TabTypes.EditLoadcase;
                            break;

                        case 1:
                            TabType = TabTypes.EditLoading;
                            break;
                    }
                    break;
            }

            return TabType;
        }

        /// <summary>
        /// GetItem returns a new, unattached fragment. Its RefreshDisplay fills the view that the
        /// pager shows for that position, which it finds by its tag (FragmentView).
        /// </summary>
        public void UpdateTab(int Position)
        {
            // The tab type and the cast follow the same EditType and position as GetItem, so each
            // cast matches the class it builds.
            switch (GetFragmentTabType(Position))
            {
                case TabTypes.EditBeam: 
                    ((EditBeamFragment)this.GetItem(Position)).RefreshDisplay();
                    break;

                case TabTypes.EditSpan:
                    ((EditSpanFragment)this.GetItem(Position)).RefreshDisplay();
                    break;

                case TabTypes.EditSupport:
                    ((EditSupportFragment)this.GetItem(Position)).RefreshDisplay();
                    break;

                case TabTypes.EditLoadcase:
                    ((EditLoadcaseFragment)this.GetItem(Position)).RefreshDisplay();
                    break;

                case TabTypes.EditLoading:
                    ((EditLoadingFragment)this.GetItem(Position)).RefreshDisplay();
                    break;
            }
        }

        /// <summary>
        /// EditType and the titles change before NotifyDataSetChanged, so the pager's Count and
        /// GetItemPosition calls already see the new set.
        /// </summary>
        public void UpdateAdapter(string EditName, EditTypes EditType)
        {
            this.EditName = EditName;
            this.EditType = EditType;
            SetTabTitles(EditType);

            this.NotifyDataSetChanged();
        }

        #endregion

        #region Common Fragment Members

        /// <summary>
        /// None has no tab set of its own.
        /// </summary>
        public enum EditTypes
        {
            None = 0, EditBeam = 1, EditLoading = 2
        }

        public enum TabTypes
        {
            Unknown = 0, EditBeam = 1, EditSpan = 2, EditSupport = 3, EditLoadcase = 4, EditLoading = 5
        }

        /// <summary>
        /// Members of an edit tab: redraw its display, return a string when the user leaves it, and
        /// report input errors, showing them unless told not to.
        /// </summary>
        public interface IEditBeamTab
        {
            void RefreshDisplay();
            string OnLeaving();
            bool HasInputErrors(bool ShowError = true);
        }

        #endregion
    }
}
