// Stands in for Android.Animation.AnimatorSet: animations played together or one after another; started, each of
// them starts in the order they were played.
using System.Collections.Generic;

namespace Android.Animation
{
    /// <summary>
    /// Unlike Android, After here only adds its animator to the set, so that animator starts after
    /// the played one rather than before it, and the interpolator is ignored.
    /// </summary>
    public sealed class AnimatorSet : Animator
    {
        private readonly List<Animator> animators = new List<Animator>();

        public Builder Play(Animator animator)
        {
            Add(animator);
            return new Builder(this);
        }

        public void SetInterpolator(ITimeInterpolator interpolator) { }

        internal override void Start()
        {
            base.Start();
            foreach (Animator animator in animators) animator.Start();
        }

        private void Add(Animator animator)
        {
            if (!animators.Contains(animator)) animators.Add(animator);
        }

        public sealed class Builder : Java.Lang.Object
        {
            private readonly AnimatorSet set;

            internal Builder(AnimatorSet set) { this.set = set; }

            public Builder With(Animator animator)
            {
                set.Add(animator);
                return this;
            }

            public Builder After(Animator animator)
            {
                set.Add(animator);
                return this;
            }
        }
    }
}
