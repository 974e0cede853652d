// Stand-in for Google Mobile Ads' GoogleMobileAds.Api.CustomNativeTemplateAd: only named by the
// game's EventArgs.cs (CustomNativeEventArgs.nativeAd); nothing calls it, so it has no members.
namespace GoogleMobileAds.Api
{
    public class CustomNativeTemplateAd
    {
    }
}
