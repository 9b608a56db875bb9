// Stand-in for the Java side of the Brirevio ad SDK: com.brirevio.sdk.BrirevioSDK,
// com.brirevio.sdk.plugin.BrirevioAds, com.brirevio.sdk.plugin.BrirevioNotification,
// com.brirevio.sdk.impl.BrirevioDefaultCSPhone and the value objects they hand back, for exactly
// the calls that src/com/brirevio/sdk/BrirevioSDK.cs makes. Ads, billing and sign-in are not
// rebuilt: each call prints one line, "[sdk] Class.method" with its plain arguments in brackets
// (strings quoted), and answers its listener at once, through AndroidJavaProxy.Invoke.
// The C# namespaces carry a "Java." prefix so they do not clash with src's com.brirevio.sdk.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Java.com.brirevio.sdk
{
    public class BrirevioSDK
    {
        private static readonly BrirevioSDK instance = new BrirevioSDK();

        /// <summary>
        /// Billing answers unpaid unless a test sets this. When set, pay reports the purchase,
        /// queryInventory reports one purchase of PurchasedProductId and consumePurchase succeeds.
        /// </summary>
        public static bool Paid = false;

        public const string PurchasedProductId = "product";

        /// <summary>
        /// The text CSContactInformationAPI hands to its listener.
        /// </summary>
        public static string ContactInformation = "Customer service: not available on this host";

        public static BrirevioSDK getInstance()
        {
            Print("BrirevioSDK.getInstance");
            return instance;
        }

        /// <summary>
        /// Signs in an anonymous user and reports it at once.
        /// </summary>
        public void init(Java.android.app.Activity activity, AndroidJavaProxy listener)
        {
            Print("BrirevioSDK.init");
            listener.Invoke("onInitialized", new object[] { new UserInfo("anonymous", "anonymous", "") });
        }

        public void UserAgreement()
        {
            Print("BrirevioSDK.UserAgreement");
        }

        public void AgeAppropriateTips()
        {
            Print("BrirevioSDK.AgeAppropriateTips");
        }

        public void PrivacyPolicy()
        {
            Print("BrirevioSDK.PrivacyPolicy");
        }

        public void login()
        {
            Print("BrirevioSDK.login");
        }

        /// <summary>
        /// The game hands the back key to exit, so "exit" is the one feature answered as
        /// supported.
        /// </summary>
        public bool isSupport(string feature)
        {
            Print($"BrirevioSDK.isSupport(\"{feature}\")");
            return feature == "exit";
        }

        public void exit()
        {
            Print("BrirevioSDK.exit");
        }

        public bool isAdsEnabled()
        {
            Print("BrirevioSDK.isAdsEnabled");
            return true;
        }

        public void pay(string productId, string userId, AndroidJavaProxy listener)
        {
            Print($"BrirevioSDK.pay(\"{productId}\", \"{userId}\")");
            if (Paid)
            {
                listener.Invoke("onPaid", new object[] { new PayResult(productId, "cp-" + productId, productId, "") });
            }
            else
            {
                listener.Invoke("onPayFailed", new object[] { "not paid" });
            }
        }

        /// <summary>
        /// The second argument is always null from the C# side.
        /// </summary>
        public void queryInventory(string userId, object unused, AndroidJavaProxy listener)
        {
            Print($"BrirevioSDK.queryInventory(\"{userId}\")");
            Inventory inventory = new Inventory();
            if (Paid)
            {
                inventory.purchaseInfos.add(new PurchaseInfo("inapp", "cp-" + PurchasedProductId, PurchasedProductId, ""));
            }

            listener.Invoke("onSuccess", new object[] { inventory });
        }

        public void consumePurchase(string productId, string cpOrderId, AndroidJavaProxy listener)
        {
            Print($"BrirevioSDK.consumePurchase(\"{productId}\", \"{cpOrderId}\")");
            if (Paid)
            {
                listener.Invoke("onSuccess", new object[0]);
            }
            else
            {
                listener.Invoke("onFailure", new object[] { "not paid" });
            }
        }

        public void CSContactInformationAPI(AndroidJavaProxy listener)
        {
            Print("BrirevioSDK.CSContactInformationAPI");
            listener.Invoke("onSucceed", new object[] { ContactInformation });
        }

        internal static void Print(string call)
        {
            Console.WriteLine("[sdk] " + call);
        }
    }

    public class UserInfo
    {
        private readonly string userId;
        private readonly string userName;
        private readonly string userToken;

        public UserInfo(string userId, string userName, string userToken)
        {
            this.userId = userId;
            this.userName = userName;
            this.userToken = userToken;
        }

        public string getUserId()
        {
            return userId;
        }

        public string getUserName()
        {
            return userName;
        }

        public string getUserToken()
        {
            return userToken;
        }
    }

    public class PayResult
    {
        private readonly string productId;
        private readonly string cpOrderId;
        private readonly string productName;
        private readonly string extension;

        public PayResult(string productId, string cpOrderId, string productName, string extension)
        {
            this.productId = productId;
            this.cpOrderId = cpOrderId;
            this.productName = productName;
            this.extension = extension;
        }

        public string getProductId()
        {
            return productId;
        }

        public string getCpOrderId()
        {
            return cpOrderId;
        }

        public string getProductName()
        {
            return productName;
        }

        public string getExtension()
        {
            return extension;
        }
    }

    public class PurchaseInfo
    {
        private readonly string itemType;
        private readonly string cpOrderId;
        private readonly string productId;
        private readonly string extension;

        public PurchaseInfo(string itemType, string cpOrderId, string productId, string extension)
        {
            this.itemType = itemType;
            this.cpOrderId = cpOrderId;
            this.productId = productId;
            this.extension = extension;
        }

        public string getItemType()
        {
            return itemType;
        }

        public string getCpOrderId()
        {
            return cpOrderId;
        }

        public string getProductId()
        {
            return productId;
        }

        public string getExtension()
        {
            return extension;
        }
    }

    public class Inventory
    {
        internal readonly Java.java.util.ArrayList purchaseInfos = new Java.java.util.ArrayList();

        public Java.java.util.ArrayList getPurchaseInfos()
        {
            return purchaseInfos;
        }
    }
}

namespace Java.com.brirevio.sdk.plugin
{
    public class BrirevioAds
    {
        private static readonly BrirevioAds instance = new BrirevioAds();

        public static BrirevioAds getInstance()
        {
            Print("BrirevioAds.getInstance");
            return instance;
        }

        public void bannerAd()
        {
            Print("BrirevioAds.bannerAd");
        }

        public void interstitialAd()
        {
            Print("BrirevioAds.interstitialAd");
        }

        public void nonCoveredInterstitialAds()
        {
            Print("BrirevioAds.nonCoveredInterstitialAds");
        }

        public void touchByMistakeInterstitialAds()
        {
            Print("BrirevioAds.touchByMistakeInterstitialAds");
        }

        public void destroyAds(int adType)
        {
            Print($"BrirevioAds.destroyAds({adType})");
        }

        /// <summary>
        /// The ad shows and is watched to the end at once.
        /// </summary>
        public void rewardedVideoAd(AndroidJavaProxy listener)
        {
            Print("BrirevioAds.rewardedVideoAd");
            listener.Invoke("onAdsLoaded", new object[0]);
            listener.Invoke("onAdsComplete", new object[0]);
        }

        private static void Print(string call)
        {
            Java.com.brirevio.sdk.BrirevioSDK.Print(call);
        }
    }

    public class BrirevioNotification
    {
        private static readonly BrirevioNotification instance = new BrirevioNotification();

        public static BrirevioNotification getInstance()
        {
            Java.com.brirevio.sdk.BrirevioSDK.Print("BrirevioNotification.getInstance");
            return instance;
        }
    }
}

namespace Java.com.brirevio.sdk.impl
{
    public class BrirevioDefaultCSPhone
    {
        private static readonly BrirevioDefaultCSPhone instance = new BrirevioDefaultCSPhone();

        public static BrirevioDefaultCSPhone getInstance()
        {
            Java.com.brirevio.sdk.BrirevioSDK.Print("BrirevioDefaultCSPhone.getInstance");
            return instance;
        }

        public void CSContactInformationDialog(string title, string message)
        {
            Java.com.brirevio.sdk.BrirevioSDK.Print($"BrirevioDefaultCSPhone.CSContactInformationDialog(\"{title}\", \"{message}\")");
        }
    }
}

namespace Java.java.util
{
    /// <summary>
    /// The java.util.List the inventory hands back: size and get.
    /// </summary>
    public class ArrayList
    {
        private readonly List<object> items = new List<object>();

        /// <summary>
        /// Unlike java.util.ArrayList, whose add is public and returns true, this add is internal
        /// and returns nothing, so only queryInventory in this stub fills the list.
        /// </summary>
        internal void add(object item)
        {
            items.Add(item);
        }

        public int size()
        {
            return items.Count;
        }

        public object get(int index)
        {
            // An index outside 0 to size() - 1 throws ArgumentOutOfRangeException from the C# list
            // in this stub, where java.util.ArrayList throws IndexOutOfBoundsException.
            return items[index];
        }
    }
}
