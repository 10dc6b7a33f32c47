// Stands in for Android.Gms.Ads.BaseAdView: a banner's place in the view tree. Ads show nothing here:
// LoadAd only keeps the request, so that it can be seen that the banner was asked for.
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    public abstract class BaseAdView : ViewGroup
    {
        protected BaseAdView(Context context) : base(context) { }

        /// <summary>The last request LoadAd was given; null until the banner is asked for.</summary>
        public AdRequest LoadedRequest { get; private set; }

        public void LoadAd(AdRequest request) => LoadedRequest = request;
    }
}
