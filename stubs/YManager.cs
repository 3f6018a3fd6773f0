// Stand-in for the ad SDK's static class: shows no ads, prints what it would show, and answers a
// rewarded video at once, as watched.
using System;
using UnityEngine;

public static class YManager {
    public static void Create() => Console.WriteLine("[ads] ready");
    public static void InterstitialShow() => Console.WriteLine("[ads] interstitial");
    public static void BannerShow() => Console.WriteLine("[ads] banner shown");
    public static void BannerHide() => Console.WriteLine("[ads] banner hidden");

    public static void RewardShow(GameObject target, string method, string placement, string amount) {
        Console.WriteLine("[ads] rewarded video");
        target.SendMessage(method, new object[] { true });
    }
}
