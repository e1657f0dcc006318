// Stand-in for the ad service: it only records whether ads are shown and reports it.
using UnityEngine;

public static class AdvertisementHandler {
    public static bool Shown;

    public static void ShowAds() {
        Shown = true;
        Application.onReport("ads shown");
    }

    public static void HideAds() {
        Shown = false;
        Application.onReport("ads hidden");
    }
}
