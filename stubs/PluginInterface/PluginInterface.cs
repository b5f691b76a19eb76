// Stand-in for the maker's native plugin (ads, billing, analytics, notifications, e-mail, store
// rating, house ads, game services). Ad, billing and sign-in services are not rebuilt: each call
// prints one line saying what was asked and keeps it in Printed. Billing answers unpaid.
using System;
using System.Collections.Generic;

public static class PluginInterface
{
    public static List<AVIAP> products;
    public static Admob AdmobInstance;
    public static Billing BillingInstance;
    public static GameServices GameServicesInstance;
    public static GoogleAnalytics GoogleAnalyticsInstance;
    public static HouseAd HouseAdInstance;
    public static Native NativeInstance;
    public static UnityAds UnityAdsInstance;

    // Every line the plugin printed, for tests to read.
    public static readonly List<string> Printed = new List<string>();

    static PluginInterface() { Reset(); }

    internal static void Reset()
    {
        Printed.Clear();
        products = null;
        AdmobInstance = new Admob();
        BillingInstance = new Billing();
        GameServicesInstance = GameServices.Instance = new GameServices();
        GoogleAnalyticsInstance = new GoogleAnalytics();
        HouseAdInstance = new HouseAd();
        NativeInstance = new Native();
        UnityAdsInstance = new UnityAds();
        AVMsgBox.Dismiss();
    }

    internal static void Print(string line)
    {
        Printed.Add(line);
        Console.WriteLine(line);
    }

    public enum AVAdPositionConfiguration { eAdConfigBottomCenter }

    [Serializable]
    public class AVIAP
    {
        public string price;
        public Action onPurchase;
    }

    public class Admob
    {
        public void Create() { Print("[ads] banner created"); }
        public void SetBannerConfiguration(AVAdPositionConfiguration position) { Print("[ads] banner at " + position); }
        public void ShowBanner() { Print("[ads] banner shown"); }
        public void HideBanner() { Print("[ads] banner hidden"); }
        public void ShowIntersitial() { Print("[ads] interstitial shown"); }
    }

    public class Billing
    {
        public void Create() { Print("[billing] " + products.Count + " products"); }

        public void RequestPurchase(AVIAP product)
        {
            Print("[billing] purchase of product " + products.IndexOf(product) + " (" + product.price + ") not paid");
        }

        public void RestorePurchases() { Print("[billing] nothing to restore"); }

        // The store's paid answer; called only by tests.
        public void StorePaid(AVIAP product)
        {
            Print("[billing] product " + products.IndexOf(product) + " paid");
            product.onPurchase?.Invoke();
        }
    }

    public class GameServices
    {
        public static GameServices Instance;
        public void SignIn() { Print("[services] sign-in"); }
        public void ShowAchievements() { Print("[services] achievements shown"); }
    }

    public class GoogleAnalytics
    {
        public void LogPageView(string page) { Print("[analytics] page " + page); }
        public void LogEvent(string category, string action, string label, long value) { Print("[analytics] event " + category + ", " + action + ", " + label + ", " + value); }
    }

    public class HouseAd
    {
        public void GetXMLFromServer(bool refresh) { Print("[housead] list asked"); }
    }

    public class Native
    {
        // Scheduled notifications, until they are cancelled.
        public readonly List<string> Scheduled = new List<string>();

        // The app was not opened from a notification.
        public string FromNotification() { return string.Empty; }
        public void SetNotification(DateTime when, string title, string text, int id)
        {
            Scheduled.Add(when.ToString("ddd yyyy-MM-dd HH:mm") + " #" + id + " " + title + ": " + text);
            Print("[notify] " + Scheduled[Scheduled.Count - 1]);
        }

        public void CancelNotifications()
        {
            Scheduled.Clear();
            Print("[notify] cancelled");
        }
        public void OpenEmail(string to, string subject, string body) { Print("[email] to " + to + " subject " + subject + " body " + body.Replace("\n", " ").Trim()); }
        public void OpenStoreToRate() { Print("[store] rate"); }
    }

    public class UnityAds
    {
        public Action<string> OnVideoWatched;
        public Action<string> NoVideoAvailable;

        public void ShowVideo(string placement, string zone)
        {
            Print("[ads] rewarded video " + placement + " shown");
            OnVideoWatched?.Invoke(placement);
        }
    }
}
