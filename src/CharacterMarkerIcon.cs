/*
 * Keeps a UISprite's sprite name matched to an animal's MarkerName. Initialize captures the data
 * and the sprite and applies the marker at once. Update then polls every frame and writes the
 * sprite name only when the marker changes. Null data removes this component.
 */
using UnityEngine;

/// <summary>
/// キャラクターマーカーアイコン
/// </summary>
[RequireComponent(typeof(UISprite))]
public class CharacterMarkerIcon : MonoBehaviour
{
    #region Private メンバ
    /// <summary>
    /// UIImage.
    /// </summary>
    private UISprite icon;

    /// <summary>
    /// 現在のマーカー名.
    /// </summary>
    private string currentMarker { get { return (icon != null) ? icon.spriteName : null; } set { if(icon != null) icon.spriteName = value; } }

    /// <summary>
    /// 人間の動物.
    /// </summary>
    private AnimalData data;
    #endregion

    #region Public メンバ

    /// <summary>
    /// UIイメージ.
    /// </summary>
    public UISprite Icon { get { return icon; } }
    #endregion

    #region Unity関数
    /// <summary>
    /// Polls each frame. Before Initialize, data is null and nothing happens.
    /// </summary>
    void Update()
    {
        updateIcon();
    }
    #endregion

    #region Public Method
    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="ad">動物のデータ.</param>
    public void Initialize(AnimalData ad)
    {
        if (ad != null)
        {
            data = ad;

            // The sprite is fetched here, so currentMarker reads null and ignores writes until
            // Initialize runs.
            icon = GetComponent<UISprite>();

            updateIcon();
        }
        else
        {
            // Destroy(this) removes only this component, and the sprite and game object stay.
            Destroy(this);
            return;
        }
    }
    #endregion

    #region Private Method
    /// <summary>
    /// アイコンを更新.
    /// </summary>
    private void updateIcon()
    {
        if (data != null)
        {
            string nextMarkerName = data.MarkerName;
            // The comparison avoids reassigning the sprite name every frame when the marker has
            // not changed.
            if (currentMarker != nextMarkerName) currentMarker = data.MarkerName;
        }
    }
    #endregion
}
