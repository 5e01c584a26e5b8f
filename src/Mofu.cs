/*
 * Defines the Mofu animal, whose model has three children toggled by state: the fur, the inside
 * left after shearing, and a monster. StartShearing stops walking and plays animation, tweens and
 * a sound. EndShearing marks it naked and then either starts a battle, when a player shears one
 * that was in the monster, or resets it and grants an item. It does not walk while being sheared,
 * and once naked it walks at speed 32.
 */
using UnityEngine;

// モフ
public class Mofu : Animal
{
	private GameObject kegawa;							// 接地モデルの毛
	private GameObject monster;							// 刈られると出てくるモンスター
	private GameObject nakami;							// 刈った跡の中身

	/// <summary>
	/// True between StartShearing and EndShearing; while set, procAreaState skips walking.
	/// </summary>
	private bool isShearing;							// 毛刈り中?


	public Mofu()
	{
	}

	// モフ作成
	public static Mofu Create( MofuData data, Vector3 position, InitializedDelegate initializedDelegate = null  )
	{
		GameObject model = ResourceLoad.CharacterBase( data.BaseName );
		if( model != null )
		{
			model.transform.position = position;
			Mofu mofu = model.GetComponent<Mofu>();
			if( mofu == null )
			{
				mofu = model.AddComponent<Mofu>();
			}
			mofu.Initialize( data, initializedDelegate );

			// 戦闘に負けてマップ外へ強制移動されていた場合、元の位置に戻す
			MofuData mofuData = mofu.data.GetMofu;
			if( mofuData != null )
			{
				mofuData.RecoverMofuNowArea();
			}

			return mofu;
		}
		return null;
	}

	// モフデータ
	public MofuData MofuData
	{
		get{ return data.GetMofu; }
	}

	// 裸かどうか
	private bool isNaked
	{
		get{ return data != null && data.IsMofu && data.GetMofu.IsNaked; }
	}

	// モンスターの中にいるか
	private bool isInMonster
	{
		get{ return data != null && data.IsMofu && data.GetMofu.IsInMonster; }
	}

	protected override void setModel( GameObject model )
	{
		base.setModel( model );
		kegawa = model.transform.Find( "mofu:mofu" ).gameObject;
		monster = model.transform.Find( "mofu:mofu_monster" ).gameObject;
		nakami = model.transform.Find( "mofu:mofu_nakami" ).gameObject;
		// A naked Mofu in the monster shows only the monster, a naked one outside shows only the
		// inside, and otherwise only the fur is shown.
		if( isNaked == true )
		{
			kegawa.SetActive( false );
			nakami.SetActive( !isInMonster );
			monster.SetActive( isInMonster );
		}
		else
		{
			kegawa.SetActive( true );
			nakami.SetActive( false );
			monster.SetActive( false );
		}
	}

	protected override void procAreaState()
	{
		base.procAreaState();
		if( isShearing == false )
		{
			procWalk();
			if( isNaked == true )
			{
				SetSpeed( 32.0f );	// 丸裸になっている場合は走る
			}
		}
	}

	// 戦闘終了状態
	protected override void endBattleState( State nextState )
	{
		base.endBattleState( nextState );
		MofuData.Reset( null );
	}

	// 毛刈り開始
	public bool StartShearing( HumanData humanData )
	{
		if( IsView == false || humanData.IsView == false )
		{
			return false;
		}

		if( isNaked == true )
		{
			return false;	// 刈った後に追加しないように
		}

		isShearing = true;
		StopWalk();
		transform.LookAt( humanData.ViewObject.transform.position );

		// In the monster, the monster appears and the fur fades. Otherwise the fur rises, the
		// shadow and the inside fade, and the fur flies to the shearer's position raised by 0.5.
		if( isInMonster == true )
		{
			// モンスターの中から出てくる場合
			animalModel.RemoveAmbients();
			monster.SetActive( true );
			AnimatorPlay( "kegari_monster" );
			iTween.ColorTo( kegawa, iTween.Hash( "a", 0.0f, "time", 0.5f, "delay", 0.2f ) );
		}
		else
		{
			nakami.SetActive( true );
			AnimatorPlay( "kegari" );
			iTween.MoveBy( kegawa, iTween.Hash( "y", 1.0f, "time", 0.2f, "delay", 0.5f, "easetype", iTween.EaseType.easeOutQuad ) );

			MeshRenderer shadow = data.ViewObject.ShadowRenderer;
			if( shadow != null )
			{
				iTween.ColorTo( shadow.gameObject, iTween.Hash( "a", 0.0f, "time", 0.5f, "delay", 0.5f ) );
			}

			iTween.ColorTo( nakami, iTween.Hash( "a", 0.0f, "time", 0.4f, "delay", 1.4f ) );
			iTween.ColorTo( kegawa, iTween.Hash( "a", 0.0f, "time", 0.5f, "delay", 1.4f ) );

			Vector3 pos = humanData.ViewObject.transform.position;
			iTween.MoveTo( kegawa, iTween.Hash( "x", pos.x, "y", pos.y+0.5f, "z", pos.z, "time", 0.7f, "delay", 1.8f ) );
		}
		playAnimalSE( "se_shear" );
		return true;
	}

	// 毛刈り終了
	public bool EndShearing( HumanData humanData )
	{
		if( isNaked == true )
		{
			return false;	// 刈った後に追加しないように
		}

		isShearing = false;
		StopWalk();

		if( humanData.IsPlayer == true )
		{
			// 実績のカウントをする
			WorldData.Achievement.UpdateCount( AchievementData.Condition.Shear, 1 );
		}

		MofuData.SetNaked();
		// isInMonster is read after SetNaked; a player starts a battle, and any other shearer only
		// resets the Mofu.
		if( isInMonster == true )
		{
			if( humanData.IsPlayer == true )
			{
				MofuData.ChangeParam( 6000 );
				AreaController.Instance.CreateBattle( MatchData.Group.Mofu, humanData, data, 800 );
			}
			else
			{
				MofuData.Reset( null );
			}
		}
		else
		{
			MofuData.Reset( humanData );
			ItemData itemData = new ItemData( 600, 1 );// たんぱく
			if( itemData.IsExist == true )
			{
				humanData.HumanObject.StartItemGetAction( itemData, true );
			}
		}
		return true;
	}

	// まもの　再戦終了時
	public void ReturnBattle()
	{
		// The fur fades almost at once and the monster takes the place of the inside.
		AnimatorPlay("kegari_monster");
		iTween.ColorTo(kegawa, iTween.Hash("a", 0.0f, "time", 0.01f, "delay", 0.01f));
		nakami.SetActive(false);
		monster.SetActive( true );
	}
}
