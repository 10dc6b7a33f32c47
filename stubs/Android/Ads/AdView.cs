// Stands in for Android.Gms.Ads.AdView: the banner ad view of the app's home layout; it shows nothing.
using Android.Content;

namespace Android.Gms.Ads
{
    public class AdView : BaseAdView
    {
        public AdView(Context context) : base(context) { }
    }
}
