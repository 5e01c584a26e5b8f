/*
 * Creates the dungeon scene's panels on demand and keeps one reference to each, so repeated calls
 * reuse the existing panel instead of adding another. Each Add method loads a panel by prefab name
 * through AddPanel, fetches its component, initializes it and only then stores it. The result
 * panels are also shown immediately. Other panels call back into it to chain the result screens;
 * for example, the reward panel's Next button adds the point panel.
 */
using UnityEngine;

/// <summary>
/// ダンジョンルート
/// </summary>
public class DungeonRoot : AbstractRoot
{
    // ダンジョン
    private DungeonController dungeon = null;
    // メインパネル
    private DungeonMainPanel mainPanel = null;
    // 結果経験値パネル
    private DungeonResultExpPanel resultExpPanel = null;
    // 結果報酬パネル
    private DungeonResultRewardPanel resultRewardPanel = null;
    // 結果ポイントパネル
    private DungeonResultPointPanel resultPointPanel = null;

    /// <summary>
    /// ダンジョンコントローラ
    /// </summary>
    public DungeonController Dungeon { get { return dungeon; } }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void initialize()
    {
        // The controller is cached after base setup and only if not yet set, so running initialize
        // again keeps the first instance.
        base.initialize();

        // ダンジョン
        if (dungeon == null) dungeon = DungeonController.Instance;
    }

    /// <summary>
    /// メインパネル
    /// </summary>
    public DungeonMainPanel MainPanel { get { return mainPanel; } }

    /// <summary>
    /// メインパネル追加
    /// </summary>
    public void AddMainPanel()
    {
        if (mainPanel == null)
        {
            GameObject obj = AddPanel("DungeonMainPanel", true);
            if (obj != null)
            {
                DungeonMainPanel panel = obj.GetComponent<DungeonMainPanel>();
                if (panel != null)
                {
                    panel.Initialize();
                    // The field is set only after Initialize. If the prefab lacks the component
                    // nothing is cached, and a later call will add the panel again.
                    mainPanel = panel;
                }
            }
        }
    }

    /// <summary>
    /// マイクロアラートを表示する
    /// </summary>
    /// <param name="message">メッセージ</param>
    public void ShowMicroAlert(string message)
    {
        // Alerts sent before the main panel exists are dropped.
        if (mainPanel != null)
        {
            mainPanel.ShowMicroAlert(message);
        }
    }

    /// <summary>
    /// 結果経験値パネルを追加
    /// </summary>
    public void AddResultExpPanel()
    {
        if (resultExpPanel == null)
        {
            // パネルを追加します
            GameObject obj = AddPanel("DungeonResultExpPanel", true);

            if (obj != null)
            {
                // 結果経験値パネル要素を取得
                DungeonResultExpPanel panel = obj.GetComponent<DungeonResultExpPanel>();
                if (panel != null)
                {
                    panel.Initialize();
                    resultExpPanel = panel;
                    // Initialize runs before Show so the panel's contents are ready when its entry
                    // animation starts.
                    resultExpPanel.Show();
                }
            }
        }
    }

    /// <summary>
    /// 結果報酬パネルを追加
    /// </summary>
    public void AddResultRewardPanel()
    {
        // インスタンスがなかったら生成する
        if (resultRewardPanel == null)
        {
            // パネルを追加します
            GameObject obj = AddPanel("DungeonResultRewardPanel", true);

            if (obj != null)
            {
                // リザルトポップアップ要素を取得
                DungeonResultRewardPanel panel = obj.GetComponent<DungeonResultRewardPanel>();
                if (panel != null)
                {
                    panel.Initialize();
                    resultRewardPanel = panel;
                    // Show starts the reward panel's slide-in tween. Its first finish counts as
                    // the entry, so a later Hide can close the panel.
                    resultRewardPanel.Show();
                }
            }
        }
    }

    /// <summary>
    /// 結果ポイントパネルを追加
    /// </summary>
    public void AddResultPointPanel()
    {
        // インスタンスがなかったら生成する
        if (resultPointPanel == null)
        {
            // パネルを追加します
            GameObject obj = AddPanel("DungeonResultPointPanel", true);

            if (obj != null)
            {
                // リザルトポップアップ要素を取得
                DungeonResultPointPanel panel = obj.GetComponent<DungeonResultPointPanel>();
                if (panel != null)
                {
                    panel.Initialize();
                    resultPointPanel = panel;
                    // Once stored, further calls do nothing, so pressing Next twice on the reward
                    // panel cannot open two point panels.
                    resultPointPanel.Show();
                }
            }
        }
    }
}
