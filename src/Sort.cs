/*
 * Builds a sort pull-down from a list of SortType values and orders ItemData or WeaponData by the
 * chosen sort through comparison methods. Initialize adds one entry per distinct type. Picking an
 * entry runs setSort, which stores the choice, plays a sound and runs the refresh callback so the
 * owner can sort again with SortCheck. SetSortType selects by label text and does not refresh.
 * Destroy, which the finalizer also runs, drops the references.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 各一覧画面に実装されているソート機能
/// </summary>
public class Sort {
	private JoyPad.Popup sortPullDown;
	private SortType sortType;

	private Action reflesh;

	public Sort() { }
	~Sort() {
		Destroy();
	}

	//-------------------------------------------------------------------------------
	// 初期化
	// reflesh : ソートが切り替ったときの更新処理
	// pulldown : ソート用のプルダウンを設定します
	// useSort : 使用可能なソート情報を配列で設定します
	// initType : 初めに選択状態にしておくソート情報
	//-------------------------------------------------------------------------------
	public void Initialize( Action reflesh, JoyPad.Popup pulldown, SortType[] useSort, SortType initType ) {
		if ( !UnityUtility.AnyNull( pulldown, reflesh ) ) {
			sortPullDown = pulldown;
			this.reflesh = reflesh;

			sortPullDown.Clear();

			// Unlike in Filter, the distinct list is local. It is used only to skip duplicates and
			// to choose the fallback.
			List<SortType> uniqList = new List<SortType>();
			foreach ( SortType st in useSort ) {
				if ( !uniqList.Contains( st ) ) {
					uniqList.Add( st );
					string title = st.GetLabelText();
					sortPullDown.Add( new JoyPad.MenuButton.ButtonInfo( title, null, delegate()
					{
						this.setSort( st );
					} ) );
				}
			}
			// An initType that is not offered falls back to the first offered type. With an empty
			// useSort, initType is kept.
			if ( uniqList.Count > 0 && !uniqList.Contains( initType ) ) {
				initType = uniqList[0];
			}
			SetSortType( initType );
			sortPullDown.SetLabel();
		}
	}
	public void Destroy() {
		reflesh = null;
		sortPullDown = null;
	}

	/// <summary>
	/// ソートの設定
	/// </summary>
	private void setSort( SortType type ) {
		if ( sortType != type ) {
			sortType = type;
			GameSystem.Instance.AudioManager.PlaySE( "se_input" );
			if ( reflesh != null ) {
				reflesh();
			}
		}
	}

	/// <summary>
	/// プルダウンを開く
	/// </summary>
	public void Open() {
		if ( sortPullDown != null ) {
			sortPullDown.Open();
			GameSystem.Instance.AudioManager.PlaySE( "se_node" );
		}
	}

	/// <summary>
	/// アイテムのソートチェック
	/// </summary>
	public int SortCheck( ItemData a, ItemData b ) {
		int a_r, b_r;
		// A negative result puts a before b. Type and count sorts fall back to ascending Id on
		// ties, while name and rarity sorts break ties by descending Id.
		switch ( sortType ) {
		case SortType.Item_TypeAscending:
			if ( a.Type != b.Type ) {
				return a.Type - b.Type;
			}
			break;
		case SortType.Item_TypeDescending:
			if ( a.Type != b.Type ) {
				return b.Type - a.Type;
			}
			break;
		case SortType.Item_CountAscending:
			if ( a.Count != b.Count ) {
				return a.Count - b.Count;
			}
			break;
		case SortType.Item_CountDescending:
			if ( a.Count != b.Count ) {
				return b.Count - a.Count;
			}
			break;
		case SortType.Item_NameAscending:
			// A null or empty name on either side skips the name comparison and orders by Id
			// alone.
			if ( !string.IsNullOrEmpty( a.Name ) && !string.IsNullOrEmpty( b.Name ) ) {
				int value = string.Compare( a.Name, b.Name );
				if ( value != 0 ) {
					return value;
				}
			}
			return (int)( b.Id - a.Id );
		case SortType.Item_NameDescending:
			if ( !string.IsNullOrEmpty( a.Name ) && !string.IsNullOrEmpty( b.Name ) ) {
				int value = string.Compare( b.Name, a.Name );
				if ( value != 0 ) {
					return value;
				}
			}
			return (int)( b.Id - a.Id );
		case SortType.Item_RareAscending:
			a_r = a.Rarity;
			b_r = b.Rarity;
			if ( a_r != b_r ) {
				return a_r - b_r;
			}
			return (int)( b.Id - a.Id );
		case SortType.Item_RareDescending:
			a_r = a.Rarity;
			b_r = b.Rarity;
			if ( a_r != b_r ) {
				return b_r - a_r;
			}
			return (int)( b.Id - a.Id );
		}
		// This is also the result for sort types with no case here, such as the weapon sorts.
		return (int)( a.Id - b.Id );
	}

	/// <summary>
	/// 武器のソートチェック
	/// </summary>
	private int weaponSortCheck( WeaponData x, WeaponData y, Func<WeaponData, WeaponData, int> sortfunc ) {
		// 最初にキャラクターに装備している武器をチェックします(フィルタには無い条件)
		if ( x.DefaultMark && !y.DefaultMark ) {
			// Equipped weapons (DefaultMark) compare as greater, so an ascending sort places them
			// after the rest.
			return 1;
		}
		if ( y.DefaultMark && !x.DefaultMark ) {
			return -1;
		}

		int value = ( sortfunc == null ) ? 0 : sortfunc( x, y );
		if ( value != 0 ) {
			return value;
		}

		// The last tie-break puts higher Power first; e.g. x with 300 against y with 250 gives
		// -50, so x comes first.
		return y.Power - x.Power;
	}
	public int SortCheck( WeaponData x, WeaponData y ) {
		// Attack order has no key of its own, so after the equipped check it sorts by Power alone.
		// E.g. under defense order, x with 50 and y with 80 gives 30, which places y first.
		switch ( sortType ) {
		case SortType.Weapon_AttackOrder:
			break;
		case SortType.Weapon_DefenseOrder:
			return this.weaponSortCheck( x, y, (a,b) =>
			{
				return b.Defense - a.Defense;
			});
		case SortType.Weapon_RareOrder:
			return this.weaponSortCheck( x, y, (a, b) =>
			{
				return b.Rarity - a.Rarity;
			} );
		case SortType.Weapon_LevelOrder:
			return this.weaponSortCheck( x, y, (a, b) =>
			{
				return b.Level - a.Level;
			} );
		}
		return this.weaponSortCheck( x, y, null );
	}

	/// <summary>
	/// データの取得
	/// </summary>
	public SortType GetSortType() {
		return this.sortType;
	}

	/// <summary>
	/// データの設定
	/// </summary>
	public void SetSortType( SortType type ) {
		if ( sortPullDown != null ) {
			string value = type.GetLabelText();
			// The type changes only when the pull-down accepts the label. No sound is played and
			// no refresh runs.
			if ( sortPullDown.SetIndex( value ) ) {
				sortType = type;
				sortPullDown.value = value;
			}
		}
	}
}
