// Stands in for Android.Gms.Ads.AdRequest: a request for an ad, made with AdRequest.Builder.
namespace Android.Gms.Ads
{
    public class AdRequest
    {
        private AdRequest() { }

        /// <summary>Stands in for Android.Gms.Ads.AdRequest.Builder.</summary>
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }
}
