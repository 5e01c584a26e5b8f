/*
 * Keeps account credentials and a skip counter that refills over time, and runs in-app gem
 * purchases through Unity IAP. AccountData sends name and password until UpdateCrypt stores a user
 * number and key, which then replace them. Each skip change queues a SaveSkipRequest and sets a
 * flag, so MakeParamHttp adds the skip fields to the next request. Unity5Purchase builds the gem
 * packs in Awake and registers them with the store. It validates receipts on mobile and macOS and
 * passes the gem count and order id to GameSystem. The purchase stays pending until
 * FinishPurchaseComplete confirms it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

[Serializable]
public class AccountData
{
    string user_name;
    /// <summary>
    /// Only user_name and user_pass are serialized; every NonSerialized field, including the skip
    /// state, starts at its default when the object is rebuilt from serialized data.
    /// </summary>
    [NonSerialized]
    uint user_number;
    string user_pass;
    [NonSerialized]
    string oneTimePass;
    [NonSerialized]
    string lobi_name;
    [NonSerialized]
    string lobi_eid;
    [NonSerialized]
    string lobi_iv;
    [NonSerialized]
    string lobi_cipher;
    [NonSerialized]
    string eventNickname;
    [NonSerialized]
    bool isStaff;

    [NonSerialized]
    bool changeSkip;
    [NonSerialized]
    protected DateTime skipBegTime;
    /// <summary>
    /// Remaining skips: AddSkipCount can raise it to 48, time recovery stops at 24, and -1 is a
    /// marker set by UpdateSkipEnviron when both sides report zero.
    /// </summary>
    [NonSerialized]
    protected int curLeftSkip;
    /// <summary>
    /// Save requests still being tracked; UpdateSkipEnviron accepts server values only when none of
    /// them is unfinished.
    /// </summary>
    [NonSerialized]
    List<SaveSkipRequest> reqSaveSkips;

    public AccountData(string iniName, string iniPass, int left, string begSkip, AccountData old)
    {
        this.user_name = iniName;
        this.user_pass = iniPass;
        user_number = 0;
        oneTimePass = null;

        lobi_name = null;
        lobi_eid = null;
        lobi_iv = null;
        lobi_cipher = null;

        this.curLeftSkip = left;
        // With no begSkip but an old account, keeps the larger of the two counts and the old start
        // time, so rebuilding the account never lowers the count (left 3 and old 5 gives 5). With
        // neither, the recovery clock starts now.
        if (!String.IsNullOrEmpty(begSkip))
        {
            skipBegTime = GameSystem.DateString2Time(begSkip, GameSystem.Instance.GetNowDateTime);
        }
        else if (old != null)
        {
            if (this.curLeftSkip < old.curLeftSkip)
            {
                this.curLeftSkip = old.curLeftSkip;
            }
            this.skipBegTime = old.skipBegTime;
        }
        else
        {
            this.skipBegTime = GameSystem.Instance.GetNowDateTime;
        }

        isStaff = false;
    }

    /// <summary>
    /// Before UpdateCrypt has stored a non-zero user number and a key, requests use user_name and
    /// user_pass; after that they use user_id and crypt_key.
    /// </summary>
    bool isFirst { get { return this.user_number == 0 || this.oneTimePass == null; } }

    public string UserName { get { return this.user_name; } }
    public uint UserNumber { get { return this.user_number; } }

    public string NameValue { get { return isFirst ? this.user_name : this.user_number.ToString(); } }
    public string NameKey { get { return isFirst ? "user_name" : "user_id"; } }

    public string UserPass { get { return this.user_pass; } }
    public string PassValue { get { return isFirst ? this.user_pass : this.oneTimePass; } }
    public string PassKey { get { return isFirst ? "user_pass" : "crypt_key"; } }


    public string LobiName { get { return this.lobi_name; } }
    public string LobiEncryptedExternalId { get { return this.lobi_cipher; } }
    public string LobiEncryptIv { get { return this.lobi_iv; } }
    public string LobiEid { get { return this.lobi_eid; } }
    public string Nickname { get { return this.eventNickname; } set { this.eventNickname = value; } }
    public bool IsStaff { get { return this.isStaff; } set { this.isStaff = value; } }

    public void ChangeAccount(string name, string pass)
    {
        this.user_name = name;
        this.user_pass = pass;
    }

    public bool UpdateCrypt(uint uid, string cryptCode)
    {
        this.user_number = uid;
        this.oneTimePass = cryptCode;
        return true;

    }

    public Dictionary<string, string> MakeParam
    {
        get
        {
            Dictionary<string, string> dicParam = new Dictionary<string, string>();
            dicParam[NameKey] = NameValue;
            dicParam[PassKey] = PassValue;
            return dicParam;
        }
    }

    /// <summary>
    /// A full count is 24 and the hard cap is 48; one skip recovers every 30 minutes, which is 1800
    /// seconds.
    /// </summary>
    public static int LimitSkipCount { get { return 24 * 2; } }
    public static int SkipCountFull { get { return 24; } }
    public static int RicoverIntervalMin { get { return 30; } }
    public static int RicoverIntervalSec { get { return RicoverIntervalMin * 60; } }

    /// <summary>
    /// Removes dec skips, stopping at zero, but only if at least one is left; it then restarts the
    /// recovery clock and queues a save. For example, 2 left minus 3 gives 0 and returns true,
    /// while 0 left returns false and changes nothing.
    /// </summary>
    public bool DecSkipCount(int dec)
    {
        if (curLeftSkip > 0)
        {
            curLeftSkip -= dec;
            if (curLeftSkip < 0)
            {
                curLeftSkip = 0;
            }
            this.saveSkipCount(true);
            return true;
        }
        return false;
    }

    public bool AddSkipCount(int add)
    {
        // Adding is refused when the count is already full or in the -1 state; UnityUtility.Range
        // keeps the result between 0 and LimitSkipCount, so a purchase can lift it above
        // SkipCountFull.
        if( 0 != add && curLeftSkip >= 0 && curLeftSkip < SkipCountFull)
        {
            this.curLeftSkip = UnityUtility.Range(0, LimitSkipCount, curLeftSkip + add);
            this.saveSkipCount(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// If both sides report zero, the local count becomes -1 first. The comparison below then
    /// differs, so the server's start time is taken even though the counts match. Any mismatch is
    /// accepted only after all queued saves have finished. Otherwise the local value stays,
    /// including -1.
    /// </summary>
    public void UpdateSkipEnviron(string begTime, int leftCount)
    {
        if (curLeftSkip == leftCount && leftCount == 0)
        {
            curLeftSkip = -1;
        }
        if (curLeftSkip != leftCount && isFinishCommunicationSkipCount)
        {
            this.curLeftSkip = leftCount;
            this.skipBegTime = GameSystem.DateString2Time(begTime, GameSystem.Instance.GetNowDateTime);
            this.changeSkip = false;
        }
    }

    /// <summary>
    /// Seconds until the next skip recovers, or 0 when the count is full or in the -1 state;
    /// reading it also applies any recovery already due.
    /// </summary>
    public int GetLeftSkipSec
    {
        get
        {
            if (curLeftSkip < SkipCountFull)
            {
                return this.updateLeftSkipCount();
            }
            return 0;
        }
    }

    public int GetLeftSkipCount
    {
        get
        {
            this.updateLeftSkipCount();
            return this.curLeftSkip;
        }
    }

    public string GetSkipDate
    {
        get
        {
            if (this.curLeftSkip < 0)
            {
                this.skipBegTime = GameSystem.Instance.GetNowDateTime;
            }
            return GameSystem.Date2String(this.skipBegTime);
        }
    }

    /// <summary>
    /// Credits one skip for every whole 30 minutes since skipBegTime and returns the seconds until
    /// the next one. Example: 75 minutes elapsed with 10 left gives a count of 2, so 12 left. The
    /// leftover 900 seconds moves skipBegTime to now minus 15 minutes, and the method returns 1800
    /// - 900 = 900. Reaching 24 pins the count and restarts the clock at now. After 10 minutes
    /// nothing is credited and the result is 1200.
    /// </summary>
    int updateLeftSkipCount()
    {
        var sec = 0;
        if( curLeftSkip >= 0 && curLeftSkip < SkipCountFull )
        {
            DateTime now = GameSystem.Instance.GetNowDateTime;
            TimeSpan subTime = now - skipBegTime;
            var subSec = subTime.TotalMinutes;
            double dSub =  subSec / (float)RicoverIntervalMin;
            var count = (int)dSub;
            if ( count > 0)
            {
                this.changeSkip = true;
                this.curLeftSkip += count;
                if (this.curLeftSkip >= SkipCountFull)
                {
                    this.curLeftSkip = SkipCountFull;
                    this.skipBegTime = now;
                }
                else
                {
                    var sSub = (int)(subSec*60) % RicoverIntervalSec;
                    sec = RicoverIntervalSec - sSub;
                    var div1 = sSub / 60;
                    var mod1 = sSub % 60;
                    var div = div1 / 60;
                    var mod = div1 % 60;
                    var delSec = new TimeSpan(div, mod, mod1 );
                    this.skipBegTime = now - delSec;
                }
                // Time recovery queues a save without resetting the start time, which was just set
                // to keep the partial interval.
                this.saveSkipCount(false);
            }
            else
            {
                sec = (int)(((float)RicoverIntervalMin - subSec) * 60);
            }
        }
        return sec;
    }

    bool isFinishCommunicationSkipCount
    {
        get
        {
            if (this.reqSaveSkips != null)
            {
                if (reqSaveSkips.FindIndex((r) => { return (r != null && !r.IsFinished); }) >= 0)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// changeTime is true when skips are spent or added, which restarts the recovery clock at now,
    /// and false for time recovery.
    /// </summary>
    void saveSkipCount(bool changeTime)
    {
        if (changeTime)
        {
            this.skipBegTime = GameSystem.Instance.GetNowDateTime;
        }

        if (this.reqSaveSkips != null)
        {
            // 終了してるのを消去
            for( var i=reqSaveSkips.Count-1; i>=0; --i )
            {
                if (reqSaveSkips[i] != null && reqSaveSkips[i].IsFinished)
                {
                    reqSaveSkips.RemoveAt(i);
                }
            }
        }
        else
        {
            reqSaveSkips = new List<SaveSkipRequest>();
        }
        if (this.reqSaveSkips != null)
        {
            this.changeSkip = true; // ブツギリに備えて、一度チェックを入れる
            // Each change adds a new request, so isFinishCommunicationSkipCount can wait for all
            // of them to finish.
            this.reqSaveSkips.Add(new SaveSkipRequest(null,null) );
        }
    }

    /// <summary>
    /// Adds skip_date and skip_count to the caller's dictionary only while a change is pending,
    /// then clears the flag so the values go out once; the same dictionary is returned.
    /// </summary>
    public Dictionary<string, string> MakeParamHttp(Dictionary<string, string> dicParam)
    {
        if (this.changeSkip)
        {
            this.changeSkip = false;
            dicParam["skip_date"] = GameSystem.Date2String(this.skipBegTime);
            dicParam["skip_count"] = this.curLeftSkip.ToString();
        }

        return dicParam;
    }
}

/// <summary>
/// The store controller, the extension provider and the product awaiting confirmation are static,
/// so all instances share them and they persist across scene loads.
/// </summary>
public class Unity5Purchase : MonoBehaviour, IStoreListener
{
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    private CrossPlatformValidator validator;
    private static Product currentPurchasingProduct;

    /// <summary>
    /// The order matches each pack's ID array: index 0 is Google Play, 1 is Apple, and 2 is the Mac
    /// App Store entry.
    /// </summary>
    public enum StoreType
    {
        GooglePlay,
        AppleAppStore,
        Other,
    }

    #region 商品ID
    /// <summary>
    /// One purchasable gem bundle: an internal id, a fallback price, the gems granted, a display
    /// name and the product id for each store.
    /// </summary>
    public class GemPack
    {
        string unityId;
        float price;
        int gem;
        string name;
        string[] pack;
        string storePrice;

        public GemPack(string pId, float pri, int val, string title, string[]group)
        {
            unityId = pId;
            price = pri;
            gem = val;
            name = title;
            pack = group;
        }

        public String UnityId { get { return this.unityId; } }
        public String ProductId
        {
            get
            {
                StoreType type = StoreType.GooglePlay;
                return GetProductID( type );
            }
        }
        
        public float Price { get { return this.price; } }

        public int Gem { get { return this.gem; } }
        public String Name { get { return this.name; } }

        /// <summary>
        /// Ignores prices of zero or less and missing currency codes. Yen under the Japanese
        /// language uses the GemPrice text as a format; any other price becomes amount and code,
        /// such as 4.99 USD.
        /// </summary>
        public void UpdateStorePrice( decimal p, string k )
        {
            if (p > 0 && !string.IsNullOrEmpty(k))
            {
                if (LanguageSettings.IsJapanese && k.Equals("JPY"))
                {
                    this.storePrice = string.Format(SystemText.GemPrice.GetText(), p.ToString() , k);
                }
                else
                {
                    this.storePrice = string.Format("{0} {1}", p.ToString(), k );
                }
            }
        }
        /// <summary>
        /// Prefers the store price; until one arrives, it writes the fallback price digit by digit
        /// with at most eight decimals. Example: 120 prints 120, and 1.5 prints 1.5 after one pass
        /// (0.5 times 10 gives the digit 5 and leaves 0).
        /// </summary>
        public String StringPrice
        {
            get
            {
                if (!string.IsNullOrEmpty(this.storePrice))
                {
                    return this.storePrice;
                }
                else
                {
                    double number = this.Price;
                    int display = (int)number;

                    string str_price = display.ToString();
                    if (display != number)
                    {
                        double sub = number - display;

                        str_price += ".";

                        int loopCount = 8; // max
                        while (true)
                        {
                            sub *= 10;
                            display = (int)sub;
                            str_price += display.ToString();
                            sub -= display;
                            if (sub <= 0 || --loopCount <= 0)
                            {
                                break;
                            }
                        }
                    }
                    return str_price;
                }
            }
        }


        public void OnBuy()
        {
            var sys = GameSystem.Instance;
            if (sys != null)
            {
                var iap = sys.UnityPurchaseManager;
                if( iap != null )
                {
                    iap.BuyProductID( this.UnityId );
                }
            }
        }

        /// <summary>
        /// Returns the text unknown when the store index is past the end of this pack's ID array.
        /// </summary>
        public string GetProductID(StoreType key)
        {
            int index = (int)key;
            if (index < pack.Length)
            {
                return pack[index];
            }
            return "unknown";
        }
    }

    /// <summary>
    /// Store product ids for each pack, one per StoreType in declaration order.
    /// </summary>
    private string[] gem_pack_012 = {
                                    "gem_en_tier1",
                                    "en_gem_tier1",
                                    "mac_12",
                                    };

    private string[] gem_pack_050 =  {
                                    "gem_en_tier2",
                                    "en_gem_tier4",
                                    "mac_50",
                                    };

    private string[] gem_pack_100 =  {
                                    "gem_en_tier3",
                                    "en_gem_tier7",
                                    "mac_100",
                                    };

    private string[] gem_pack_200 =  {
                                    "gem_en_tier4",
                                    "en_gem_tier13",
                                    "mac_200",
                                    };

    private string[] gem_pack_500 =  {
                                    "gem_en_tier5",
                                    "en_gem_tier30",
                                    "mac_500",
                                    };
    
    private string[] gem_pack_900 =  {
                                    "gem_en_tier6",
                                    "en_gem_tier50",
                                    "mac_900",
                                    };

    public static List<GemPack> ListGems = null;

    /// <summary>
    /// The pack list must exist before InitializePurchasing, which registers every pack in it. Pack
    /// names come from SystemText, so building the list loads the language file.
    /// </summary>
    private void Awake()
    {
        var listGems = new List<GemPack>();
        listGems.Add( new GemPack( "GEM012", 120f,    12, SystemText.Gem012Name.GetText(), gem_pack_012 ));
        listGems.Add( new GemPack( "GEM050", 120f * 4, 50, SystemText.Gem050Name.GetText(), gem_pack_050 ));
        listGems.Add( new GemPack( "GEM100", 120f * 7,100, SystemText.Gem100Name.GetText(), gem_pack_100 ));
        listGems.Add( new GemPack( "GEM200", 1600f, 200, SystemText.Gem200Name.GetText(), gem_pack_200 ));
        listGems.Add( new GemPack( "GEM500", 120f * 30, 500, SystemText.Gem500Name.GetText(), gem_pack_500 ));
        listGems.Add( new GemPack( "GEM900", 120f * 50, 900, SystemText.Gem900Name.GetText(), gem_pack_900 ));
        ListGems = listGems;

        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }
    #endregion

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        ConfigurationBuilder builder =  ConfigurationBuilder.Instance(module);
        // Each pack is registered as a consumable under its internal id and mapped to its Google
        // Play, Apple and Mac App Store ids.
        foreach (GemPack pack in ListGems)
        {
            builder.AddProduct(pack.UnityId, ProductType.Consumable,
                new IDs()
                {
                    {pack.GetProductID(StoreType.GooglePlay), GooglePlay.Name},
                    {pack.GetProductID(StoreType.AppleAppStore), AppleAppStore.Name},
                    {pack.GetProductID(StoreType.Other), MacAppStore.Name},
                }
            );
        }

        // The validator checks receipts against the bundled Google and Apple data and this app's
        // identifier. It is built before Initialize, so it is ready when purchases arrive.
        validator = new CrossPlatformValidator(
                GooglePlayTangle.Data(), // Google
                AppleTangle.Data(),
                Application.identifier
            );
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    private Product findProduct(string unityId)
    {
        var product = m_StoreController.products.WithID(unityId);
        return product;
    }

    /// <summary>
    /// Does nothing before initialization, or when the product is unknown or not for sale.
    /// </summary>
    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            var product = this.findProduct( productId );
            
            if (product != null && product.availableToPurchase)
            {
                m_StoreController.InitiatePurchase(product);
            }
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            return;
        }

        // Restoring runs only on iOS and macOS, and the restore result is not used.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => {
            });
        }
    }

    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Prices are paired by position: the n-th product from the store updates the n-th pack in
        // ListGems, and any extra products are ignored.
        if (ListGems != null && ListGems.Count > 0)
        {
            var index = 0;
            foreach (var prod in m_StoreController.products.all)
            {
                if (index < ListGems.Count )
                {
                    ListGems[index++].UpdateStorePrice(prod.metadata.localizedPrice, prod.metadata.isoCurrencyCode);
                }
            }
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }


    /// <summary>
    /// JsonUtility shapes for reading a receipt: the outer receipt, its Google Play payload, and
    /// the JSON string inside that payload.
    /// </summary>
    [Serializable]
    private class unityReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;

        public unityReceipt()
        {
            Store = null;
            TransactionID = null;
            Payload = null;
        }
    }
    [Serializable]
    private class googlePlayPayload
    {
        public string json;
        public string signature;

        public googlePlayPayload()
        {
            json = null;
            signature = null;
        }
    }
    [Serializable]
    private class googlePayloadJson
    {
        public string orderId;
        public string packageName;
        public string productId;
        public uint purchaseTime;
        public uint purchaseState;
        public string purchaseToken;

        public googlePayloadJson()
        {
            orderId = null;
            packageName= null;
            productId= null;
            purchaseTime = 0;
            purchaseState = 0;
            purchaseToken= null;
        }
    }
    /// <summary>
    /// Reads the receipt's Payload, then the payload's json string, then orderId from that string.
    /// Returns null if any layer cannot be read or the order id is empty. If the payload's json
    /// string is empty, that string is returned as it is.
    /// </summary>
    private string receipt2order( string strReceipt )
    {
        unityReceipt ure = JsonUtility.FromJson<unityReceipt>( strReceipt );
        if( ure != null )
        {
            string orderId = null;
            googlePlayPayload gpe = JsonUtility.FromJson<googlePlayPayload>(ure.Payload);
            if (gpe != null)
            {
                orderId = gpe.json;

                if (!string.IsNullOrEmpty(orderId) )
                {
                    googlePayloadJson gpj = JsonUtility.FromJson<googlePayloadJson>(gpe.json);
                    if( gpj != null )
                    {
                        orderId = gpj.orderId;
                        if( string.IsNullOrEmpty(orderId) )
                        {
                            orderId = null;
                        }
                    }
                    else
                    {
                        orderId = null;
                    }
                }
            }
            return orderId;
        }
        return null;
    }

    /// <summary>
    /// Confirms the product that ProcessPurchase left Pending; until this runs, the store treats
    /// that purchase as unfinished.
    /// </summary>
    public static void FinishPurchaseComplete()
    {
        if( m_StoreController != null && Unity5Purchase.currentPurchasingProduct != null )
        {
            m_StoreController.ConfirmPendingPurchase( currentPurchasingProduct );
        }
    }

    //
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        bool isSuccess       = false;
        foreach (var pack in ListGems)
        {
            // Finds the pack for the purchased product by an exact ordinal match on the internal
            // id.
            if (String.Equals(args.purchasedProduct.definition.id, pack.UnityId, StringComparison.Ordinal))
            {
                string strReceipt = null;
                {
                    strReceipt = args.purchasedProduct.receipt;

                    // On Android, iOS and macOS the receipt must pass validation. A Google Play
                    // receipt, or an Apple receipt while running on macOS, marks it correct. A
                    // security exception, or no accepted receipt, clears it, so the purchase
                    // counts as failed.
                    if (Application.platform == RuntimePlatform.Android ||
                        Application.platform == RuntimePlatform.IPhonePlayer ||
                        Application.platform == RuntimePlatform.OSXPlayer)
                    {
                        bool isCorrect = false;
                        try
                        {
                            var result = validator.Validate(strReceipt);
                            foreach (IPurchaseReceipt productReceipt in result)
                            {
                                GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
                                if (null != google)
                                {
                                    isCorrect = true;
                                }
                                else if (Application.platform == RuntimePlatform.OSXPlayer &&
                                    productReceipt is AppleInAppPurchaseReceipt)
                                {
                                    isCorrect = true;
                                }
                            }
                        }
                        catch (IAPSecurityException)
                        {
                            strReceipt = null;
                        }
                        if (isCorrect == false)
                        {
                            strReceipt = null;
                        }
                    }
                }

                if (!String.IsNullOrEmpty(strReceipt))
                {
                    // The order id can be null, for example when the receipt has no Google Play
                    // payload; it is passed on unchanged.
                    string order = receipt2order(strReceipt);

                    if (pack.Gem > 0)
                    {
                        currentPurchasingProduct = args.purchasedProduct;
                        GameSystem.Instance.OnPurchaseSuccess(pack.Gem, order);
                        isSuccess = true;
                        return PurchaseProcessingResult.Pending;
                    }
                }
                // A matched pack that fails validation or grants no gems ends the search without
                // trying any other pack.
                break;
            }
        }
        // Failures, including product ids that match no pack, are reported by product id and
        // returned as Complete, so the store closes them.
        if (isSuccess == false)
        {
            GameSystem.Instance.OnPurchaseFailed( args.purchasedProduct.definition.id );
        }
        return PurchaseProcessingResult.Complete;
    }

    //
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Every store failure, whatever the reason, is reported to GameSystem as a cancel, with
        // the product's localized price string.
        GameSystem.Instance.OnPurchaseCancel(product.metadata.localizedPriceString);
    }

}
