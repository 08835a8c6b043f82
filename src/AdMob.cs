using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The banner ad at the foot of the screen. The unit id is a placeholder for the store's own.
/// </summary>
public class AdMob : MonoBehaviour
{
    private BannerView bannerView;

    public void Init() {
        bannerView = new BannerView("YOUR_ADMOB_BANNER_ID", AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest());
    }
}
