/*
 * Passes ad requests to YManager. Interstitials and banners are skipped when the PlayerPrefs key
 * "Ads" is 1, and a successful rewarded video unlocks map progress through GameOverGUI.
 */
using UnityEngine;

public class GoogleAdMobManager : MonoBehaviour {
    
    static GoogleAdMobManager instance;
    public static GoogleAdMobManager GetInstance() {
        return instance;
    }
    // Use this for initialization
    void Awake () {
        instance = this;
    }

    public void ShowInterstitialAd() {
        if (PlayerPrefs.GetInt("Ads", 0) == 1) {
            return;
        }

        YManager.InterstitialShow();
    }

    public void BannerHide() {
        YManager.BannerHide();
    }

    public void BannerShow() {
        if (PlayerPrefs.GetInt("Ads", 0) == 1) {
            return;
        }
        YManager.BannerShow();
    }

    public void ShowRewardAds() {

        // The reward callback is passed to YManager as the method name string "RewardCallback"
        // rather than as a reference.
        YManager.RewardShow(gameObject, "RewardCallback", "rotate", "2");
        
    }

    public void RewardCallback(object[] _data) {
        // The reward is granted only when the first element parses as true.
        if (bool.Parse(_data[0].ToString())) {
            GUIManager.GetInstance().gui_gameover.MapOpenVideoRecive();
        }
    }

}
