/*
 * Fills the inherited weapon info view with the player's equipped weapon.
 */
using UnityEngine;

public class EquipWeaponInfoDrawer : WeaponInfoDrawer {
  void Start () {
    Reflesh();
  }

  public void Reflesh () {
    Initialize(WorldData.PlayerData.Weapon);
  }
}
