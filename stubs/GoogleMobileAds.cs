// Stand-in for the Google Mobile Ads SDK: an ad service is not rebuilt here. Only the members that
// the game calls; an ad "plays" by printing a line and raising its events.
using System;
using System.Collections;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// One rewarded video for the whole run. A video takes half a second of game time to load, as
    /// over the network; the latest LoadAd is the one that counts. Show plays it to the end, unless
    /// cierra_sin_premio says the viewer closes it before the reward.
    /// </summary>
    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        /// <summary>
        /// A setting of this stand-in: the viewer closes each video before its reward.
        /// </summary>
        public static bool cierra_sin_premio;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        // Never raised here: the stand-in always fills, and no viewer leaves the game.
#pragma warning disable CS0067
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        private bool cargado;
        private int peticiones;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            cargado = false;
            peticiones++;
            Motor.Inicia(Carga(peticiones), null);
        }

        private IEnumerator Carga(int peticion)
        {
            yield return new WaitForSeconds(0.5f);
            if (peticion == peticiones)
            {
                cargado = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return cargado;
        }

        public void Show()
        {
            if (!cargado)
                return;
            cargado = false;
            Console.WriteLine("ad: rewarded video shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            if (!cierra_sin_premio)
                OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 200 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        private bool cargado;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            cargado = true;
        }

        public void Show()
        {
            if (cargado)
                Console.WriteLine("ad: interstitial shown");
            cargado = false;
        }
    }
}
