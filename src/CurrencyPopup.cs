#if UNITY_ANDROID
using ObjectPersistence;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CurrencyPopup : ScreenBase
{
    [SerializeField]
    private ButtonWrapper closeButton;
    [SerializeField]
    private CurrencyLabel CoinCurrencyLabel;
    [SerializeField]
    private CurrencyLabel MLBuckCurrencyLabel;
    [SerializeField]
    private BoxButton MLBuckButton;
    [SerializeField]
    private BoxButton CoinButton;
    [SerializeField]
    private GameObject currencyItemPrefab;
    [SerializeField]
    private UIGrid coinItemGrid;
    [SerializeField]
    private UIGrid MLBuckItemGrid;
    [SerializeField]
    private UIDraggablePanel scrollPanel;
    [SerializeField]
    private UILabel noInternetLabel;
    private bool iapsRetrieved = false;
    private Dictionary<String, CurrencyItem> realMoneyItems = new Dictionary<string, CurrencyItem>();
    public  bool  didMakePurchase = false;

    public CurrencyType CurrencyType { get; set; }

    private Stack<PurchasePopup.Mode> originalPurchaseMode = new Stack<PurchasePopup.Mode>();
    private Stack<object> originalPurchase = new Stack<object>();
    private Stack<int> originalPurchaseAmount = new Stack<int>();
    private Stack<Action<object>> originalPurchaseCallback = new Stack<Action<object>>();
    private Stack<Action<object>> originalPurchaseCancelCallback = new Stack<Action<object>>();

    public  static void Show(params object[] args)
    {
        ScreenManager.ShowOverlay("CurrencyPopup", args);
    }

    public static void Hide()
    {
        ScreenManager.HideOverlay("CurrencyPopup");
    }

    protected override void OnShow()
    {
        OnShow(ObjectPersistence.CurrencyType.InGameCurrency);
    }

    void OnEnable()
    {
        GetRealMoneyItems();

        GoogleIABManager.billingSupportedEvent += billingSupported;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailed;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerification;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += purchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailed;
    }

    void OnDisable()
    {
        GoogleIABManager.billingSupportedEvent -= billingSupported;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailed;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerification;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailed;
    }

    private void GetRealMoneyItems()
    {
        realMoneyItems.Clear();
        foreach (CurrencyItem item in DataManager.Instance.CurrencyStore.GetCurrencyItems())
        {
            if (item.Cost.CurrencyType == CurrencyType.RealMoney)
            {
                realMoneyItems.Add(item.ProductID.ToLower(), item);
            }
        }
    }

    #region Event listeners
    private void billingSupported()
    {
        Debug.Log("billingSupported");
        CYVERA.Network.DynastyNetwork.Instance.GetInAppPurchases(realMoneyItems.Keys.ToList());
    }

    private void billingNotSupported(string message)
    {
        Debug.Log("billingNotSupported message = " + message);

        PopupFactory.CloseAllLabelPopups();

        ModalPopup popup = PopupFactory.CreateModalPopup("Billing not supported: " + message, "Failure", PopupFactory.DefaultSize, PopupButtons.OK);

        popup.StartCoroutine(popup.GetResult(delegate(PopupResult result)
        {
            popup.Close();
        }));
    }

    private void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfo)
    {
        Debug.Log("queryInventorySucceeded " + purchases.Count + " purchases, " + skuInfo.Count + " sku info");

        //Fetching a list of available products returned 0 products, skip populating and alerting the user
        //  as they're normal on Android!
        if (skuInfo.Count == 0 || iapsRetrieved)
        {
            return;
        }

        iapsRetrieved = true;

        // Track whether we restore any doublers
        bool restored = false;
        //check if we own any doubles
        foreach (GooglePurchase purchase in purchases)
        {
            if (purchase.productId == ObjectPersistence.CurrencyStore.CoinDoublerProductID)
            {
                CYVERAGameState.Instance.RestoreCoinDoubler();
                restored = true;
            }
            else if (purchase.productId == ObjectPersistence.CurrencyStore.MLBuckDoublerProductID)
            {
                CYVERAGameState.Instance.RestoreMLBuckDoubler();
                restored = true;
            }
        }

        // Persist if we need to.
        if (restored)
        {
            CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
        }

        PopupFactory.CloseAllLabelPopups();

        foreach (GoogleSkuInfo info in skuInfo)
        {
            if (realMoneyItems.ContainsKey(info.productId))
            {
                //Update the item in the DataManager to have correct pricing for the users local market
                CurrencyItem item = realMoneyItems[info.productId];
                item.Cost.Amount = float.Parse(info.price, System.Globalization.NumberStyles.Currency);
            }
            else
            {
                Debug.LogWarning("IAB item not found! " + info.productId);
            }
        }

        LoadAllItems();

        //consume any consumable purchases
        foreach (GooglePurchase purchase in purchases)
        {
            //We need to skip the non-consumable purchase items.
            if (purchase.productId != ObjectPersistence.CurrencyStore.CoinDoublerProductID &&
                purchase.productId != ObjectPersistence.CurrencyStore.MLBuckDoublerProductID)
            {
                GoogleIAB.consumeProduct (purchase.productId);
            }
        }
    }

    private void queryInventoryFailed(string message)
    {
        Debug.Log("queryInventoryFailed message = " + message);

        PopupFactory.CloseAllLabelPopups();

        ModalPopup popup = PopupFactory.CreateModalPopup("Failed to retrieve the product list: " + message, "Failure", PopupFactory.DefaultSize, PopupButtons.OK);
        AudioController.Play("UI_Error");

        popup.StartCoroutine(popup.GetResult(delegate(PopupResult result)
        {
            popup.Close();
        }));
    }

    private void purchaseCompleteAwaitingVerification(string a, string b)
    {
        Debug.Log("purchaseCompleteAwaitingVerification a = " + a + ", b = " + b);

        PopupFactory.CreateLabelPopup("Purchase complete, awaiting verification...", 10, "Failed to connect to in-app purchase server");
    }

    private void purchaseSucceeded(GooglePurchase purchase)
    {
        Debug.Log("purchaseSucceeded purchase.packageName = " + purchase.packageName);

        if (purchase.productId != ObjectPersistence.CurrencyStore.CoinDoublerProductID &&
            purchase.productId != ObjectPersistence.CurrencyStore.MLBuckDoublerProductID)
        {
            GoogleIAB.consumeProduct (purchase.productId);
        }
    }

    private void purchaseFailed(string message)
    {
        Debug.Log("purchaseFailed message = " + message);

        PopupFactory.CloseAllLabelPopups();

        ModalPopup popup = PopupFactory.CreateModalPopup("Purchase failed: " + message, "Failure", PopupFactory.DefaultSize, PopupButtons.OK);

        popup.StartCoroutine(popup.GetResult(delegate(PopupResult result)
        {
            popup.Close();
        }));
    }

    private void consumePurchaseSucceeded(GooglePurchase purchase)
    {
        Debug.Log("consumePurchaseSucceeded purchase.packageName = " + purchase.packageName);

        PopupFactory.CloseAllLabelPopups();

        CurrencyItem item = realMoneyItems[purchase.productId];
        BuyItem(item);
    }

    private void consumePurchaseFailed(string message)
    {
        Debug.Log("consumePurchaseFailed message = " + message);

        PopupFactory.CloseAllLabelPopups();

        ModalPopup popup = PopupFactory.CreateModalPopup("Purchase failed: " + message, "Failure", PopupFactory.DefaultSize, PopupButtons.OK);

        popup.StartCoroutine(popup.GetResult(delegate(PopupResult result)
        {
            popup.Close();
        }));
    }
    #endregion

    private void BuyItem(CurrencyItem item)
    {
        string message = "You purchased ";

        switch (item.Effect.EffectType)
        {
            case ObjectPersistence.EffectType.CoinDoubler:
                CYVERAGameState.Instance.HasCoinDoubler = true;
                message += "the Coin Doubler.";
                break;
            case ObjectPersistence.EffectType.MLBuckDoubler:
                CYVERAGameState.Instance.HasMLBuckDoubler = true;
                message += "the MLBuck Doubler.";
                break;
            case ObjectPersistence.EffectType.MLBuckPurchase:
                MLBuckPurchaseEffect effect = (MLBuckPurchaseEffect)item.Effect;
                CYVERAGameState.Instance.MLBucks += Convert.ToInt64(effect.EffectValue);
                message += effect.EffectValue + " MLBucks.";
                CYVERAGameState.Instance.TrackNextPurchase = true;
                break;
            default:
                break;
        }

        CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");

        NGUITools.Broadcast("OnRefresh");

        ModalPopup popup = PopupFactory.CreateModalPopup(message, "Success", PopupFactory.DefaultSize, PopupButtons.OK);

        popup.StartCoroutine(popup.GetResult(delegate(PopupResult result)
        {
            popup.Close();
        }));

        this.didMakePurchase = true;

        Dictionary<String, String> args = new Dictionary<string, string>
        {
            { FlurryEvents.IAP_PId, item.ProductID },
            { FlurryEvents.IAP_PPrice, item.Cost.ToPlainString() },
            { FlurryEvents.User_Id, SystemInfo.deviceUniqueIdentifier },
        };

        FlurryEvents.LogEvent(FlurryEvents.IAP_Confirmed, args);
    }

    protected override void OnShow(params object[] args)
    {
        didMakePurchase = false;

        if (args.Length == 0)
        {
            CurrencyType = CurrencyType.InGameCurrency;
            originalPurchaseMode.Clear();
            originalPurchase.Clear();
            originalPurchaseAmount.Clear();
            originalPurchaseCallback.Clear();
            originalPurchaseCancelCallback.Clear();
        }
        else if (args.Length == 1)
        {
            CurrencyType = (CurrencyType)args[0];
            originalPurchaseMode.Clear();
            originalPurchase.Clear();
            originalPurchaseAmount.Clear();
            originalPurchaseCallback.Clear();
            originalPurchaseCancelCallback.Clear();
        }
        else if (args.Length == 3)
        {
            CurrencyType = (CurrencyType)args[0];
            originalPurchaseMode.Push((PurchasePopup.Mode)args[1]);
            originalPurchase.Push(args[2]);
            originalPurchaseAmount.Push(1);
            originalPurchaseCallback.Push(null);
            originalPurchaseCancelCallback.Push(null);
        }
        else if (args.Length == 6)
        {
            CurrencyType = (CurrencyType)args[0];
            originalPurchaseMode.Push((PurchasePopup.Mode)args[1]);
            originalPurchase.Push(args[2]);
            originalPurchaseAmount.Push((int)args[3]);
            originalPurchaseCallback.Push((Action<object>)args[4]);
            originalPurchaseCancelCallback.Push((Action<object>)args[5]);
        }

        CoinCurrencyLabel.CurrencyAmount = CYVERAGameState.Instance.InGameCurrency;
        MLBuckCurrencyLabel.CurrencyAmount = CYVERAGameState.Instance.MLBucks;

        MLBuckButton.IsFocusOnClicked = true;
        CoinButton.IsFocusOnClicked = true;

        LoadInGameCurrencyItems();

        if (CYVERA.Network.DynastyNetwork.Instance.HasInternetConnection())
        {
            noInternetLabel.gameObject.SetActive(false);

            if (!iapsRetrieved)
            {
                PopupFactory.CreateLabelPopup("Connecting to in-app\npurchase server...", 15, "Failed to connect to in-app purchase server");

                GoogleIAB.init (CYVERA.Network.DynastyNetwork.GetIABKey());
            }
            else
            {
                LoadAllItems();
            }
        }
        else
        {
            noInternetLabel.gameObject.SetActive(true);
        }
    }

    private void ClearGrids()
    {
        ClearGrid(coinItemGrid);
        ClearGrid(MLBuckItemGrid);
    }

    private void ClearGrid(UIGrid itemGrid)
    {
        Transform gridTransform = itemGrid.transform;
        int childCount = gridTransform.GetChildCount();
        for (int i = childCount - 1; i >= 0; --i)
        {
            Transform child = gridTransform.GetChild(i);
            if (child.GetComponent<CurrencyUIItem>() != null)
            {
                child.parent = null;
                child.gameObject.SetActive(false);
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        
    }

    private void LoadInGameCurrencyItems()
    {
        ClearGrids();

        foreach (CurrencyItem item in DataManager.Instance.CurrencyStore.GetCurrencyItems())
        {
            if (item.Cost.CurrencyType != CurrencyType.RealMoney)
            {
                BuildUIItem(item, GetGridParent(item));
            }
        }

        UpdateActiveGrid();
    }

    private void BuildUIItem(CurrencyItem item, GameObject parent)
    {
        GameObject uiItemObject = NGUITools.AddChild(parent, currencyItemPrefab);
        CurrencyUIItem uiItem = uiItemObject.GetComponent<CurrencyUIItem>();

        uiItem.ItemName = item.Title.TrimStart(' ');
        uiItem.ItemDescription = item.Description;
        uiItem.CurrencyItem = item;
        uiItem.BannerText = "BUY";
        uiItem.BannerObject.CostLabelText = item.Cost.ToString();
        uiItem.BannerObject.CurrencyIconSpriteName = string.Empty;
    }

    //Mark as purchased if doubler already owned
    void UpdatePurchasedItemUI(UIGrid itemGrid)
    {
        Transform gridTransform = itemGrid.transform;
        int childCount = gridTransform.GetChildCount();
        for (int i = childCount - 1; i >= 0; --i)
        {
            Transform child = gridTransform.GetChild(i);
            CurrencyUIItem item = child.GetComponent<CurrencyUIItem>();
            if (item != null)
            {
                CurrencyItem currencyItem = item.CurrencyItem as CurrencyItem;

                if (currencyItem.Effect.EffectType == EffectType.CoinDoubler && CYVERAGameState.Instance.HasCoinDoubler)
                {
                    item.SetIsPurchased();
                }

                if (currencyItem.Effect.EffectType == EffectType.MLBuckDoubler && CYVERAGameState.Instance.HasMLBuckDoubler)
                {
                    item.SetIsPurchased();
                }
            }
        }  
    }

    private void LoadAllItems()
    {
        ClearGrids();

        foreach (CurrencyItem item in DataManager.Instance.CurrencyStore.GetCurrencyItems())
        {
            if (item.Cost.CurrencyType == CurrencyType.RealMoney && realMoneyItems.ContainsKey(item.ProductID.ToLower()) ||
                item.Cost.CurrencyType != CurrencyType.RealMoney)
            {
                BuildUIItem(item, GetGridParent(item));
            }
        }

        OnRefresh();

        UpdateActiveGrid();
    }

    private string GetItemCurrencyIcon(CurrencyType currencyType)
    {
        string spriteName = string.Empty;
        switch (currencyType)
        {
            case CurrencyType.InGameCurrency:
                spriteName = "(coin)";
                break;
            case CurrencyType.MLBucks:
                spriteName = "(buck)";
                break;
            default:
                break;
        }
        return spriteName;
    }

    private void UpdateActiveGrid()
    {
        //  grid stuff
        if (CurrencyType == CurrencyType.InGameCurrency)
        {
            coinItemGrid.gameObject.SetActive(true);
            MLBuckItemGrid.gameObject.SetActive(false);
            CoinButton.SetState(BoxButton.eButtonState.Pressed);
            MLBuckButton.SetState(BoxButton.eButtonState.Enabled);
        }
        else
        {
            MLBuckItemGrid.gameObject.SetActive(true);
            coinItemGrid.gameObject.SetActive(false);
            MLBuckButton.SetState(BoxButton.eButtonState.Pressed);
            CoinButton.SetState(BoxButton.eButtonState.Enabled);
        }

        RepositionGrids();
    }

    private void RepositionGrids()
    {
        scrollPanel.ResetPosition();
        scrollPanel.RestrictWithinBounds(true);
        coinItemGrid.Reposition();
        MLBuckItemGrid.Reposition();
    }

    private GameObject GetGridParent(CurrencyItem item)
    {
        switch (item.Effect.EffectType)
        {
            case ObjectPersistence.EffectType.CoinDoubler:
            case ObjectPersistence.EffectType.CoinPurchase:
                return coinItemGrid.gameObject;
            case ObjectPersistence.EffectType.MLBuckDoubler:
            case ObjectPersistence.EffectType.MLBuckPurchase:
                return MLBuckItemGrid.gameObject;
            default:
                return null;
        }
    }

    private void OnDoneClicked()
    {
        Hide();

        if (originalPurchase.Count > 0 && this.didMakePurchase)
        {
            PurchasePopup.Mode mode                    = originalPurchaseMode.Pop();
            object _Item                               = originalPurchase.Pop();
            int _Amount                                = originalPurchaseAmount.Pop();
            Action<object> _OriginalPurchaseCallback   = originalPurchaseCallback.Pop();
            Action<object> _OriginalPurchaseCancelCallback = originalPurchaseCancelCallback.Pop();

            switch (mode)
            {
                case PurchasePopup.Mode.Buy:
                    PurchasePopup.ShowBuy(_Item, _Amount, delegate(object purchased)
                    {
                        if (originalPurchase.Count == 0)
                        {
                            if (_OriginalPurchaseCallback != null)
                            {
                                _OriginalPurchaseCallback(purchased);
                            }
                        }
                        else
                        {
                            OnDoneClicked();
                        }
                    },
                    delegate(object cancelled)
                    {
                        if (_OriginalPurchaseCancelCallback != null)
                        {
                            _OriginalPurchaseCancelCallback(cancelled);
                        }
                    });
                    break;
                case PurchasePopup.Mode.Repair:
                PurchasePopup.ShowRepair(_Item, delegate(object purchased)
                    {
                        if (originalPurchase.Count == 0)
                        {
                            if (_OriginalPurchaseCallback != null)
                            {
                                _OriginalPurchaseCallback(purchased);
                            }
                        }
                        else
                        {
                            OnDoneClicked();
                        }
                    },
                    delegate(object cancelled)
                    {
                        if (_OriginalPurchaseCancelCallback != null)
                        {
                            _OriginalPurchaseCancelCallback(cancelled);
                        }
                    });
                    break;
				default:
					break;
            }
        }
        else
        {
            object _Item = null;
            Action<object> _OriginalPurchaseCancelCallback = null;
            while (_OriginalPurchaseCancelCallback == null && originalPurchase.Count > 0)
            {
                _Item = originalPurchase.Pop();
                _OriginalPurchaseCancelCallback = originalPurchaseCancelCallback.Pop();
            }
            originalPurchaseMode.Clear();
            originalPurchase.Clear();
            originalPurchaseAmount.Clear();
            originalPurchaseCallback.Clear();
            originalPurchaseCancelCallback.Clear();
            if (_OriginalPurchaseCancelCallback != null)
            {
                _OriginalPurchaseCancelCallback(_Item);
            }
        }
    }

    private void OnButtonClicked(GameObject buttonGO)
    {
        BoxButton boxButton = buttonGO.GetComponent<BoxButton>();
        if (boxButton == CoinButton)
        {
            CurrencyType = CurrencyType.InGameCurrency;
        }
        else
        {
            CurrencyType = CurrencyType.MLBucks;
        }
        UpdateActiveGrid();
    }

    private void OnRefresh()
    {
        CoinCurrencyLabel.CurrencyAmount = CYVERAGameState.Instance.InGameCurrency;
        MLBuckCurrencyLabel.CurrencyAmount = CYVERAGameState.Instance.MLBucks;

        //  UI effects on items that the user has already purchased
        this.UpdatePurchasedItemUI (this.coinItemGrid);
        this.UpdatePurchasedItemUI (this.MLBuckItemGrid);
    }
}
#endif
