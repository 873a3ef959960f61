using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Full-screen and banner ads. The first instance, made in the menu scene, is kept across scenes;
/// the copy in a reloaded menu destroys its own object.
/// </summary>
public class AdsController : MonoBehaviour
{
    public static AdsController Instance;
    public string interstitialId, bannerId;
    InterstitialAd interstitial;
    BannerView banner;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            RequestFull();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void RequestFull()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(interstitialId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    /// <summary>
    /// Shows the interstitial if one has loaded, then requests the next. Not loaded yet: nothing.
    /// </summary>
    public void ShowFull()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestFull();
        }
    }

    /// <summary>
    /// The banner is requested on the first call and shows once loaded; later calls show it again.
    /// </summary>
    public void ShowBanner()
    {
        if (banner == null)
        {
            banner = new BannerView(bannerId, AdSize.Banner, AdPosition.Bottom);
            banner.LoadAd(new AdRequest.Builder().Build());
        }
        else
        {
            banner.Show();
        }
    }

    public void HideBanner()
    {
        if (banner != null)
        {
            banner.Hide();
        }
    }
}
