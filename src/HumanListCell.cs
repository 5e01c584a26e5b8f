/*
 * A list row that shows one HumanData through the AnimalInfoDrawer on the same object and, when
 * clicked, hands itself back to its owning HumanListPanel; Initialize must run after Awake, which
 * caches the drawer.
 */
using UnityEngine;

[RequireComponent(typeof(AnimalInfoDrawer))]
public class HumanListCell : AbstractListCell
{
    //親になるパネル
    protected HumanListPanel parentPanel;
    //情報描画クラス
    protected AnimalInfoDrawer infoDrawer;
    //HumanData
    protected HumanData human;
    //HumanDataゲッタ
    public HumanData Human { get { return human; } }

    //処理はじめ
    void Awake()
    {
        infoDrawer = GetComponent<AnimalInfoDrawer>();
    }

    //HumanListPanelが実行してくれる初期化メソッド
    public virtual void Initialize(HumanListPanel parentPanel, HumanData human)
    {
        this.parentPanel = parentPanel;
        this.human = human;
        
        infoDrawer.Initialize(human);
    }

    //クリック処理
    public override void OnClick()
    {
        base.OnClick();

        parentPanel.SelectCell(this);
    }
}
