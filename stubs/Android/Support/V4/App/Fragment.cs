// Stands in for Android.Support.V4.App.Fragment: a part of a screen with its own view and lifecycle, held by a
// FragmentManager. Created, it runs OnCreateView (its view is added to its container), OnViewCreated and
// OnActivityCreated; then OnResume when its host resumes, OnPause when it pauses or the fragment is removed.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class Fragment : Java.Lang.Object
    {
        private enum States { None, Created, Resumed }

        private FragmentManager childFragmentManager;
        private States state;

        internal FragmentManager Manager { get; set; }

        internal ViewGroup Container { get; set; }

        public FragmentActivity Activity => Manager?.Host;

        public Context Context => Activity;

        public FragmentManager ChildFragmentManager => childFragmentManager ?? (childFragmentManager = new FragmentManager(Activity, this));

        public View View { get; private set; }

        /// <summary>Added, with its view in a showing window and visible.</summary>
        public bool IsVisible => Manager != null && View != null && View.WindowToken != null && View.Visibility == ViewStates.Visible;

        /// <summary>Added to a FragmentManager and not removed since.</summary>
        public bool IsAdded => Manager != null;

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }

        public virtual void OnActivityCreated(Bundle savedInstanceState) { }

        public virtual void OnResume() { }

        public virtual void OnPause() { }

        public virtual void OnSaveInstanceState(Bundle outState) { }

        internal void PerformCreate()
        {
            if (state != States.None) return;
            state = States.Created;
            View = OnCreateView(new LayoutInflater(Activity), Container, null);
            if (View != null)
            {
                Container?.AddView(View);
                OnViewCreated(View, null);
            }
            OnActivityCreated(null);
            childFragmentManager?.DispatchActivityCreated();
        }

        internal void PerformResume()
        {
            if (state != States.Created) return;
            state = States.Resumed;
            OnResume();
            childFragmentManager?.DispatchResume();
        }

        internal void PerformPause()
        {
            if (state != States.Resumed) return;
            state = States.Created;
            OnPause();
            childFragmentManager?.DispatchPause();
        }

        internal void PerformRemove()
        {
            PerformPause();
            (View?.Parent as ViewGroup)?.RemoveView(View);
            View = null;
            state = States.None;
            Manager = null;
        }
    }
}
