/*
 * Builds a filter pull-down from a list of FilterType values and tests ItemData or WeaponData
 * against the chosen filter. Initialize fills the pull-down with one entry per distinct type.
 * Picking an entry runs setFilter, which stores the choice, plays a sound and runs the refresh
 * callback so the owning list can query ValidityCheck again. SetFilterType selects an entry by its
 * label text and does not refresh. AllListCheck reuses the distinct list built in Initialize, and
 * Destroy, which the finalizer also runs, drops the pull-down and refresh references.
 */
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 各一覧画面に実装されているフィルタ機能
/// </summary>
public class Filter {
	private JoyPad.Popup filterPullDown;
	/// <summary>
	/// Current selection. The menu changes it through setFilter, and SetFilterType changes it only
	/// when the pull-down accepts the label.
	/// </summary>
	private FilterType filterType;

	private Action reflesh;

	/// <summary>
	/// Decides what All shows. When it is null, All accepts everything in both ValidityCheck
	/// overloads.
	/// </summary>
	private Func<object, bool> filterAllCallback;

	/// <summary>
	/// Distinct filter types, kept in the order they were first given to Initialize. Both
	/// AllListCheck overloads read it.
	/// </summary>
	private List<FilterType> uniqList = new List<FilterType>();

	public Filter() { }
	~Filter() {
		Destroy();
	}

	//-------------------------------------------------------------------------------
	// 初期化
	// reflesh : フィルタが切り替ったときの更新処理
	// pulldown : フィルタ用のプルダウンを設定します
	// useFilter : 使用可能なフィルタ情報を配列で設定します
	// initType : 初めに選択状態にしておくフィルタ情報
	//-------------------------------------------------------------------------------
	public void Initialize( Action reflesh, Func<object, bool> filterAllCallback, JoyPad.Popup pulldown, FilterType[] useFilter, FilterType initType ) {
		// When pulldown or reflesh is reported null, nothing is set up. The filter then has no
		// pull-down, so Open and SetFilterType do nothing.
		if ( !UnityUtility.AnyNull( pulldown, reflesh ) ) {
			filterPullDown = pulldown;
			this.reflesh = reflesh;
			this.filterAllCallback = filterAllCallback;

			filterPullDown.Clear();
			foreach ( FilterType ft in useFilter ) {
				// Duplicates in useFilter are skipped, so each type gets one menu entry.
				if ( !uniqList.Contains( ft ) ) {
					uniqList.Add( ft );
					string title = ft.GetLabelText();
					filterPullDown.Add( new JoyPad.MenuButton.ButtonInfo( title, null, delegate()
					{
						this.setFilter( ft );
					} ) );
				}
			}
			// An initType that is not offered falls back to the first offered type; e.g. useFilter
			// {Weapon_Slash, Weapon_Blow} with initType All selects Weapon_Slash. With an empty
			// useFilter, initType is kept as given.
			if ( uniqList.Count > 0 && !uniqList.Contains( initType ) ) {
				initType = uniqList[0];
			}
			// Selection happens after all entries are added, because SetFilterType finds the entry
			// by its label text.
			SetFilterType( initType );
			filterPullDown.SetLabel();
		}
	}
	public void Destroy() {
		reflesh = null;
		filterPullDown = null;
	}

	/// <summary>
	/// フィルタの設定
	/// </summary>
	private void setFilter( FilterType type ) {
		// Picking the filter that is already chosen does nothing: no sound and no refresh.
		if ( filterType != type ) {
			filterType = type;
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
		if ( filterPullDown != null ) {
			filterPullDown.Open();
			GameSystem.Instance.AudioManager.PlaySE( "se_node" );
		}
	}

	public bool AllListCheck( ItemData item ) {
		// Returns true only for an existing item that matches at least one offered filter other
		// than All. With no such filter it returns false.
		if ( item.IsExist ) {
			foreach ( FilterType ft in uniqList ) {
				if ( ft != FilterType.All ) {
					// ALLで使われている条件では絞り込みません
					if ( this.ValidityCheck( item, ft ) ) {
						return true;
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// 条件に一致しているかチェック
	/// </summary>
	public bool ValidityCheck( ItemData item ) {
		return ValidityCheck( item, this.filterType );
	}
	/// <summary>
	/// Only the costume cases test IsExist here; the special, food and sort-flag cases do not.
	/// </summary>
	public bool ValidityCheck( ItemData item, FilterType fType ) {
		switch ( fType ) {
		case FilterType.All:
			// With a callback set, All shows only what the callback accepts.
			return ( filterAllCallback == null ) ? true : filterAllCallback( item );

		case FilterType.Costume_Costume:
			return item.IsExist ? item.IsCostume : false;
		case FilterType.Costume_Head:
			return item.IsExist ? item.IsHead : false;
		case FilterType.Costume_Face:
			// Face maps to IsGlass and Back maps to IsShoulder.
			return item.IsExist ? item.IsGlass : false;
		case FilterType.Costume_Back:
			return item.IsExist ? item.IsShoulder : false;
		case FilterType.Costume_Hip:
			return item.IsExist ? item.IsHip : false;

		// 重要品
		case FilterType.Special_Battle:
		case FilterType.Special_Material:
		case FilterType.Special_Etc:
			// The three Special filters split the item types into separate groups, so each item
			// matches exactly one of them. Types that are not listed count as Special_Etc.
			switch ( item.Type ) {
			case ItemType.EnemyAvoid:
			case ItemType.TrapAvoid:
			case ItemType.StatusBoost:
			case ItemType.ExpBoost:
			case ItemType.Rewind:
			case ItemType.Trap:
			case ItemType.Annihilation:
			case ItemType.Regenerate:
			case ItemType.Amulet:
				return ( fType == FilterType.Special_Battle );
			case ItemType.Powerup:
			case ItemType.Weapon:
			case ItemType.Materials:
			case ItemType.Mature:
				return ( fType == FilterType.Special_Material );
			default:
				return ( fType == FilterType.Special_Etc );
			}

		// 育成品
		case FilterType.Food_All:
			return item.IsTableFood;
		// For table food, EffectValue2 holds the dish group: 1 to 4 pick the four courses and 0
		// picks Food_Etc. E.g. a table food with EffectValue2 3 passes only Food_ForeignCuisine
		// and Food_All.
		case FilterType.Food_Appetizer:
			return ( item.IsTableFood && item.EffectValue2 == 1f );
		case FilterType.Food_MainDish:
			return ( item.IsTableFood && item.EffectValue2 == 2f );
		case FilterType.Food_ForeignCuisine:
			return ( item.IsTableFood && item.EffectValue2 == 3f );
		case FilterType.Food_Dessert:
			return ( item.IsTableFood && item.EffectValue2 == 4f );
		case FilterType.Food_Etc:
			return ( item.IsTableFood && item.EffectValue2 == 0f );
		case FilterType.Item_Seed:
			return item.TestSortFlag( ItemSortFlags.Seed );
		case FilterType.Item_FishingBait:
			return item.TestSortFlag( ItemSortFlags.FishingBait );
		case FilterType.Item_Food:
			return item.TestSortFlag( ItemSortFlags.Food );
		case FilterType.Item_Deliverables:
			return item.TestSortFlag( ItemSortFlags.Deliverables );
		case FilterType.Item_Plant:
			return item.TestSortFlag( ItemSortFlags.Plant );
		case FilterType.Item_Fish:
			return item.TestSortFlag( ItemSortFlags.Fish );
		case FilterType.Item_Foodstuff:
			return item.TestSortFlag( ItemSortFlags.Foodstuff );
		case FilterType.Item_Foppery:
			return item.TestSortFlag( ItemSortFlags.Foppery );
		case FilterType.Item_Costume:
			return item.TestSortFlag( ItemSortFlags.Costume );
		case FilterType.Item_Fitment:
			return item.TestSortFlag( ItemSortFlags.Fitment );
		case FilterType.Item_Excavation:
			return item.TestSortFlag( ItemSortFlags.Excavation );
		case FilterType.Item_Material:
			return item.TestSortFlag( ItemSortFlags.Material );
		case FilterType.Item_Gift:
			return item.TestSortFlag( ItemSortFlags.Gift );
		case FilterType.Item_Interior:
			return item.TestSortFlag( ItemSortFlags.Interior );
		case FilterType.Item_Etc:
			return item.TestSortFlag( ItemSortFlags.Etc );
		case FilterType.Item_Anklet:
			// Anklet is matched by item type, not by a sort flag.
			return ( item.Type == ItemType.MoveSpeed );
		case FilterType.Item_Lunchbox:
			return ( ( item.Type == ItemType.Food || item.Type == ItemType.StatusUp ) && item.IsLunch );
		}
		// Filter types with no case here, such as the weapon filters, reject every item.
		return false;
	}
	/// <summary>
	/// Same test as the item overload, applied to weapon filters.
	/// </summary>
	public bool AllListCheck( WeaponData weapon ) {
		if ( weapon.IsExist ) {
			foreach ( FilterType ft in uniqList ) {
				if ( ft != FilterType.All ) {
					// ALLで使われている条件では絞り込みません
					if ( this.ValidityCheck( weapon, ft ) ) {
						return true;
					}
				}
			}
		}
		return false;
	}
	public bool ValidityCheck( WeaponData weapon ) {
		return ValidityCheck( weapon, this.filterType );
	}
	/// <summary>
	/// Any filter other than All and the three weapon attributes rejects every weapon.
	/// </summary>
	public bool ValidityCheck( WeaponData weapon, FilterType fType ) {
		switch ( fType ) {
		case FilterType.All:
			return ( filterAllCallback == null ) ? true : filterAllCallback( weapon );
		case FilterType.Weapon_Slash:
			return ( weapon.Attribute == WeaponAttribute.Slash );
		case FilterType.Weapon_Blow:
			return ( weapon.Attribute == WeaponAttribute.Blow );
		case FilterType.Weapon_Shoot:
			return ( weapon.Attribute == WeaponAttribute.Shoot );
		}
		return false;
	}

	/// <summary>
	/// フィルタの取得
	/// </summary>
	public FilterType GetFilterType() {
		return this.filterType;
	}

	/// <summary>
	/// フィルタの設定
	/// </summary>
	public void SetFilterType( FilterType type ) {
		// The pull-down is searched by label, so the type changes only when SetIndex accepts that
		// text. Otherwise the previous selection stays. This path plays no sound and runs no
		// refresh.
		if ( filterPullDown != null ) {
			string value = type.GetLabelText();
			if ( filterPullDown.SetIndex( value ) ) {
				filterType = type;
				filterPullDown.value = value;
			}
		}
	}
}
