// Stands in for Android.Resource: the platform's own resource ids that the app names.
namespace Android
{
    public sealed class Resource
    {
        public static class Id
        {
            /// <summary>The action bar's home (up) button.</summary>
            public const int Home = 16908332;
        }

        public static class Layout
        {
            /// <summary>A spinner's drop-down row: a single line of text.</summary>
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public static class Style
        {
            public const int AnimationToast = 16973828;
        }
    }
}
