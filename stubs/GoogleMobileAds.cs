// Stand-in for the Google Mobile Ads plug-in, not the service: no network; each ad remembers what
// was asked of it.
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Top }

    public class BannerView
    {
        public readonly AdPosition position;
        public bool loaded, hidden, destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.position = position; }

        public void LoadAd(AdRequest request) { loaded = true; }
        public void Hide() { hidden = true; }
        public void Destroy() { destroyed = true; }
    }

    public class InterstitialAd
    {
        public bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { loaded = true; }
    }
}
