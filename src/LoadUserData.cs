/*
 * Tracks the startup download of the user's data. The constructor clears User data and creates one
 * request per User.Type slot. A caller then polls TestLoading until it returns Finished or Error,
 * and afterwards calls GameStart. When loading completes, the request array and arena data are
 * dropped, so later TestLoading calls just return the stored result.
 */
using UnityEngine;

public class LoadUserData
{
	public enum Result
	{
		Unknown,
		Communication,
		Error,
		Finished,
	};
	Result result;

	public bool IsError
	{
		get
		{
			return result == Result.Error;
		}
	}
	public bool IsFinished
	{
		get
		{
			return result == Result.Finished;
		}
	}

	public LoadUserData()
	{
		User.ResetUserData ();
		result = Result.Communication;
		userArenaData = new UserArenaData (0, null, null);

		// The array is sized by the number of User.Type values. The Sale slot is filled only when
		// sales are enabled, and any slot without a request stays null.
		userRequests = new UserRequest[EnumUtility.Length<User.Type> ()];

		userRequests [(int)User.Type.Skill] = new UserSkillRequest ();
		userRequests [(int)User.Type.Weapon] = new UserWeaponRequest ();
		userRequests [(int)User.Type.Item] = new UserItemRequest ();
		userRequests [(int)User.Type.Right] = new UserRightRequest ();
        userRequests[(int)User.Type.Rename] = new UserRenameRequest();
        userRequests[(int)User.Type.Dict] = new UserDictRequest();
        userRequests[(int)User.Type.Mail] = new UserMailRequest();

        if (UserSale.IsEnableSale)
            userRequests[(int)User.Type.Sale] = new UserSaleRequest();

		isError = false;
    }

	// ロードが問題なく終わったかテストして、進行状況を返す
	public Result TestLoading(bool emptyError)
	{
		if (userRequests != null) {
			bool flag = true;
			foreach (UserRequest req in userRequests) {
				// A null slot is skipped only while sales are disabled.
				if(!UserSale.IsEnableSale && req == null)
					continue;
				
				if (!req.IsFinished)
				{
					// An unfinished request stops the scan and keeps loading pending. A finished
					// request with an error also stops the scan, but flag stays true, so
					// completion continues and reports Error.
					flag = false;
					break;
				}
				else if (req.IsError)
				{
					isError = true;
					break;
				}
			}

			// Completion also waits for the arena data connection to close.
			if (flag && !userArenaData.IsConnection)
			{
				// ここまで来たらロード完了
				userRequests = null;
				userArenaData = null;

				// 装備品スキルが空だった場合も更新に失敗したと思われる
				if (emptyError && (User.Weapon == null || User.Weapon.Count == 0 ||
				    User.Skill == null || User.Skill.Count == 0)) {
					isError = true;
				}

				if (isError)
				{
                    result = Result.Error;
				}
				else
				{
					result = Result.Finished;
				}
			}
		}
		return result;
	}

	// ゲームスタート処理
	public void GameStart()
	{
		// ロード完了のタイミングでゲーム開始
		if (IsFinished)
		{
			// 保存しておいたロールバック用アイテムを持ち主へ返還処理
			if (WorldData.IsLoadSaveDataFromServer)
			{
				User.RollbackRepaymentItem();
			}
			WorldData.SaveCurrentAreaName(WorldData.PlayerData.NowArea);
			WorldData.TelopMessages.EnableTelop();
			WorldData.LoadCurrentAreaScene();
			LinkAreaData.Setup();
			WorldData.RecoverWeaponLvMaxAchievement (0);
		}
	}

	UserRequest[] userRequests;
	UserArenaData userArenaData;
	bool isError;
}
