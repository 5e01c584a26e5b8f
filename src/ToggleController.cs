/*
 * Drives a group of NGUI toggles used as tabs. It turns one on by index, finds the one that is on,
 * and exposes the objects its UIToggledObjects component activates. Awake hides the cached content
 * objects, and a tab click plays a sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleController : MonoBehaviour {
  public UIToggle[] Toggles;

  void Awake () {
    foreach (var contentsObj in Contents) {
      if (contentsObj != null) contentsObj.SetActive(false);
    }
  }

  /// <summary>
  /// Turns on the toggle at ofs and turns off every other non-null one; an ofs outside the array
  /// switches all of them off.
  /// </summary>
  public void SetActiveToggle (int ofs) {
    for (var i = 0; i < Toggles.Length; ++i) {
      var toggle = Toggles[i];
      if (toggle != null) toggle.value = i == ofs;
    }
  }

  public UIToggle ActiveToggle {
    get {
      foreach (var toggle in Toggles) {
        if (toggle != null && toggle.value) return toggle;
      }
      return null;
    }
  }

  /// <summary>
  /// Returns 0 both for the first toggle and when none is on, so callers can't tell these two cases
  /// apart.
  /// </summary>
  public int ActiveToggleIndex {
    get {
      var toggle = ActiveToggle;
      if (toggle != null) {
        for (var i = 0; i < Toggles.Length; ++i) {
          if (Toggles[i].Equals(toggle)) return i;
        }
      }
      return 0;
    }
  }

  public List<GameObject> ActiveContents {
    get {
      var toggle = ActiveToggle;
      if (toggle != null) {
        var toggledObjects = toggle.GetComponent<UIToggledObjects>();
        if (toggledObjects != null) return toggledObjects.activate;
      }
      return null;
    }
  }

  private List<GameObject> contents = null;
  /// <summary>
  /// Built once, on first read (Awake reads it), from the activate lists of the toggles that are on
  /// at that moment; later toggle changes don't rebuild it.
  /// </summary>
  public List<GameObject> Contents {
    get {
      if (contents == null) {
        contents = new List<GameObject>();

        foreach (var toggle in Toggles) {
          if (toggle != null && toggle.value) {
            var toggledObjects = toggle.GetComponent<UIToggledObjects>();
            if (toggledObjects != null) {
              contents.AddRange(toggledObjects.activate);
            }
          }
        }
      }
      return contents;
    }
  }

  public virtual void OnValueChange () {}

  public void TabButtonClick () {
    GameSystem.Instance.AudioManager.PlaySE("se_tab");
  }
}
