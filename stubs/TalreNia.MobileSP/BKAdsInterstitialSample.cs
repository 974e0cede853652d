// Stand-in for the maker's TalreNia.MobileSP mobile services package (interstitial ads): a scene
// object whose interstitial loads on the next frame (as a network load calls back later, not
// inside LoadInterstitial), and, once shown, closes on the next frame, raising
// BKAdsManager.InterstitialClosed then (so a listener added right after ShowInterstitial hears it).
using System;
using System.Collections;
using UnityEngine;

namespace TalreNia.MobileSP
{
    public class BKAdsInterstitialSample : MonoBehaviour
    {
        public static BKAdsInterstitialSample instance;

        private bool _loaded;

        private void Awake()
        {
            instance = this;
        }

        public void LoadInterstitial(Action<bool> onLoaded)
        {
            StartCoroutine(LoadLater(onLoaded));
        }

        private IEnumerator LoadLater(Action<bool> onLoaded)
        {
            yield return null;
            _loaded = true;
            if (onLoaded != null)
                onLoaded(_loaded);
        }

        public void ShowInterstitial()
        {
            if (!_loaded)
                return;

            _loaded = false;
            StartCoroutine(CloseLater());
        }

        private IEnumerator CloseLater()
        {
            yield return null;
            BKAdsManager.RaiseInterstitialClosed();
        }
    }
}
