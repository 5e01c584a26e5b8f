/*
 * Stateless helpers that each write one SkillData field into a given UI widget. A null widget
 * means the helper does nothing, and a skill whose IsExist is false is shown as empty. Icon loads
 * textures asynchronously through the asset bundle manager. AttackPoint and the cost and power
 * totals read the master skill records. Callers choose and combine the helpers for each screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキル表示に関するUI部品に対するユーティリティクラス
/// </summary>
public class SkillUtility {
	public SkillUtility() { }

	/// <summary>
	/// スキルアイコン
	/// </summary>
	public void Icon( MonoBehaviour mono, UITexture texture, SkillData skillData, SkillData skillDataPrev, bool isEventBattle ) {
		if ( texture == null ) {
			return;
		}

		// Event battles use their own icon name.
		string iconName = null;
		if ( skillData.IsExist ) {
			iconName = isEventBattle ? skillData.EventIconName : skillData.IconName;
		}

		if ( !string.IsNullOrEmpty( iconName ) ) {
			string prevIconName = null;
			if ( skillDataPrev.IsExist ) {
				prevIconName = isEventBattle ? skillDataPrev.EventIconName : skillDataPrev.IconName;
			}

			// When the previous skill had the same icon, the texture is left as it is and nothing
			// is loaded.
			if ( !iconName.Equals( prevIconName ) ) {
				// The old image is cleared and hidden until the load callback delivers the new
				// one.
				texture.mainTexture = null;
				texture.enabled = false;

				GameSystem.Instance.AssetBundleManager.LoadSkillTexture( iconName, delegate( UnityEngine.Object mainAsset ) {
					// The load finishes later, so the callback first checks that the widgets still
					// exist and that the asset arrived. If not, the texture stays hidden.
					if ( mono != null && mono.gameObject != null && texture != null && texture.gameObject != null && mainAsset != null ) {
						Texture tgtTex = mainAsset as Texture;
						texture.enabled = true;

						texture.mainTexture = tgtTex;
					}
				} );
			}
		} else {
			texture.mainTexture = null;
			texture.enabled = false;
		}
	}

	/// <summary>
	/// スキル名
	/// </summary>
	public void NameLabel( UILabel NameLabel, SkillData skillData ) {
		if ( NameLabel != null ) {
			NameLabel.text = ( !skillData.IsExist ) ? SystemText.SkillEmpty.GetText() : skillData.Name;
		}
	}

	/// <summary>
	/// スキルレアリティ
	/// </summary>
	public void RarityLabel( UILabel RarityLabel, SkillData skillData ) {
		if ( RarityLabel != null ) {
			string starRatingText = string.Empty;
			if ( RarityLabel != null && skillData.IsExist ) {
				// One star per rarity point; e.g. rarity 3 gives "★★★". Zero or less gives an
				// empty label.
				for ( int i = 0; i < skillData.Rarity; i++ ) {
					starRatingText += "★";
				}
			}

			RarityLabel.text = starRatingText;
		}
	}

	/// <summary>
	/// パワー数値ラベル
	/// </summary>
	public void PowerTextLabel( UILabel PowerTextLabel, SkillData skillData ) {
		if ( PowerTextLabel != null ) {
			// Shows the label for the kind of value the skill type uses, or empty text when there
			// is no skill.
			PowerTextLabel.text = skillData.IsExist ? skillData.Type.GetEffectValueText() : ( PowerTextLabel.text = string.Empty );
		}
	}

	/// <summary>
	/// パワー値
	/// </summary>
	public void PowerValueLabel( UILabel PowerValueLabel, SkillData skillData, bool AddPowerLabel ) {
		if ( PowerValueLabel != null ) {
			string text = string.Empty;
			if ( skillData.IsExist ) {
				switch ( skillData.Type ) {
				// Dodge falls through to the Counter and Percentage format.
				case SkillType.Dodge:
					// 小数第三位までの表示
				case SkillType.Counter:
				case SkillType.Percentage:
					// Shows up to three decimals and drops trailing zeros; e.g. 12.50 shows "12.5"
					// and 0.1234 shows "0.123".
					text = skillData.EffectValue.ToString( "0.###" );
					break;
				default:
					// Rounds to a whole number and adds the current culture's group separators;
					// e.g. 1234.6 shows "1,235" in an English culture.
					text = skillData.EffectValue.ToString( "N0" );
					break;
				}
				if ( AddPowerLabel ) {
					text = skillData.Type.GetEffectValueText() + " " + text;
				}
			}

			PowerValueLabel.text = text;
		}
	}

	/// <summary>
	/// CP
	/// </summary>
	public void CostLabel( UILabel CostLabel, SkillData skillData, bool AddCpLabelFlag ) {
		if ( CostLabel != null ) {
			string text = string.Empty;
			if ( skillData.IsExist ) {
				// The CP prefix differs by language. Without the flag, only the value is shown.
				string format = ( AddCpLabelFlag ? ( LanguageSettings.IsJapanese ? "CP…{0}" : "CP: {0}" ) : "{0}" );
				if ( !skillData.IsSpSkill ) {
					text = string.Format( format, skillData.Cost.ToString() );
				} else {
					// SPスキルはスキルデータで常時Cost9999という形式のため、表示は別途行います
					text = string.Format( format, "ALL" );
				}
			}

			CostLabel.text = text;
		}
	}

	/// <summary>
	/// 射程容量
	/// </summary>
	public void ReachIcon( UISprite ReachIcon, SkillData skillData ) {
		if ( ReachIcon != null ) {
			if ( skillData.IsExist ) {
				ReachIcon.gameObject.SetActive( true );
				// For ranges with no case here, the icon stays active and keeps its previous
				// sprite.
				switch ( skillData.Range ) {
				case SkillRange.LongSingle:
				case SkillRange.LongAll:
					ReachIcon.spriteName = AtlasImage.icon_skill_long.GetName();
					break;
				case SkillRange.MiddleSingle:
				case SkillRange.MiddleAll:
					ReachIcon.spriteName = AtlasImage.icon_skill_middle.GetName();
					break;
				case SkillRange.ShortSingle:
				case SkillRange.ShortAll:
					ReachIcon.spriteName = AtlasImage.icon_skill_short.GetName();
					break;
				default:
					break;
				}
			} else {
				ReachIcon.gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// 効果範囲
	/// </summary>
	public void RangeIcon( UISprite RangeIcon, SkillData skillData ) {
		if ( RangeIcon != null ) {
			if ( skillData.IsExist ) {
				RangeIcon.gameObject.SetActive( true );
				// All-target ranges show the multi icon and single-target ranges show the single
				// icon, whatever the distance.
				switch ( skillData.Range ) {
				case SkillRange.ShortAll:
				case SkillRange.MiddleAll:
				case SkillRange.LongAll:
					RangeIcon.spriteName = AtlasImage.icon_skill_multi.GetName();
					break;
				case SkillRange.ShortSingle:
				case SkillRange.MiddleSingle:
				case SkillRange.LongSingle:
					RangeIcon.spriteName = AtlasImage.icon_skill_single.GetName();
					break;
				default:
					break;
				}
			} else {
				RangeIcon.gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// スキルレベル
	/// </summary>
	public void LevelLabel( UILabel LevelLabel, SkillData skillData, bool AddLevelLabelFlag, string levelFormat = "{0}/{1}" ) {
		if ( LevelLabel != null ) {
			if ( skillData.IsExist ) {
				string format = ( AddLevelLabelFlag ? ( LanguageSettings.IsJapanese ? "Lv. …{0}" : "Lv.: {0}" ) : "{0}" );
				// Two formats nest. E.g. level 3 of 10 gives "3/10" with the flag off, and "Lv.:
				// 3/10" with the flag on in a non-Japanese setting.
				LevelLabel.text = string.Format( format, string.Format( levelFormat, skillData.Level, skillData.LevelMax ) );
				// The color is set only at max level. In other cases the label keeps whatever
				// color it already had.
				if ( skillData.IsLevelMax ) {
					LevelLabel.color = AbstractRoot.WarningTextColor;
				}
			} else {
				LevelLabel.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// 次までの経験値
	/// </summary>
	public void ExpLabel( UILabel ExpLabel, SkillData skillData, string expFormat = "{0}/{1}" ) {
		if ( ExpLabel != null ) {
			// The label gets no text when the skill is absent or already at max level.
			ExpLabel.text = ( skillData.IsExist && !skillData.IsLevelMax ) ? string.Format( expFormat, skillData.ExpNow, skillData.ExpNext ) : null;
		}
	}

	/// <summary>
	/// 次のレベルまでの経験値ゲージ
	/// </summary>
	private void expGauge( AbstractGauge aExpGauge, UISlider expGauge, SkillData skillData ) {
		if ( expGauge != null || aExpGauge != null ) {
			// When both widgets are given, the slider's object is the one shown or hidden, but the
			// AbstractGauge still receives the value.
			GameObject go = ( expGauge != null ) ? expGauge.gameObject : aExpGauge.gameObject;
			if ( go != null ) {
				go.SetActive( skillData.IsExist );
				if ( skillData.IsExist ) {
					if ( !skillData.IsLevelMax ) {
						if ( aExpGauge != null ) {
							aExpGauge.SetValue( skillData.ExpNow, skillData.ExpNext, false );
						} else {
							// Fill ratio; e.g. 30 of 120 experience gives 0.25. The float cast
							// keeps the division from truncating to 0.
							expGauge.value = (float)skillData.ExpNow / skillData.ExpNext;
						}
					} else {
						// At max level the gauge is hidden.
						go.SetActive( false );
					}
				}
			}
		}
	}
	public void ExpGauge( UISlider ExpGauge, SkillData skillData ) {
		expGauge( null, ExpGauge, skillData );
	}
	public void ExpGauge( AbstractGauge ExpGauge, SkillData skillData ) {
		expGauge( ExpGauge, null, skillData );
	}

	/// <summary>
	/// スキル属性
	/// </summary>
	public void AttributeLabel( UILabel AttributeLabel, WeaponAttribute attribute ) {
		if ( AttributeLabel != null ) {
			AttributeLabel.text = string.Format( "{0}{1}", attribute.GetName(), SystemText.EquippedSkill.GetText() );
		}
	}

	private int attackPoint( MasterSkill ms, SkillData sd ) {
		if ( ms.IsAttack ) {
			// Only attack skills add power, and their master effect value is cast to int.
			return (int)ms.EffectValue;
		}
		return 0;
	}
	/// <summary>
	/// アタックポイント取得
	/// </summary>
	public int AttackPoint( SkillData sd ) {
		if ( sd.IsExist ) {
			// The power comes from the master record for the skill id, not from the SkillData
			// itself.
			MasterSkill ms = Master.GetSkillRecord( sd.SkillId );
			return attackPoint( ms, sd );
		}
		return 0;
	}

	/// <summary>
	/// スキル合計コストリストラベル
	/// </summary>
	public void TotalCostAndTotalPower( UILabel costLabel, UILabel powerLabel, List<SkillData> skillDataList ) {
		int totalCost, totalPower;
		totalCost = totalPower = 0;
		// E.g. two existing skills that cost 3 and 5, one of them an attack with effect 120, show
		// "8" and "120". Absent skills add nothing, and an empty list shows "0" in both labels.
		foreach ( SkillData sd in skillDataList ) {
			if ( sd.IsExist ) {
				MasterSkill ms = Master.GetSkillRecord( sd.SkillId );
				totalCost += ms.Cost;

				totalPower += attackPoint( ms, sd );
			}
		}

		if ( costLabel != null ) {
			costLabel.text = totalCost.ToString();
		}
		if ( powerLabel != null ) {
			powerLabel.text = totalPower.ToString();
		}
	}

	/// <summary>
	/// SPスキルかどうか
	/// </summary>
	/// <returns></returns>
	public bool IsSpSkill( SkillSlot slot ) {
		return ( slot == SkillSlot.SpSkill );
	}
	
	/// <summary>
	/// スキルスロットが選択されたとき
	/// </summary>
	public void SelectedSkillSlot( UISprite sprite, SkillSlot slot, bool flag ) {
		AtlasImage img;
		if ( !IsSpSkill( slot ) ) {
			img = ( flag ) ? AtlasImage.icon_skill_select2 : AtlasImage.icon_skill_release;
		} else {
			// SP slots use frame sprites. Other slots use the skill select and release icons.
			img = ( flag ) ? AtlasImage.freame_skill_40_select2 : AtlasImage.freame_skill_40_normal;
		}

		sprite.spriteName = img.GetName();
	}
}
