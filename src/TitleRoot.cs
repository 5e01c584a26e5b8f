/*
 * Root of the title scene. On initialize it resets the current area name and adds the title panel
 * before the base setup runs. Each frame it requests the title music and calls procNowLoading,
 * whose behaviour TitlePanel switches through AutoNowLoading.
 */
using UnityEngine;

/// <summary>
/// タイトルルート.
/// </summary>
public class TitleRoot : AbstractRoot
{
    /// <summary>
    /// 初期化処理.
    /// </summary>
    protected override void initialize()
    {
        WorldData.InitCurrentAreaName();

        this.AddTitlePanel();
        
        base.initialize();
    }

	/// <summary>
	/// 入力を待つための
	/// </summary>
	private void Update()
	{
        GameSystem.Instance.AudioManager.PlayBGM("bgm_fanfare");
        this.procNowLoading();
    }

    /// <summary>
    /// タイトルパネルを追加する.
    /// </summary>
    /// <returns></returns>
    public GameObject AddTitlePanel()
    {
        // Returns null when the panel or its TitlePanel component is missing; otherwise the panel
        // is initialized before being returned.
        GameObject result = this.AddPanel("TitlePanel");
        if (result != null)
        {
            TitlePanel tempPanel = result.GetComponent<TitlePanel>();
            if (tempPanel != null)
            {
                tempPanel.Initialize();
                return result;
            }
        }

        return null;
    }

    public string SceneName
    {
        get
        {
            return WorldData.LoadCurrentAreaName.ToString();
        }
    }
}
