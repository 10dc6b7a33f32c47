// Stands in for Android.Gms.Ads.MobileAds: the ads service, which here has nothing to set up.
using Android.Content;

namespace Android.Gms.Ads
{
    public static class MobileAds
    {
        public static void Initialize(Context context, string applicationCode) { }
    }
}
