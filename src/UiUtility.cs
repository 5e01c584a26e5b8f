/*
 * Holds lazily created shared instances of the per-feature utility classes and common UI helpers:
 * hand-item button conditions, quest shop-Id mapping and asynchronous icon loading. Each static
 * property creates its utility on first get and keeps it for later calls; setting it to null drops
 * the instance so the next get makes a new one. Icon hides the texture, loads the asset bundle and
 * shows the texture only if the widgets still exist and the returned IconLoadInfo was not
 * cancelled.
 */
using UnityEngine;

public class UiUtility			// 各UIで使用する共通ユーティリティクラス.
{
	// 機能単位で各クラスのインスタンスを保持
	protected static ItemUtility item;				// アイテム操作ユーティリティ. ItemExist / Item.
	protected static MissionUtility mission;		// クエスト操作ユーティリティ. Mission.
	protected static OfflineUtility offline;		// ゲーム機能制限関連ユーティリティ. Offline.
	protected static SkillUtility skill;			// スキル操作ユーティリティ. SkillExist / Skill.

	// 各機能呼び出し
	public static bool ItemExist { get { return item != null; } }
	/// <summary>
	/// The setter only acts for null, which clears the cached instance; a non-null value is
	/// ignored.
	/// </summary>
	public static ItemUtility Item { get { if (null == item) item = new ItemUtility(); return item; } set { if (value == null) item = value; } }
	public static bool IsEnableHandItemRemoveButton
	{
		get
		{
			// Both the player being visible and holding an existing item are required.
			return (WorldData.PlayerData.IsView && WorldData.PlayerData.HandItem.IsExist);
		}
	}
	public static bool IsEnableHandItemPutButton
	{
		get
		{
			ItemData item = WorldData.PlayerData.HandItem;
			// Item 960 skips the general rules below and can only be put where a Feed zone action
			// is allowed.
			if (item.Id == 960u)
			{
				// 温泉タオルの場合は特別なチェックを行う.
				if (WorldData.PlayerData.HumanObject.IsStayZoneTag(WorldData.Tag.Feed))
				{
					return WorldData.PlayerData.HumanObject.IsCanZoneAction(
						WorldData.PlayerData.HumanObject.GetStayZone(WorldData.Tag.Feed)
					);
				}

				return false;
			}

			// Items with charges can never be put down.
			if (WorldData.PlayerData.HandItem.IsCharges)
				return false;

			return (WorldData.PlayerData.IsView && WorldData.PlayerData.HumanObject.IsCanPutItemAction);
		}
	}
	public static bool IsEnableHandItemUseButton
	{
		get
		{
			ItemData item = WorldData.PlayerData.HandItem;
			return
			(
				// 使用可能なアイテムである.
				item.IsExist &&
				WorldData.PlayerData.IsUseItem(WorldData.PlayerData.HandItem.Item)
			);
		}
	}
	/// <summary>
	/// Like Item, only null is accepted, and it resets the instance for lazy re-creation.
	/// </summary>
	public static MissionUtility Mission { get { if (null == mission) mission = new MissionUtility(); return mission; } set { if (value == null) mission = null; } }
	public static string GetQuestRealEndDateFormat( string realEndDate )
	{
		return string.Format( SystemTextExt.GetText( SystemText.QuestRealEndDateFormat ),
			GameSystem.ChangeFormatDateStringJST2EST( realEndDate, false ) );
     }
	/// <summary>
	/// Shop Ids 1 to 6 map to Shop1 to Shop6; any other Id gives Unknown.
	/// </summary>
	public static MasterQuest.OwnerType ShopIdToQuestOwnerType( uint shopid )
	{
		switch ( shopid )
		{
		case 1:
			return MasterQuest.OwnerType.Shop1;

		case 2:
			return MasterQuest.OwnerType.Shop2;

		case 3:
			return MasterQuest.OwnerType.Shop3;

		case 4:
			return MasterQuest.OwnerType.Shop4;

		case 5:
			return MasterQuest.OwnerType.Shop5;

		case 6:
			return MasterQuest.OwnerType.Shop6;
		}

		return MasterQuest.OwnerType.Unknown;
	}
	/// <summary>
	/// Inverse of ShopIdToQuestOwnerType for Shop1 to Shop6; any other owner type gives 0.
	/// </summary>
	public static uint QuestOwnerTypeToShopId( MasterQuest.OwnerType questid )
	{
		switch ( questid )
		{
		case MasterQuest.OwnerType.Shop1:
			return 1;

		case MasterQuest.OwnerType.Shop2:
			return 2;

		case MasterQuest.OwnerType.Shop3:
			return 3;

		case MasterQuest.OwnerType.Shop4:
			return 4;

		case MasterQuest.OwnerType.Shop5:
			return 5;

		case MasterQuest.OwnerType.Shop6:
			return 6;
		}

		return 0;
	}
	public static OfflineUtility Offline { get { if (null == offline) offline = new OfflineUtility(); return offline; } set { if (value == null) offline = null; } }
	/// <summary>
	/// Reports whether the skill utility exists without creating it, unlike the Skill getter.
	/// </summary>
	public static bool SkillExist { get { return skill != null; } }
	public static SkillUtility Skill { get { if (null == skill) skill = new SkillUtility(); return skill; } set { if (value == null) skill = value; } }

	/// <summary>
	/// アイコンロード情報を扱うクラス.
	/// </summary>
	public class IconLoadInfo
	{
		/// <summary>
		/// Checked in the load callback; setting it after the load finished has no effect.
		/// </summary>
		public bool Cancel = false;			// 途中でキャンセルしたい時にtrueにする.
	}

	/// <summary>
	/// テクスチャアイコンをセットする.
	/// </summary>
	public static IconLoadInfo Icon(MonoBehaviour mono, UITexture texture, string name, AssetBundleManager.FileType type, bool colorHideFlag = false )
	{
		IconLoadInfo loadInfo = new IconLoadInfo();

		// When any widget is missing no load starts, and the returned info is simply never used.
		if ((mono != null) && (mono.gameObject != null) &&
			(texture != null) && (texture.gameObject != null) &&
			(loadInfo != null))
		{
			// ロード中のテクスチャを表示しない為に一度見えなくする.
			texture.mainTexture = null;
			// colorHideFlag chooses between hiding by alpha and disabling the widget, and the
			// callback undoes the same choice.
			if (colorHideFlag)
				texture.alpha = 0;
			else
				texture.enabled = false;

			GameSystem.Instance.AssetBundleManager.LoadAssetBundle(name, type, delegate(UnityEngine.Object mainAsset)
			{
				// Unity's null check also catches mono or texture objects destroyed while the
				// bundle was loading.
				if ((mono != null) && (mono.gameObject != null) &&
					(texture != null) && (texture.gameObject != null) &&
					(mainAsset != null))
				{
					// ユーザーがキャンセルをリクエストしている.
					if ((loadInfo != null) && loadInfo.Cancel)
						return;

					// An asset that is not a Texture gives null here, so the widget becomes
					// visible but empty.
					Texture changeTexture = mainAsset as Texture;

					if (colorHideFlag)
						texture.alpha = 1;
					else
						texture.enabled = true;

					texture.mainTexture = changeTexture;
				}
			});
			
		}

		return loadInfo;
	}

	public static IconLoadInfo ArticleIcon(MonoBehaviour mono, UITexture texture, ArticleData article, bool colorHideFlag = false)
	{
		if (texture != null)
		{
			texture.mainTexture = null;
			if (colorHideFlag)
				texture.alpha = 0;
			else
				texture.enabled = false;

			// The texture is already hidden above, so a missing article or an unhandled type stays
			// hidden.
			if (article.IsExist)
			{
				switch (article.Type)
				{
					case ArticleType.Item:
						return Icon(mono, texture, article.IconName, AssetBundleManager.FileType.ItemTexture, colorHideFlag);
					case ArticleType.Weapon:
						return Icon(mono, texture, article.IconName, AssetBundleManager.FileType.WeaponTexture, colorHideFlag);
					case ArticleType.Skill:
						return Icon(mono, texture, article.IconName, AssetBundleManager.FileType.SkillTexture, colorHideFlag);
				}
			}
		}
		// Callers always get an info object, even though no load was started on this path.
		return new IconLoadInfo();
	}
}
