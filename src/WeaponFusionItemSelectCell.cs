/*
 * List cell that plays a sound and hands itself to the item select panel.
 */
using UnityEngine;

public class WeaponFusionItemSelectCell : ItemListCell {
  public void AddButtonClick () {
    playSE("se_ok");
    ((WeaponFusionItemSelectPanel)parentPanel).AddButtonClick(this);
  }
}
