/*
 * Drives one garden or crop plot from its GardenData record. Initialize stores the record, tags
 * the object and calls updateStage, which has the record recompute its stage. When that stage
 * differs from the cached currentStage, updateStage reloads the model asynchronously and refreshes
 * the harvest icon on the zone cell. Update watches the record's remaining-day count each frame
 * and reruns updateStage only when it changes. Plant, Care and Harvest delegate to the record and
 * then refresh the model or the wet-soil marker, while GetActionName maps the cached stage to the
 * owner's command label.
 */
using UnityEngine;
using System.Collections.Generic;

// 家庭菜園や花壇のゾーンを制御.
public class ZoneGarden : Zone
{
	// データ.
	GardenData	data	= null;
	GameObject	model	= null;	// 使用モデル.
	/// <summary>
	/// Mirrors data.Stage as of the last updateStage. It starts at None, so a record already past
	/// None triggers a model load on the first updateStage.
	/// </summary>
	GardenStage	currentStage	= GardenStage.None;
	/// <summary>
	/// Cached copy of data.RemainDays, so Update reruns updateStage only when the day count
	/// actually changes.
	/// </summary>
	int		remainDays	= 0;

	// attributes.

	// ゾーンデータ.
	public GardenData Data
	{
		get { return this.data; }
	}

	// タイプ.
	public GardenType	Type
	{
		get { return (this.data == null) ? GardenType.None : this.data.Type; }
	}
	// 育成中作物名称.
	public string	CropName
	{
		get { return (this.data == null) ? null : this.data.CropName; }
	}
	// 育成中作物タイプ.
	public GardenType	CropType
	{
		get { return (this.data == null) ? GardenType.None : this.data.CropType; }
	}
	// getGardenStage status.
	GardenStage	getGardenStage
	{
		get
		{
			// Stage code handed to data.IsPlant and data.Plant: Withered for the Garden type, Seed
			// for every other type.
			if (this.Type == GardenType.Garden)
			{// ガーデンの時
				return GardenStage.Withered;
			}
			return GardenStage.Seed;
		}
	}
	//クエスト「はたけづくり」用、状態を取得する
	public bool IsCare
	{
		get { return this.data != null && this.data.IsCare; }
	}

	// 刈り取り可能.
	public bool IsExistHarvestItem
	{
		get { return (this.data != null && this.data.IsExistHarvestItem); }
	}

	/// <summary>
	/// Looked up by child name on every access; null when the zone has no child named "target".
	/// </summary>
	Transform	target		{ get { return transform.Find("target"); } }
	// 参照目標位置.
	public override Transform	LookMarker
	{
		get { return target; }
	}

	public MasterItem GetGrowFarmItem
	{
		get
		{
			// Unlike most properties here, this one reads data without a null check, so it needs
			// an initialized zone. It returns the first GrowFarm master item whose EffectValue,
			// read as an int, equals the crop's kind.
			GardenType	type	= GardenTypeExt.Kind(data.CropType);
			return Master.Item.Find(f => f.Type == ItemType.GrowFarm && (int)f.EffectValue == (int)type);
		}
	}

	// 上に水をかけた跡.
	Transform	wetSoil		{ get { return (this.model == null) ? null : this.model.transform.Find("wetSoil"); } }
	// 上に水をかけた跡を表示.
	void updateWetSoil()
	{
		Transform	back	= this.wetSoil;
		if (back != null)
		{
			// The wet-soil mark is shown only while the record reports care finished. It is
			// rechecked after the model loads, because each new model brings its own wetSoil
			// child.
			back.gameObject.SetActive(this.data.IsCareFinished);
		}
	}

	// ステージ.
	public GardenStage	CurrentStage
	{
		get { return this.currentStage; }
	}

	//収穫までの日数
	public int HarvestRemainDays
	{
		get
		{
			// Starts from the days left in the current stage and adds the Days of each later
			// growth-stage record. Example: with RemainDays 2 and two later records of 3 and 4
			// days, the result is 9.
			int	result	= this.data.RemainDays;
			List<MasterCrop>	records	= Master.GetCropRecords(this.data.CropId);
			if (records != null)
			{
				foreach (MasterCrop record in records)
				{
					GardenStage	stage	= (GardenStage)record.StageId;
					// Stages at or below the cached stage are already covered by RemainDays, and
					// Harvest or anything beyond it adds nothing.
					if (stage > GardenStage.None && stage < GardenStage.Harvest && stage > this.currentStage)
					{	// とれる時のデータよりも小さな成長ステージはスキップ.
						result	+= record.Days;
					}
				}
			}
			return result;
		}
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// 育成中の時は状態を調べる.
		if (this.data != null && this.data.IsCrop)
		{
			// Read once and compared with the cache, so the stage and model refresh happens only
			// on a change, not every frame.
			int	remainDays	= this.data.RemainDays;
			if (this.data.RemainDays != this.remainDays)
			{
				this.remainDays	= remainDays;
				this.updateStage();
			}
		}
	}

	// 初期化.
	public void Initialize(GardenData data)
	{
		this.data	= data;
		// The object's tag becomes the garden type's enum name, so a tag with that name must
		// exist.
		this.gameObject.tag	= this.data.Type.ToString();
		
		// Base initialization runs before the first updateStage, so the zone's own setup is in
		// place before the model and cell icon are refreshed.
		this.initialize();
		this.updateStage();
	}

	// セルのデータを登録.
	protected override void addZoneCell()
	{
		// Registers the cell with this zone's Icon after setting up the visible-in-camera
		// listener.
		AtlasImage	image	= this.Icon;
		initializeVisibleInCameraListener();
		this.addZoneCell(image, null);
	}

	/// <summary>
	/// Only an existing Seed item qualifies; its EffectValue is read as the crop id.
	/// </summary>
	bool IsPlant(ItemData item)
	{
		if (item.IsExist)
		{
			if (item.Type == ItemType.Seed)
			{
				uint	cropId	= (uint)item.EffectValue;
				return IsPlant(cropId);
			}
		}
		return false;
	}

	public bool IsPlant(uint cropId)
	{
		// Planting needs an empty plot, judged by the cached stage, and the record's approval of
		// that crop at getGardenStage.
		return (this.currentStage == GardenStage.None)
            && this.data.IsPlant(cropId, (uint)this.getGardenStage);
	}

	// 作物を植える.
	public bool Plant(uint cropId)
	{
		// On success, updateStage runs at once, so the model and currentStage follow the new
		// record stage without waiting for Update.
		if (this.currentStage == GardenStage.None)
		{
			if (this.data.Plant(cropId, (uint)this.getGardenStage))
			{
				this.updateStage();
				return true;
			}
		}
		return false;
	}

	// 世話.
	public bool Care()
	{
		// When the record refuses care, the wet-soil mark is left as it was.
		if (this.Data.Care())
		{
			this.updateWetSoil();
			return true;
		}
		return false;
	}

	// 収穫する.
	public ItemData Harvest(HumanData humanData)
	{
		// updateStage runs whatever Harvest returns, so a cleared plot falls back to the model for
		// its new stage.
		ItemData	item	= this.Data.Harvest(humanData);
		this.updateStage();
		return item;
	}

	// ステージに合わせたモデルを更新.
	void updateModel()
	{
		if (this.model != null)
		{
			// The old model is removed before the new one is requested. Until the callback
			// arrives, the zone has no model and wetSoil yields null.
			GameObject.Destroy(this.model);
		}

		// model.
		string	name	= this.data.ModelName;
		// A null model name leaves the plot without any model.
		if (name != null)
		{
			// Loading is asynchronous; this.model is assigned only in loadFarmPrefabFinished.
			GameSystem.Instance.AssetBundleManager.LoadFarmPrefab(name, this.loadFarmPrefabFinished);
		}

		// 育成中マーク.
		if (this.cell != null)
		{
			AtlasImage iconImagw;
			// Only tropical and atrium types have a growing icon; every other type gets None and
			// its option icon is hidden.
			switch (this.data.Type)
			{
				case GardenType.TropicalBee:
					iconImagw = AtlasImage.icon_TropicalBee;
					break;

				case GardenType.TropicalFruit:
					iconImagw = AtlasImage.icon_TropicalFruit;
					break;
				case GardenType.TropicalFlower:
					iconImagw = AtlasImage.icon_TropicalFlower;
					break;
				case GardenType.AtriumFlower1:
					iconImagw = AtlasImage.icon_AtriumFlower1;
					break;
				case GardenType.AtriumFlower2:
					iconImagw = AtlasImage.icon_AtriumFlower2;
					break;
				default:
					iconImagw = AtlasImage.None;
					break;
			}
			
			// The icon shows only while there is something to harvest.
			if (iconImagw != AtlasImage.None && this.IsExistHarvestItem)
			{
				this.cell.ShowOption(iconImagw);
			}
			else
			{
				this.cell.HideOption();
			}
		}
	}

	// FarmPrefabのロードが終了.
	void loadFarmPrefabFinished(UnityEngine.Object mainAsset)
	{
		// Unity's overloaded comparison treats a destroyed component as null, so a load finishing
		// after the zone is gone is ignored.
		if (this != null)
		{
			if (mainAsset != null)
			{
				GameObject	game	= GameObject.Instantiate(mainAsset) as GameObject;
				if (game != null)
				{
					this.model	= game;
					// Parented under the target marker when it exists, otherwise under the zone
					// itself, with local position and rotation zeroed.
					game.transform.parent	= (this.target != null) ? this.target : this.transform;
					game.transform.localPosition	= Vector3.zero;
					game.transform.localEulerAngles	= Vector3.zero;

					// ３Ｄ表示でない栽培施設.
					string	modelName	= this.data.ModelName;
					// Model names containing "_2d" get LookAtCamera so the flat model faces the
					// screen.
					if (modelName != null && modelName.Contains("_2d"))
					{	// 常に画面に向く.
						game.AddComponent<LookAtCamera>();
					}

					// 上に水をかけた跡を調べる.
					this.updateWetSoil();
				}
			}
		}
	}

	// ステージを更新.
	void updateStage()
	{
		if (this.data != null)
		{
			// 現在のステージを更新する.
			this.data.UpdateStage();
			// The record's stage is compared before the cache is overwritten, so only a real
			// change reloads the model.
			if (this.data.Stage != this.currentStage)
			{	// ステージが更新されたのでモデルを更新する.
				this.updateModel();
				this.currentStage	= this.data.Stage;
			}

			// 上に水をかけた跡を調べる.
			this.updateWetSoil();
		}
	}

	// 指定の人間にとって自分の菜園かどうか.
	public bool	IsMyGarden(HumanData man)
	{
		// Ownership is decided by the human's data from the garden type plus the soil and block
		// numbers.
		return man.IsMyGarden(this.Type, this.Data.SoilNo, this.Data.BlockNo);
	}

	// 行動用コマンド文字列を取得.

	// たねを植えるコマンド文字列を取得.
	string	cmdStrPutSeed()
	{
		// Only the five field tags get the plant label; every other tag yields null.
		switch (this.Tag)
		{
			case WorldData.Tag.Garden:
			case WorldData.Tag.Vegetable:
			case WorldData.Tag.Wheat:
			case WorldData.Tag.HouseWheat:
			case WorldData.Tag.HouseVegetable:
				return SystemTextExt.GetText(SystemText.ActionPlant);
		}
		return null;
	}
	// 世話するコマンド文字列を取得.
	string	cmdStrTakeCare()
	{
		switch (this.Tag)
		{
			case WorldData.Tag.Garden:
			case WorldData.Tag.Vegetable:
			case WorldData.Tag.Wheat:
			case WorldData.Tag.HouseWheat:
			case WorldData.Tag.HouseVegetable:
				// 朝のみ水を撒く事ができる.
				if (this.Data.IsCare)
				{
					// Offers care while the record allows it and a check action otherwise.
					return SystemTextExt.GetText(SystemText.ActionCare);
				}
				else
				{
					return SystemTextExt.GetText(SystemText.ActionCheck);
				}
		}
		return null;
	}

	// 収穫するコマンド文字列を取得.
	string	cmdStrHarvest()
	{
		// Without a harvest item, every tag gets the remove label. With one, the tag picks the
		// label, and unlisted tags fall through to null.
		if (this.IsExistHarvestItem)
		{
			switch (this.Tag)
			{
				case WorldData.Tag.Garden:
				case WorldData.Tag.Vegetable:
				case WorldData.Tag.Wheat:
				case WorldData.Tag.HouseWheat:
				case WorldData.Tag.HouseVegetable:
					return SystemTextExt.GetText(SystemText.ActionHarvest);
				case WorldData.Tag.TropicalBee:
					return SystemTextExt.GetText(SystemText.ActionHarvestTropicalBee);
				case WorldData.Tag.TropicalFruit:
					return SystemTextExt.GetText(SystemText.ActionHarvestTropicalFruit);
				case WorldData.Tag.TropicalFlower:
					return SystemTextExt.GetText(SystemText.ActionHarvestTropicalFlower);
				case WorldData.Tag.AtriumFlower1:
				case WorldData.Tag.AtriumFlower2:
					return SystemTextExt.GetText(SystemText.ActionHarvestAtriumFlower);
			}
		}
		else
		{
			return SystemTextExt.GetText(SystemText.ActionHarvestRemove);
		}
		return null;
	}

	// 行動用のコマンド文字列を取得.
	public override string GetActionName(HumanData humanData)
	{
		if (this.IsMyGarden(humanData))
		{	// 判定時間なので変更.
			// Non-owners get null. Otherwise: None offers planting; the growth stages offer care
			// or check; Harvest and Withered offer harvesting or removal.
			switch (this.currentStage)
			{
				case GardenStage.None:		// 種を植える.
					return this.cmdStrPutSeed();
				case GardenStage.Seed:			// 育成中.
				case GardenStage.Bud:
				case GardenStage.Growing_1:
				case GardenStage.Growing_2:
					return this.cmdStrTakeCare();
				case GardenStage.Harvest:	// 収穫可能.
				case GardenStage.Withered:
					return this.cmdStrHarvest();
			}
		}
		return null;
	}
}
