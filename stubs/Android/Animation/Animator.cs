// Stands in for Android.Animation.Animator: an animation, which here takes no time: started, it raises AnimationStart.
using System;

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        public event EventHandler AnimationStart;

        public Animator SetDuration(long duration) => this;

        internal virtual void Start() => AnimationStart?.Invoke(this, EventArgs.Empty);
    }
}
