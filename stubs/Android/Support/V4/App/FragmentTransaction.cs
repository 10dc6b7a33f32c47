// Stands in for Android.Support.V4.App.FragmentTransaction: fragments to add, done when committed.
using System.Collections.Generic;

namespace Android.Support.V4.App
{
    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager manager;
        private readonly List<(int ContainerViewId, Fragment Fragment)> additions = new List<(int, Fragment)>();

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            additions.Add((containerViewId, fragment));
            return this;
        }

        /// <summary>Schedules the transaction; -1, as it is not put on the back stack.</summary>
        public int Commit()
        {
            manager.Enqueue(() =>
            {
                foreach ((int containerViewId, Fragment fragment) in additions) manager.Add(fragment, manager.FindContainer(containerViewId));
            });
            return -1;
        }
    }
}
