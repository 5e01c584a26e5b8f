/*
 * Relays Unity animation events to an Animal. A clip's event calls one of these handlers by name
 * and passes the event's string parameter. The handler forwards it to Target.OnAnimationEvent with
 * a matching EventType and an index. Target must be set before the clip fires, because while it is
 * null every event is dropped silently.
 */
using UnityEngine;

/// <summary>
/// アニメーションイベントの受取
/// </summary>
public class AnimatorListener : MonoBehaviour
{
    public enum EventType
    {
        HitAttack,      //ダメージ判定
        SelfEffect,     //エフェクト
        TargetEffect,   //エフェクト
        EndAttack,      //攻撃終了
        ReplayAttack,   //攻撃リプレイ
        EndAction,      //アクション終了
        PlaySE,         //SE再生
    }

    private Animal target;
    public Animal Target { get { return target; } set { target = value; } }

    /// <summary>
    /// The third argument is an index, and every handler except the numbered self-effect ones
    /// passes 0.
    /// </summary>
    protected void hitAttackEvent(string param) { if (target != null) target.OnAnimationEvent(EventType.HitAttack, param, 0); }
    protected void selfEffectEvent(string param) { if (target != null) target.OnAnimationEvent(EventType.SelfEffect, param, 0); }
    /// <summary>
    /// self1 to self4 all report SelfEffect and differ only in the index they pass, 1 to 4, while
    /// selfEffectEvent passes 0.
    /// </summary>
    protected void self1EffectEvent(string param) { if (target != null) target.OnAnimationEvent(EventType.SelfEffect, param, 1); }
    protected void self2EffectEvent(string param) { if (target != null) target.OnAnimationEvent(EventType.SelfEffect, param, 2); }
    protected void self3EffectEvent(string param) { if (target != null) target.OnAnimationEvent(EventType.SelfEffect, param, 3); }
    protected void self4EffectEvent(string param) { if (target != null) target.OnAnimationEvent(EventType.SelfEffect, param, 4); }
    protected void targetEffectEvent(string param) { if (target != null) target.OnAnimationEvent(EventType.TargetEffect, param, 0); }
    protected void endAttackEvent(string param) { if (target != null) target.OnAnimationEvent(EventType.EndAttack, param, 0); }
    protected void replayAttackEvent(string param) { if (target != null) target.OnAnimationEvent(EventType.ReplayAttack, param, 0); }
    protected void endActionEvent(string param) { if (target != null) target.OnAnimationEvent(EventType.EndAction, param, 0); }
    protected void playSEEvent(string param) { if (target != null) target.OnAnimationEvent(EventType.PlaySE, param, 0); }
}
