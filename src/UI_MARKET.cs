/*
 * Runs the in-game store window and its purchases through Unity IAP. Init wires each good's button
 * and the restore and close buttons once, then registers every good with the store on Android and
 * iPhone. The store answers through OnInitialized, which keeps the controller in static fields and
 * pushes localized prices into each good's UI. Button clicks reach BuyProductID, and a finished
 * purchase comes back through ProcessPurchase. ProcessPurchase finds the matching GoodsController
 * by product id and grants coins or removes ads. The dictionary key is used as the store product
 * id throughout.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using RotaryHeart.Lib.SerializableDictionary;

public class UI_MARKET : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Singleton reference: Awake keeps the first instance and removes duplicate components created
    /// later.
    /// </summary>
    private static UI_MARKET _main = null;

    [SerializeField] private GameObject windowMarket;
    [SerializeField] private Button btnRestore;
    [SerializeField] private Button btnClose;
    [SerializeField] private DictionaryPurchases content;
    [SerializeField] private string removeAdsKey;

    /// <summary>
    /// These are static, so a later Init on any instance finds IsInitialized true and only
    /// refreshes prices instead of connecting again.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    void Awake()
    {
        // Destroy(this) removes only this component, not its GameObject.
        if (!_main) _main = this;
        else Destroy(this);
    }

    public static UI_MARKET main
    {
        get { return _main; }
    }

    /// <summary>
    /// The UI is wired before purchasing starts, and both steps guard themselves, so calling Init
    /// again is harmless.
    /// </summary>
    public void Init()
    {
        InitPurchaseUI();
        InitializePurchasing();
    }

    public DictionaryPurchases Content
    {
        get { return content; }
    }

    public static GoodsController RemoveAdsGood
    {
        get { return main != null ? main.Content[main.removeAdsKey] : null; }
    }

    public static string RemoveAdsKey
    {
        // Unlike RemoveAdsGood, this does not check for null, so an instance must already exist.
        get { return main.removeAdsKey; }
    }

    /// <summary>
    /// Run from the inspector's context menu to push each good's name and current price text into
    /// its UI.
    /// </summary>
    [ContextMenu("setup products details")]
    void setup()
    {
        Content.ToList().ForEach(x => {
            x.Value.UpdateName();
            x.Value.UpdatePrice();
        });
    }



    private bool IsInitializedUI
    {
        get;
        set;
    }
    private void InitPurchaseUI()
    {
        // The guard stops repeat calls from stacking more listeners on the goods' buttons.
        if (IsInitializedUI) return;

        //init purchase buttons
        foreach (var good in Content)
        {
            // The dictionary key is passed as the product id, which is the same id used when the
            // products are registered with the store.
            good.Value.SetAction(() => { BuyProductID(good.Key); });
        }

        //init restore button
        btnRestore.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer);
        // Clearing first keeps a single restore handler even if listeners were added elsewhere.
        btnRestore.onClick.RemoveAllListeners();
        btnRestore.onClick.AddListener(() => { RestorePurchases(); });

        //init close button
        btnClose.onClick.RemoveAllListeners();
        btnClose.onClick.AddListener(() => { Hide(); });

        IsInitializedUI = true;
    }

    public void Show()
    {
        // This checks that the singleton exists, not this particular instance.
        if (!main) return;
        windowMarket.SetActive(true);
        UIMenuManager.main.PanelMarket(true);
    }
    public void Hide()
    {
        if (!main) return;
        windowMarket.SetActive(false);
        UIMenuManager.main.PanelMarket(false);
    }

    private bool IsInitialized()
    {
        return (m_StoreController != null && m_StoreExtensionProvider != null);
    }

    private void InitializePurchasing()
    {
        // Once connected, only the prices need refreshing.
        if (IsInitialized())
        {
            UpdatePrices();
            return;
        }

        // On other platforms, such as the editor or desktop, the store is never set up, so
        // BuyProductID and RestorePurchases only log failures.
        if (!(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
            return;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var good in Content)
        {
            // Each good is registered under its key, with its store-specific SKUs mapped to the
            // Google Play and Apple App Store names.
            builder.AddProduct(good.Key, good.Value.ProductType, new IDs{
                { good.Value.GooglePlaySKU , GooglePlay.Name },
                { good.Value.AppleAppStoreSKU, AppleAppStore.Name }
            });
        }

        // Setup runs asynchronously; the result arrives in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: {0}({1})", Content[product.definition.id].Name, product.definition.id));
                    // The outcome is reported later, in ProcessPurchase or OnPurchaseFailed.
                    m_StoreController.InitiatePurchase(product);
                }

                else
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
            else
                Debug.Log("BuyProductID FAIL. Not initialized.");
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }
    
    void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Restored items are delivered through ProcessPurchase; this callback only reports the
            // success flag.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    #region IStoreListener implementation
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("Unity IAP Purchasing is initialized");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        UpdatePrices();
    }
    private void UpdatePrices()
    {
        if (m_StoreController == null) return;

        foreach (var good in Content)
        {
            // The store's localized price string replaces the dollar fallback built by
            // GoodsController.Price.
            good.Value.SetPrice(m_StoreController.products.WithID(good.Key).metadata.localizedPriceString);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("Unity IAP Purchasing initializing is failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (Content.ContainsKey(args.purchasedProduct.definition.id))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: {0}({1})", Content[args.purchasedProduct.definition.id].Name, args.purchasedProduct.definition.id));
            // Consume grants the reward tied to the good's type.
            Content[args.purchasedProduct.definition.id].Consume();
        }
        else
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: {0}", args.purchasedProduct.definition.id));

        // Complete is returned for unrecognized ids too, so every transaction is marked as
        // finished.
        return PurchaseProcessingResult.Complete;
    }

    public enum GoodsType
    {
        COINS,
        REMOVE_ADS
    }

    [Serializable]
    public class GoodsController
    {
         [SerializeField] private string name;
         [SerializeField] private GoodsType type;
         [SerializeField] private int value;
         [SerializeField] private float price;
         [SerializeField] private GoodsInfo info;
         [SerializeField] private string googlePlaySKU;
         [SerializeField] private string appleAppStoreSKU;
         [SerializeField] private ProductType productType;

        /// <summary>
        /// Stays empty until the store supplies a localized price.
        /// </summary>
        private string priceLocalized = string.Empty;

        public string Name { get { return name; } }

        /// <summary>
        /// Fallback formatting examples: a price of 0.99 gives "$0.99", 1.5 gives "$1.5" and 2
        /// gives "$2".
        /// </summary>
        public string Price { get { return (priceLocalized != string.Empty) ? priceLocalized : string.Format("${0:##0.##}", price); } }

        public string GooglePlaySKU { get { return googlePlaySKU; } }

        public string AppleAppStoreSKU { get { return appleAppStoreSKU; } }

        public ProductType ProductType { get { return productType; } }

        public void SetAction(UnityEngine.Events.UnityAction action)
        {
            // Goods without an info UI are skipped silently; the same guard is used by the other
            // Update and Set methods.
            if (!info) return;
            info.AddSingleListener(action);
        }

        public void SetPrice(string price)
        {
            priceLocalized = price;
            UpdatePrice();
        }

        public void UpdatePrice()
        {
            if (!info) return;
            info.SetPrice(Price);
        }

        public void UpdateName()
        {
            if (!info) return;
            info.SetName(name);
        }

        public void UpdateValue()
        {
            if (!info) return;
            info.SetValue(value);
        }

        /// <summary>
        /// Grants the reward, then logs a "purchases" analytics event labeled "coins_" plus the
        /// amount for coins, or "no_ads" otherwise.
        /// </summary>
        public void Consume()
        {
            switch (type)
            {
                case GoodsType.COINS:   UIMenuManager.CurrencyTransfer(value);  break;
                // Hiding its own entry keeps the remove-ads good from being offered again in this
                // session.
                case GoodsType.REMOVE_ADS: UIMenuManager.RemoveAds();           info.gameObject.SetActive(false); break;
            }

            //log purchase
            AnalyticsAssistant.LogEvent("purchases", type == GoodsType.COINS ? "coins_" + value : "no_ads", 1);
        }

    }

    /// <summary>
    /// Serializable so the product-id-to-good map can be edited in the inspector.
    /// </summary>
    [Serializable] public class DictionaryPurchases : SerializableDictionaryBase<string, GoodsController> { }
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // Only logs the reason; no UI or state changes.
        Debug.Log("Purchase failed: " + p);
    }
    #endregion
}
