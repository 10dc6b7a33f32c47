// Stands in for Android.Support.V4.App.FragmentManager: the fragments of an activity (or of a fragment: its
// ChildFragmentManager), brought to their host's state: created once the host is, resumed while it is resumed.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    public class FragmentManager : Java.Lang.Object
    {
        private enum States { None, Created, Resumed }

        private readonly List<Fragment> fragments = new List<Fragment>();
        private readonly List<Action> pending = new List<Action>();
        private readonly Fragment parent;
        private States state;

        internal FragmentManager(FragmentActivity host, Fragment parent)
        {
            Host = host;
            this.parent = parent;
        }

        internal FragmentActivity Host { get; }

        public IList<Fragment> Fragments => fragments.ToArray();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        /// <summary>Runs a committed transaction: on the looper once the host is created, else when it is.</summary>
        internal void Enqueue(Action transaction)
        {
            if (state == States.None) pending.Add(transaction);
            else Looper.Post(transaction, 0);
        }

        /// <summary>The view group with this id in the host's (or parent fragment's) view.</summary>
        internal ViewGroup FindContainer(int id) => (parent == null ? Host.FindViewById<Android.Views.View>(id) : parent.View.FindViewById(id)) as ViewGroup;

        internal void Add(Fragment fragment, ViewGroup container)
        {
            fragment.Manager = this;
            fragment.Container = container;
            fragments.Add(fragment);
            if (state != States.None) fragment.PerformCreate();
            if (state == States.Resumed) fragment.PerformResume();
        }

        internal void Remove(Fragment fragment)
        {
            fragments.Remove(fragment);
            fragment.PerformRemove();
        }

        internal void DispatchActivityCreated()
        {
            if (state == States.None) state = States.Created;
            foreach (Action transaction in pending.ToArray()) transaction();
            pending.Clear();
            foreach (Fragment fragment in fragments.ToArray()) fragment.PerformCreate();
        }

        internal void DispatchResume()
        {
            state = States.Resumed;
            foreach (Fragment fragment in fragments.ToArray())
            {
                fragment.PerformCreate();
                fragment.PerformResume();
            }
        }

        internal void DispatchPause()
        {
            state = States.Created;
            foreach (Fragment fragment in fragments.ToArray()) fragment.PerformPause();
        }
    }
}
