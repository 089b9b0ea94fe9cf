// Stand-in for the VoodooSauce SDK (ads, store, analytics, A/B cohorts): plain, no service behind it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// A static SDK facade with nothing behind it. Registering a purchase delegate reports a successful
/// initialisation at once, and each purchase is declined through that delegate. Premium status and
/// the cohort are read from PlayerPrefs. Ad calls run their completion callbacks immediately,
/// rewarded videos count as watched, and analytics only write a log line.
/// </summary>
public interface IPurchaseDelegate
{
    void OnInitializeSuccess();
    void OnInitializeFailure(InitializationFailureReason reason);
    void OnPurchaseComplete(string productId);
    void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

public static class VoodooSauce
{
    private const string PremiumKey = "VoodooSauce.Premium";
    private const string CohortKey = "VoodooSauce_Cohort";

    private static IPurchaseDelegate purchaseDelegate;

    // Store: there is no shop behind it; it is ready at once and never takes a payment.
    public static void RegisterPurchaseDelegate(IPurchaseDelegate purchase)
    {
        purchaseDelegate = purchase;
        Debug.Log("Store: initialised");
        purchase.OnInitializeSuccess();
    }

    public static bool IsPremium() => PlayerPrefs.HasKey(PremiumKey);

    public static void EnablePremium()
    {
        PlayerPrefs.SetString(PremiumKey, "1");
        Debug.Log("Store: premium enabled");
    }

    public static void Purchase(string productId)
    {
        Debug.Log("Store: Purchase " + productId + " declined (no payment service)");
        purchaseDelegate?.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
    }

    public static void RestorePurchases() => Debug.Log("Store: RestorePurchases (nothing to restore)");

    // Ads: "shown" at once; a rewarded video counts as watched.
    public static void SetInterstitialAdsDisplayConditions(int delayFirst, int delayBetween, int gamesBetween) =>
        Debug.Log("Ads: SetInterstitialAdsDisplayConditions " + delayFirst + " " + delayBetween + " " + gamesBetween);

    public static bool IsRewardedVideoAvailable() => true;

    public static void ShowRewardedVideo(Action<bool> onComplete)
    {
        Debug.Log("Ads: ShowRewardedVideo (watched)");
        onComplete?.Invoke(true);
    }

    public static void ShowInterstitial(Action onClosed)
    {
        Debug.Log("Ads: ShowInterstitial");
        onClosed?.Invoke();
    }

    public static void ShowBanner(Action onDisplayed) => Debug.Log("Ads: ShowBanner");

    public static void HideBanner() => Debug.Log("Ads: HideBanner");

    public static void ShowCrossPromo(Action onDisplayed, Action onClosed) => Debug.Log("Ads: ShowCrossPromo");

    public static void HideCrossPromo() => Debug.Log("Ads: HideCrossPromo");

    // A/B cohort: the one the game stored, none when unset.
    public static string GetPlayerCohort() => PlayerPrefs.HasKey(CohortKey) ? PlayerPrefs.GetString(CohortKey) : "";

    // Analytics: one log line per event.
    public static void OnGameStarted() => Debug.Log("Analytics: OnGameStarted");

    public static void OnGameFinished(float score) =>
        Debug.Log("Analytics: OnGameFinished " + score.ToString(CultureInfo.InvariantCulture));

    public static void TrackCustomEvent(string eventName) => Debug.Log("Analytics: TrackCustomEvent " + eventName);
}

namespace Voodoo.Sauce.Internal
{
    public class VoodooSettings : ScriptableObject
    {
        public List<string> RunningABTests;
    }
}
