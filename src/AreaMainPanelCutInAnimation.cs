/*
 * Slides a UISprite in from the left or right screen edge by moving its anchors, fades it in, then
 * after 1.5 seconds fades it out and deactivates it. StartAnimation places the sprite off-screen
 * and resets the clock. Update then advances the animation each frame while the sprite is active
 * and the world is not paused.
 */
using UnityEngine;

public class AreaMainPanelCutInAnimation : MonoBehaviour
{
    public enum Type
    {
        Left = 0,
        Right
    }

    /// <summary>
    /// Chooses which anchor the slide checks and moves; only StartAnimation sets it.
    /// </summary>
    private Type type;

    /// <summary>ターゲットのUISprite</summary>
    public UISprite Target;

    /// <summary>経過時間</summary>
    private float timer;

    /// <summary>アニメーション中か</summary>
    public bool IsAnimation
    {
        // Deactivating the sprite at the end of the fade makes this false, which stops Update.
        get
        {
            // ターゲットが有効で、アクティブならアニメーション中と判定する
            return (Target != null) && Target.gameObject.activeSelf;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // アニメーション中
        if (IsAnimation && !WorldData.IsPauseWorld)
        {
            // 時間更新
            timer += Time.deltaTime;
            // The slide runs only while the sprite is still outside the edge; once the offset
            // equals the full width, the checked anchor reaches 0 and this branch stops.
            if (((type == Type.Left) && (Target.leftAnchor.absolute < 0)) ||
                ((type == Type.Right) && (Target.rightAnchor.absolute > 0)))
            {
                // 画面外に出ていればスライドインする
                float slideInTimer = UnityUtility.Range(0.0f, 1.0f, timer * 2.0f);
                // Example: width 200 and slideInTimer 0.25 give offset 50, so a Left sprite gets
                // anchors -150 and 50; the int cast drops fractions.
                int offset = (int)(Target.width * slideInTimer);
                if (type == Type.Left)
                {
                    Target.leftAnchor.absolute = offset - Target.width;
                    Target.rightAnchor.absolute = offset;
                }
                else
                {
                    Target.leftAnchor.absolute = -offset;
                    Target.rightAnchor.absolute = Target.width - offset;
                }

                // Doubling slideInTimer makes the fade-in finish at half the slide's progress.
                float alpha = UnityUtility.Range(0.0f, 1.0f, slideInTimer * 2.0f);
                Target.alpha = alpha;
            }

            // 時間超過なら徐々に透明にして消す
            if (timer >= 1.5f)
            {
                float alpha = Target.alpha;
                // The fade-out runs at 2 per second, so going from full alpha to 0 takes about
                // half a second.
                alpha -= Time.deltaTime * 2.0f;
                if (alpha < 0.0f)
                {
                    alpha = 0.0f;
                }

                Target.alpha = alpha;

                // 0になったら非アクティブにする
                if (alpha == 0.0f)
                {
                    Target.gameObject.SetActive(false);
                }
            }
        }
    }

    // アニメーション開始
    public void StartAnimation(Type type)
    {
        if (Target != null)
        {
            this.type = type;

            // アクティブにする
            Target.gameObject.SetActive(true);

            // アンカー座標をずらして画面外に出す
            if (type == Type.Left)
            {
                // Both anchors shift by exactly one width, so the sprite keeps its size and sits
                // just outside the edge where Update's off-screen check expects it.
                Target.leftAnchor.absolute = -Target.width;
                Target.rightAnchor.absolute = 0;
            }
            else
            {
                Target.leftAnchor.absolute = 0;
                Target.rightAnchor.absolute = Target.width;
            }

            Target.alpha = 0.0f;

            timer = 0.0f;
        }
    }
}
