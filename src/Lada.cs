/*
 * Defines the Lada animal, created like the others from a base character object. It walks during
 * area processing, stops for brushing or milking, and eats feed found in its stay zone.
 */
using UnityEngine;

// ラダ
public class Lada : Animal
{
	public Lada()
	{
	}
	
	// ラダ作成
	public static Lada Create( LadaData data, Vector3 position, InitializedDelegate initializedDelegate = null  )
	{
		GameObject model = ResourceLoad.CharacterBase( data.BaseName );
		if( model != null )
		{
			model.transform.position = position;
			Lada lada = model.GetComponent<Lada>();
			if( lada == null )
			{
				lada = model.AddComponent<Lada>();
			}
			lada.Initialize( data, initializedDelegate );
			return lada;
		}
		return null;
	}

	public LadaData LadaData
	{
		get{ return data.GetLada; }
	}

	protected override void procAreaState()
	{
		base.procAreaState();
		procWalk();
	}

	// ブラッシング
	public bool Brushing( HumanData humanData )
	{
		// Walking stops only when brushing succeeds.
		if( LadaData.Brushing( humanData ) == true )
		{
			StopWalk();
			return true;
		}
		return false;
	}

	// 搾乳
	public ItemData Milking( HumanData humanData )
	{
		// Milking always stops walking first, then returns whatever LadaData.Milking yields.
		StopWalk();
		return LadaData.Milking( humanData );
	}

	// 食事
	protected override void EatItem()
	{
		/// ターゲットオブジェクト確認
		Zone zone = GetStayZone( WorldData.Tag.Feed );
		if( zone != null )
		{
			LadaData ladaData = data.GetLada;
			// The feed point is built from the zone's position and rotation in the current area.
			GamePoint point = new GamePoint( Data.NowArea, zone.transform.position, zone.transform.eulerAngles );
			if( WorldData.DropData.Eat( ladaData, point ) == true )
			{
				// アイテム削除
				RemoveStayZone( zone );
				// The zone's Info is cleared but its object is kept, unlike the Imu drop item,
				// which is destroyed.
				zone.Info = null;
			}
		}
	}
}
