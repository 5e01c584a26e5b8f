/*
 * Defines the Imu animal. Create builds it from a base character object, and its model comes from
 * the Imu data's view costume, accessory and body color. Area processing adds walking, and eating
 * a drop item in its stay zone can leave a new drop behind.
 */
using UnityEngine;

// イム
public class Imu : Animal
{
	public Imu()
	{
	}

	// イム作成
	public static Imu Create( ImuData data, Vector3 position, InitializedDelegate initializedDelegate = null  )
	{
		GameObject model = ResourceLoad.CharacterBase( data.BaseName );
		if( model != null )
		{
			model.transform.position = position;
			// An Imu component already on the loaded object is reused, otherwise one is added;
			// Create returns null when the base object does not load.
			Imu imu = model.GetComponent<Imu>();
			if( imu == null )
			{
				imu = model.AddComponent<Imu>();
			}
			imu.Initialize( data, initializedDelegate );
			return imu;
		}
		return null;
	}

	private ImuData imuData
	{
		get{ return data.GetImu; }
	}

	protected override void createModel()
	{
		animalModel.CreateModel( imuData.ViewCostumeId, modelLoaded, imuData.Accessory, imuData.BodyColor );
	}

	protected override void procAreaState()
	{
		base.procAreaState();
		procWalk();
	}

	// 食事
	protected override void EatItem()
	{
		/// ターゲットオブジェクト確認
		Zone zone = GetStayZone( WorldData.Tag.DropItem );
		if( zone != null )
		{
			ZoneDropItem zdv = zone.GetComponent<ZoneDropItem>();
			if( zdv != null )
			{
				ImuData imuData = data.GetImu;

				// 食べる
				if( WorldData.DropData.Eat( imuData, zdv.Point ) == true )
				{
					// アイテム削除
					RemoveStayZone( zone );
					// The eaten item's object is destroyed only after the zone leaves the stay
					// list.
					Destroy( zone.gameObject );
					
					// うんち
					if( imuData.IsFeces == true )
					{
						// OnFeces runs before the drop, and the new drop is registered with
						// AreaController only when Drop returns one.
						imuData.OnFeces();
						DropData.DropInfo dropInfo = WorldData.DropData.Drop( imuData, imuData.NowPoint, 962/*都合上輸込にする　本当はうんぴプレハブ*/, DropData.Kind.Poo );
						if( dropInfo != null )
						{
							AreaController.Instance.AddDropItem( dropInfo );
						}
					}
				}
			}
		}
	}

	// アクセサリーモデル再ロード
	public void ReloadAccessoryModel()
	{
		animalModel.LoadAccessoryModel( imuData.ViewCostume, imuData.Accessory );
	}

	// 起き上がる
	public override void GetUp( Vector3 position )
	{
		// The getup animation starts before the base handles the position.
		AnimatorPlay( "getup" );
		base.GetUp( position );
	}
}
