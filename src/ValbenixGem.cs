/*
 * Holds the player's gem count in redundant static fields and cross-checks them whenever gem is
 * read. A failed check returns 0 and sends a cheat KPI event. Login loads the count and the last
 * server action from gem_data. SetUse, SetGift and BuyGem change the count, after which writeGemDB
 * queues a UserGemRequest carrying the new total. Its outcome comes back through DoneSaveGem or
 * ErrorSaveGem, and RetrySaveGem can then resend it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public static class ValbenixGem
{
    enum actGem
    {
        unknown,
        use,
        gift,
        ready,
        init,
        sync,
        buy,
    };
    enum keyGem
    {
        user_id,
        gem,
        action,
        item_id,
        change_val,
        client_id,
    };

    const uint hideKey3 = 20170525;
    const uint hideKey2 = 19670111;
    const uint hideKey1 = 20150806;

    static uint val2HideGem = 0u;
    static uint dummyGem = 0u;
    static uint dummyServer = 0u;
    static uint val1HideGem = 0u;

    static bool valCheater;

    static bool isCheater
    {
        get
        {
            if(!valCheater)
                valCheater = GameSystem.IsCheater;
            return valCheater;
        }
        set
        {
            GameSystem.IsCheater = false;
            valCheater = false;
        }
    }

    static uint serverGem
    {
        get
        {
            // A stored 0 reads back as 0 without any check. Otherwise the stored value minus
            // hideKey3 is returned only when it falls below 1,000,000.
            if (dummyServer != 0)
            {
                if (dummyServer > hideKey3)
                {
                    uint val = dummyServer - hideKey3;
                    if (val < 1000000)
                        return val;
                }
                isCheater = true;
                ValbenixKPI.SendCheatGem();
            }
            return 0;
        }
        set
        {
            dummyServer = value;
            if (dummyServer != 0)
            {
                if (dummyServer >= 1000000)
                {
                    isCheater = true;
                    ValbenixKPI.SendCheatGem();
                }
                // For a server count of 150, dummyServer holds 150 plus hideKey3, and the getter
                // subtracts it again to return 150.
                dummyServer = dummyServer + hideKey3;
            }
        }
    }
    static uint gem
    {
        get
        {
            if (!isCheater)
            {
                // The value is kept three ways: plain in dummyGem, plus hideKey1 in val1HideGem,
                // and minus hideKey2 in val2HideGem, which wraps in uint arithmetic. A read
                // succeeds only when all three agree and the value is under 1,000,000.
                if (dummyGem < 1000000)
                {
                    uint val1 = val1HideGem - hideKey1;
                    uint val2 = val2HideGem + hideKey2;
                    if (val1 == val2 && val1 == dummyGem)
                        return val1;
                }
                isCheater = true;
                ValbenixKPI.SendCheatGem();
            }
            return 0;
        }
        set
        {
            if (!isCheater)
            {
                uint uval = (uint)value;
                // A raise is refused while serverGem is nonzero and below the new value. For
                // example, with serverGem at 100, setting 150 is refused. This is why SetGift,
                // BuyGem and ChangeLimitBuy7744 zero serverGem first. Each accepted write also
                // copies the value into serverGem.
                if ((serverGem > 0 && serverGem < value) || uval >= 1000000)
                {
                    isCheater = true;
                    ValbenixKPI.SendCheatGem();
                    return;
                }
                dummyGem = uval;
                val1HideGem = (uint)(value + hideKey1);
                val2HideGem = (uint)(value - hideKey2);
                serverGem = uval;
            }
        }
    }

    public static uint GemValCheatForKPI
    {
        get
        {
            return dummyGem;
        }
    }
    /// <summary>
    /// This returns the value stored in val2HideGem without the cross-check that the gem getter
    /// performs.
    /// </summary>
    public static uint GemValOriginalForKPI
    {
        get
        {
            return (uint)(val2HideGem + hideKey2);
        }
    }

	// ジェム読み込み確認用
    public static bool IsReady
    {
        get
        {
            return isReady;
        }
    }


	// Server同期用
	static actGem action=actGem.unknown;
	static uint item_id=0;
	static int change_val=0;
	static string client_id;
    static bool isReady = false;

    const string keyJson = "gem_data";
    public static MasterRequest refCheckMaintenance;


    public static void Login(Dictionary<string, object> arg)
    {
        if (arg != null)
        {
            isReady = true;
            if (arg.ContainsKey(keyJson))
            {
                Dictionary<string, object> json = (Dictionary<string, object>)arg[keyJson];
                if (json != null)
                {
                    // serverGem is set first, so the gem setter's comparison against it passes for
                    // the same value. A mismatch afterwards zeroes the count.
                    serverGem = (uint)json2int(json, keyGem.gem);
                    gem = serverGem;
					action = json2act(json, keyGem.action);
					item_id = (uint)json2int(json, keyGem.item_id);
					change_val = json2int(json, keyGem.change_val);
					client_id = json2str(json, keyGem.client_id);
					if (serverGem != gem)
					{
						isCheater = true;
						ValbenixKPI.SendCheatGem();
						gem = 0;
					}
					return;
                } 
            }
        }
        // A response without a usable gem_data still marks the module ready, but it zeroes the
        // count and the sync fields.
        gem = 0;
		action = actGem.unknown;
		item_id = 0;
		change_val = 0;
		client_id = null;
    }

    static actGem json2act(Dictionary<string, object> json, keyGem key)
    {
        actGem act = actGem.unknown;
        string val = json2str(json, key);
        if (!string.IsNullOrEmpty(val))
        {
            try
            {
                // Enum.Parse matches names case-sensitively here. Any name outside actGem becomes
                // unknown.
                act = (actGem)Enum.Parse(typeof(actGem), val);
            }
            catch
            {
                act = actGem.unknown;
            }
        }
        return act;
    }
	static int json2int(Dictionary<string, object> json, keyGem kg)
	{
		int val = 0;
		if (json != null)
		{
			string key = kg.ToString();
			if(json.ContainsKey(key))
			{
				try
				{
					// A missing key, non-string value or unparsable text each yields 0.
					val = int.Parse((string)json[key]);
				}
				catch
				{
					val = 0;
				}
			}
		}
		return val;
	}
    static string json2str(Dictionary<string, object> json, keyGem kg)
    {
        string val = null;
        if (json != null)
        {
            string key = kg.ToString();
            if (json.ContainsKey(key))
            {
                try
                {
                    val = (string)json[key];
                }
                catch
                {
                    val = null;
                }
            }
        }
        return val;
    }

	public static void ResetGemCache()
	{
		gem = 0;
        isReady = false;
    }
	public static int GetGemCount()
	{
		return (int)gem;
	}


    public static void SetReady()
    {
        refCheckMaintenance = new MasterRequest(Master.Type.Version);
    }

	// ジェム消費
	public static bool SetUse(int use, uint what, uint bonusLottery)
	{
		if (use < 0)
		{
            // use must be negative. The local count changes only if GameSystem accepts the change.
            // A deduction larger than the count clamps it to 0, so a count of 5 with use -8
            // becomes 0.
            bool result = GameSystem.Instance.AddGem(use, false);
			if (result)
			{
                if ((uint)(-use) <= gem)
                {
                    gem = (uint)(gem + use);
                }
                else
                {
                    gem = 0;
                }
				change_val = use;
				item_id = what;
				writeGemDB(actGem.use, null, bonusLottery);	// client_id はここでセットしています。
			}
			return result;
		}
		else
			return false;
	}

	// ジェムプレゼント
	public static bool SetGift(int give)
	{
		if (give > 0)
		{
            // The gift is applied locally only when GameSystem.AddGem accepts it. item_id 0 keeps
            // item_id out of the saved record.
            bool result = GameSystem.Instance.AddGem(give, false);
            if (result)
			{
                serverGem = 0;
                gem = (uint)(gem + give);
				change_val = give;
				item_id = 0;
				writeGemDB(actGem.gift, null, 0);	// client_id はここでセットしています。
			}
			return result;
		}
		else
			return false;
	}

	// GemボタンでGemを加算するのはこっちを使いましょう。
	public static bool BuyGem(int add, string orderId)
	{
		if (add > 0)
		{
            // Unlike the other paths, a purchase does not go through GameSystem.AddGem. It adds to
            // the local count directly and then sends the buy KPI.
            serverGem = 0;
            gem = (uint)(gem + add);
            change_val = add;
	        item_id = 0;
            writeGemDB(actGem.buy, orderId, 0);	// client_id はここでセットしています。

            ValbenixKPI.SendBuyGem(add);   // KPI送信用

			return true;
		}
		else
			return false;
	}

	private static List<UserGemRequest> listCom = null;
	private static bool isErrorSave = false;
	private static actGem retryKey = actGem.unknown;
	private static string retryOrder = null;
    static void writeGemDB(actGem key, string orderId, uint bonusLottery)
    {
		// 保存エラー系クリア
		isErrorSave = false;
		// The action and order are remembered so RetrySaveGem can resend after ErrorSaveGem. Each
		// call draws a fresh client_id.
		retryKey = key;
		retryOrder = orderId;

		action = key;
		client_id = UuidPlugin.GetUUID();

		Dictionary<string, object> json = new Dictionary<string, object>();
		json[keyGem.user_id.ToString()] = WorldData.MyAccountNumber.ToString();
		// The record carries the new total and also the change_val that produced it.
		json[keyGem.gem.ToString()] = gem.ToString();
		json[keyGem.action.ToString()] = action.ToString();
		if (item_id != 0)
			json[keyGem.item_id.ToString()] = item_id.ToString();
		json[keyGem.change_val.ToString()] = change_val.ToString();
		json[keyGem.client_id.ToString()] = client_id;
		if (!string.IsNullOrEmpty(orderId))
			json["order_id"] = orderId;

		if (key == ValbenixGem.actGem.use && bonusLottery != 0)
			json["bonus_lottery"] = bonusLottery.ToString();

		// Finished requests are pruned before adding, so the list holds only pending saves plus
		// this new one.
		if (listCom == null)
			listCom = new List<UserGemRequest>();
		else
			listCom.RemoveAll(clr => clr.IsFinished);
		listCom.Add(new UserGemRequest(json, 10));
	}
	public static void RetrySaveGem()
	{
		if (isErrorSave)
		{
			if (retryKey != actGem.unknown)
			{
				// A retry rebuilds the record from the current count, change_val and item_id.
				// bonusLottery is not resent.
				writeGemDB(retryKey, retryOrder, 0);
			}
		}
	}
	public static void DoneSaveGem(bool buyFflag)
	{
		isErrorSave = false;
		retryKey = actGem.unknown;
		retryOrder = null;
		// Only a purchase flag finalises the pending store purchase.
		if (buyFflag)
		{
			Unity5Purchase.FinishPurchaseComplete();
		}
	}
	public static void ErrorSaveGem()
	{
		isErrorSave = true;
	}


	public static bool ForKPI5978()
	{
		int val = GetGemCount();
		if (!isCheater && val > 0)
		{
			// As a self-test, the count is lowered by one and must read back one lower. For 10, it
			// reads 9, then serverGem is cleared so that adding one back to 10 is accepted.
			gem = (uint)(gem-1);

			int hoge = GetGemCount();
			if(hoge == gem && val-1 == hoge)
			{
				serverGem = 0;

				gem = (uint)(gem+1);
			}
			else
			{
				isCheater = true;
			}
		}

		return ValbenixGem.isCheater;
	}


    public static void ChangeLimitBuy7744(uint val)
    {
        // serverGem is zeroed so val may exceed the previous count. Values of 1,000,000 or more
        // are still refused.
        serverGem = 0;
        gem = val;
    }
}
