/*
 * Bridges a Unity game to an Android Java SDK: handles to four Java singletons are fetched once,
 * and the MonoBehaviour forwards game calls to them. Methods that take callbacks wrap the caller's
 * listener in a new AndroidJavaProxy whose actions only enqueue the caller's actions. Those
 * results reach the game when Update drains the shared queue on Unity's main thread. GetInstance
 * must create the component first, since only its Update empties the queue. The proxy classes turn
 * Java calls into C# delegates, and the data classes copy Java result objects into plain fields
 * through their getters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

namespace com.brirevio.sdk
{
    public class BrirevioSDK : MonoBehaviour
    {
        private static BrirevioSDK instance;

        /// <summary>
        /// Fetched once during the type's static initialization, so every call through any instance
        /// shares the same Java singletons.
        /// </summary>
        private static readonly AndroidJavaObject sdkObj =
            new AndroidJavaClass("com.brirevio.sdk.BrirevioSDK").CallStatic<AndroidJavaObject>("getInstance");

        private static readonly AndroidJavaObject adsObj =
            new AndroidJavaClass("com.brirevio.sdk.plugin.BrirevioAds").CallStatic<AndroidJavaObject>("getInstance");

        private static readonly AndroidJavaObject pushObj =
            new AndroidJavaClass("com.brirevio.sdk.plugin.BrirevioNotification").CallStatic<AndroidJavaObject>("getInstance");

        private static readonly AndroidJavaObject CSObj =
            new AndroidJavaClass("com.brirevio.sdk.impl.BrirevioDefaultCSPhone")
                .CallStatic<AndroidJavaObject>("getInstance");

        /// <summary>
        /// Android callbacks add to this queue from the Java side, and Update removes from it on
        /// the main thread; a concurrent queue lets both threads use it at once.
        /// </summary>
        private ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

        /// <summary>
        /// Lazily creates a GameObject holding the component. DontDestroyOnLoad keeps it alive
        /// across scene changes, and with it the Update that drains the queue. Because it uses
        /// Unity's object API, call it from the main thread.
        /// </summary>
        public static BrirevioSDK GetInstance()
        {
            if (instance == null)
            {
                GameObject gameObject = new GameObject("BrirevioSDK");
                DontDestroyOnLoad(gameObject);
                instance = gameObject.AddComponent<BrirevioSDK>();
            }

            return instance;
        }

        /// <summary>
        /// Passes the current Unity activity to the Java init. The listener goes to Java as given,
        /// not wrapped, so its actions run when Java calls them rather than through the queue. The
        /// using block disposes only the C# reference to the activity after the call returns.
        /// </summary>
        public void Init(IInitListener initListener)
        {
            using (var activityObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity"))
            {
                sdkObj.Call("init", activityObj, initListener);
            }
        }


        public void UserAgreement()
        {
            sdkObj.Call("UserAgreement");
        }

        public void AgeAppropriateTips()
        {
            sdkObj.Call("AgeAppropriateTips");
        }

        public void Login()
        {
            sdkObj.Call("login");
        }

        /// <summary>
        /// Asks the Java side whether it supports the "exit" feature and returns the Java boolean
        /// as is.
        /// </summary>
        public bool ShouldUseSDKExit()
        {
            return sdkObj.Call<bool>("isSupport", "exit");
        }

        public void Exit()
        {
            sdkObj.Call("exit");
        }

        /// <summary>
        /// The caller's listener is never handed to Java. A fresh proxy is sent whose actions only
        /// enqueue the caller's ones, so onPaidAction or onPayFailedAction runs in a later Update
        /// on the main thread. The PayResult is built from the Java object at callback time, before
        /// the enqueue.
        /// </summary>
        public void Pay(string productId, string userId, IPayListener payListener)
        {
            sdkObj.Call("pay", productId, userId, new IPayListener(
                payResult => queue.Enqueue(() => payListener.onPaidAction(payResult)),
                message => queue.Enqueue(() => payListener.onPayFailedAction(message))
            ));
        }


        /// <summary>
        /// The second Java argument is always null here. IQueryListener.onSuccess turns the
        /// inventory into a List before enqueueing, so the queued action receives only plain C#
        /// objects.
        /// </summary>
        public void QueryInventory(string userId, IQueryListener queryListener)
        {
            sdkObj.Call("queryInventory", userId, null, new IQueryListener(
                purchaseInfos => queue.Enqueue(() => queryListener.onSuccessAction(purchaseInfos)),
                message => queue.Enqueue(() => queryListener.onFailureAction(message))
            ));
        }


        public void ConsumePurchase(string productId, string cpOrderId, IConsumeListener consumeListener)
        {
            sdkObj.Call("consumePurchase", productId, cpOrderId, new IConsumeListener(
                () => queue.Enqueue(() => consumeListener.onSuccessAction()),
                message => queue.Enqueue(() => consumeListener.onFailureAction(message))
            ));
        }

        /// <summary>
        /// Reads productId and cpOrderId from the record and delegates to the overload above, which
        /// wraps this wrapper again. A Java success therefore enqueues an action that, when
        /// drained, enqueues the caller's action. Since Update keeps dequeuing until the queue is
        /// empty, both run in the same drain.
        /// </summary>
        public void ConsumePurchase(PurchaseInfo purchaseInfo, IConsumeListener consumeListener)
        {
            ConsumePurchase(purchaseInfo.productId, purchaseInfo.cpOrderId, new IConsumeListener(
                () => queue.Enqueue(() => consumeListener.onSuccessAction()),
                message => queue.Enqueue(() => consumeListener.onFailureAction(message))));
        }

        /// <summary>
        /// Answered by sdkObj, not adsObj, even though it concerns ads.
        /// </summary>
        public bool IsAdsEnabled()
        {
            return sdkObj.Call<bool>("isAdsEnabled");
        }

        public void BannerAd()
        {
            adsObj.Call("bannerAd");
        }

        public void InterstitialAd()
        {
            adsObj.Call("interstitialAd");
        }

        public void NonCoveredInterstitialAds()
        {
            adsObj.Call("nonCoveredInterstitialAds");
        }

        public void TouchByMistakeInterstitialAds()
        {
            adsObj.Call("touchByMistakeInterstitialAds");
        }

        /// <summary>
        /// adType is passed to Java unchanged.
        /// </summary>
        public void DestroyAds(int adType)
        {
            adsObj.Call("destroyAds", adType);
        }

        /// <summary>
        /// Only load and completion are reported, and both reach the listener through the queue on
        /// the main thread.
        /// </summary>
        public void RewardedVideoAd(IAdsListener listener)
        {
            adsObj.Call("rewardedVideoAd", new IAdsListener(
                () => queue.Enqueue(() => listener.onAdsLoadedAction()),
                () => queue.Enqueue(() => listener.onAdsCompleteAction())
            ));
        }


        /// <summary>
        /// Goes through sdkObj with a queued proxy, while the dialog method below uses the separate
        /// CS singleton directly.
        /// </summary>
        public void CSContactInformationAPI(ICSPhoneUiListener iCSPhoneUiListener)
        {
            sdkObj.Call("CSContactInformationAPI", new ICSPhoneUiListener(
                paramString => queue.Enqueue(() => iCSPhoneUiListener.onSucceedAction(paramString)),
                () => queue.Enqueue(() => iCSPhoneUiListener.onFailedAction())
            ));
        }

        public void CSContactInformationDialog(string title, string message)
        {
            CSObj.Call("CSContactInformationDialog", title, message);
        }

        public void PrivacyPolicy()
        {
            sdkObj.Call("PrivacyPolicy");
        }

        /// <summary>
        /// Runs the given action on the main thread at the next drain. It can be called from any
        /// thread, since the queue is concurrent.
        /// </summary>
        public void Push(Action action) {
            queue.Enqueue(action);
        }

        private void Update()
        {
            // The queue is tried again after each action, so anything queued during the drain runs
            // in the same frame. If an action throws, the remaining entries wait for the next
            // Update.
            Action action;
            while (queue.TryDequeue(out action))
            {
                action();
            }
        }
    }

    /// <summary>
    /// Java calls proxy methods by name, so these method names must match the Java interface given
    /// to the base constructor. A null action makes the matching callback do nothing.
    /// </summary>
    public class IAdsListener : AndroidJavaProxy
    {
        public Action onAdsLoadedAction;
        public Action onAdsCompleteAction;

        public IAdsListener(Action onAdsLoadedAction,
                            Action onAdsCompleteAction) : base("com.brirevio.sdk.IAdsListener")
        {
            this.onAdsLoadedAction = onAdsLoadedAction;
            this.onAdsCompleteAction = onAdsCompleteAction;
        }

        public void onAdsLoaded()
        {
            if (onAdsLoadedAction != null)
            {
                onAdsLoadedAction();
            }
        }

        public void onAdsComplete()
        {
            if (onAdsCompleteAction != null)
            {
                onAdsCompleteAction();
            }
        }
    }

    /// <summary>
    /// onSuccess carries no data, and onFailure passes Java's message string through.
    /// </summary>
    public class IConsumeListener : AndroidJavaProxy
    {
        public Action onSuccessAction;
        public Action<string> onFailureAction;

        public IConsumeListener(Action onSuccessAction, Action<string> onFailureAction) : base(
            "com.brirevio.sdk.IConsumeListener")
        {
            this.onSuccessAction = onSuccessAction;
            this.onFailureAction = onFailureAction;
        }

        public void onSuccess()
        {
            if (onSuccessAction != null)
            {
                onSuccessAction();
            }
        }

        public void onFailure(string message)
        {
            if (onFailureAction != null)
            {
                onFailureAction(message);
            }
        }
    }

    /// <summary>
    /// Unlike the other proxies, a missing action is logged instead of being skipped silently.
    /// </summary>
    public class ICSPhoneUiListener : AndroidJavaProxy
    {
        public Action<string> onSucceedAction;
        public Action onFailedAction;

        public ICSPhoneUiListener(Action<string> onSucceedAction, Action onFailedAction) : base(
            "com.brirevio.sdk.ICSPhoneUiListener")
        {
            this.onSucceedAction = onSucceedAction;
            this.onFailedAction = onFailedAction;
        }

        public void onSucceed(string paramString)
        {
            if (onSucceedAction != null)
            {
                onSucceedAction(paramString);
            }
            else
            {
                Debug.Log("onSucceed null");
            }
        }

        public void onFailed()
        {
            if (onFailedAction != null)
            {
                onFailedAction();
            } else {
                Debug.Log("onFailed null");
            }
        }
    }

    /// <summary>
    /// The actions are internal, so code outside the assembly can set them only through the
    /// constructor.
    /// </summary>
    public class IInitListener : AndroidJavaProxy
    {
        internal Action<UserInfo> onInitializedAction;
        internal Action<string> onInitializeFailedAction;

        public IInitListener(Action<UserInfo> onInitializedAction,
                             Action<string> onInitializeFailedAction) : base("com.brirevio.sdk.IInitListener")
        {
            this.onInitializedAction = onInitializedAction;
            this.onInitializeFailedAction = onInitializeFailedAction;
        }

        /// <summary>
        /// Converts the Java user object before invoking the action. With no action set, the Java
        /// object is not read at all.
        /// </summary>
        public void onInitialized(AndroidJavaObject userInfo)
        {
            Debug.Log("[ATSDK] onInitialized");
            if (onInitializedAction != null)
            {
                onInitializedAction(UserInfo.FromJavaObject(userInfo));
            }
        }

        public void onInitializeFailed(string message)
        {
            Debug.Log("[ATSDK] onInitializeFailed");
            if (onInitializeFailedAction != null)
            {
                onInitializeFailedAction(message);
            }
        }
    }

    /// <summary>
    /// onPaid converts the Java result to a PayResult before calling onPaidAction. With no action
    /// set, the Java object is left unread.
    /// </summary>
    public class IPayListener : AndroidJavaProxy
    {
        public Action<PayResult> onPaidAction;
        public Action<string> onPayFailedAction;

        public IPayListener(Action<PayResult> onPaidAction,
                            Action<string> onPayFailedAction) : base("com.brirevio.sdk.IPayListener")
        {
            this.onPaidAction = onPaidAction;
            this.onPayFailedAction = onPayFailedAction;
        }

        public void onPaid(AndroidJavaObject payResult)
        {
            Debug.Log("[ATSDK] onPaid");
            if (onPaidAction != null)
            {
                onPaidAction(PayResult.FromJavaObject(payResult));
            }
        }

        public void onPayFailed(string message)
        {
            Debug.Log("[ATSDK] onPayFailed");
            if (onPayFailedAction != null)
            {
                onPayFailedAction(message);
            }
        }
    }

    public class IQueryListener : AndroidJavaProxy
    {
        public Action<List<PurchaseInfo>> onSuccessAction;
        public Action<string> onFailureAction;

        public IQueryListener(Action<List<PurchaseInfo>> onSuccessAction,
                              Action<string> onFailureAction) : base("com.brirevio.sdk.IQueryListener")
        {
            this.onSuccessAction = onSuccessAction;
            this.onFailureAction = onFailureAction;
        }

        /// <summary>
        /// Copies the Java list into a new C# list by index, from 0 to size minus 1. Each element
        /// reference is disposed after conversion, and both outer references are disposed when the
        /// loop ends. A size of 0 yields an empty list, which is still passed to onSuccessAction.
        /// If onSuccessAction is null, inventoryObj is neither read nor disposed here.
        /// </summary>
        public void onSuccess(AndroidJavaObject inventoryObj)
        {
            if (onSuccessAction != null)
            {
                List<PurchaseInfo> purchaseInfos = new List<PurchaseInfo>();
                using (inventoryObj)
                using (var purchaseInfosObj = inventoryObj.Call<AndroidJavaObject>("getPurchaseInfos"))
                {
                    int purchaseInfosCount = purchaseInfosObj.Call<int>("size");
                    for (int i = 0; i < purchaseInfosCount; i++)
                    {
                        using (var purchaseInfoObj = purchaseInfosObj.Call<AndroidJavaObject>("get", i))
                        {
                            purchaseInfos.Add(PurchaseInfo.FromJavaObject(purchaseInfoObj));
                        }
                    }
                }

                onSuccessAction(purchaseInfos);
            }
        }

        public void onFailure(string message)
        {
            if (onFailureAction != null)
            {
                onFailureAction(message);
            }
        }
    }

    /// <summary>
    /// Snapshot of a Java payment result: the fields are copied once and hold no link back to the
    /// Java object.
    /// </summary>
    public class PayResult
    {
        public string productId;
        public string cpOrderId;
        public string productName;
        public string extension;

        public PayResult(string productId, string cpOrderId, string productName, string extension)
        {
            this.productId = productId;
            this.cpOrderId = cpOrderId;
            this.productName = productName;
            this.extension = extension;
            // Logs all four fields on every construction, including those made by FromJavaObject.
            Debug.Log($"productId={productId}" + $" cpOrderId={cpOrderId}" + $" productName={productName}" + $" extension={extension}");
        }

        /// <summary>
        /// Arguments follow the constructor's order: productId, cpOrderId, productName, extension.
        /// </summary>
        public static PayResult FromJavaObject(AndroidJavaObject javaObject)
        {
            return new PayResult(
                javaObject.Call<string>("getProductId"),
                javaObject.Call<string>("getCpOrderId"),
                javaObject.Call<string>("getProductName"),
                javaObject.Call<string>("getExtension")
            );
        }
    }

    public class PurchaseInfo
    {
        public string itemType;
        public string cpOrderId;
        public string extension;
        public string productId;

        /// <summary>
        /// The parameter order is itemType, cpOrderId, productId, extension, which differs from the
        /// field order. FromJavaObject passes its getters in this same order, so any new caller
        /// must match it.
        /// </summary>
        public PurchaseInfo(string itemType, string cpOrderId, string productId, string extension)
        {
            this.itemType = itemType;
            this.cpOrderId = cpOrderId;
            this.productId = productId;
            this.extension = extension;
            Debug.Log($"itemType={itemType}" + $" cpOrderId={cpOrderId}" + $" productId={productId}" + $" extension={extension}");
        }

        /// <summary>
        /// Each getter is a separate Java call. The object is not disposed here, so the caller owns
        /// it, as IQueryListener does with its using block.
        /// </summary>
        public static PurchaseInfo FromJavaObject(AndroidJavaObject javaObject)
        {
            return new PurchaseInfo(
                javaObject.Call<string>("getItemType"),
                javaObject.Call<string>("getCpOrderId"),
                javaObject.Call<string>("getProductId"),
                javaObject.Call<string>("getExtension")
            );
        }
    }

    public class UserInfo
    {
        public string userId;
        public string userName;
        public string userToken;

        public UserInfo(string userId, string userName, string userToken)
        {
            this.userId = userId;
            this.userName = userName;
            this.userToken = userToken;
            // Only userId and userName are logged; userToken is left out of the log.
            Debug.Log($"userid={userId}" + $" userName={userName}");
        }

        /// <summary>
        /// Reads the three getters in constructor order and does not dispose javaObject.
        /// </summary>
        public static UserInfo FromJavaObject(AndroidJavaObject javaObject)
        {
            return new UserInfo(
                javaObject.Call<string>("getUserId"),
                javaObject.Call<string>("getUserName"),
                javaObject.Call<string>("getUserToken"));
        }
    }
}
