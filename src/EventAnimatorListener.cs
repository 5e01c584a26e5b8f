/*
 * Forwards string-parameter event calls to the nearest EventActor on this object or its parents,
 * tagged with an EventAnimationType.
 */
using UnityEngine;
public class EventAnimatorListener : MonoBehaviour
{
    public enum EventAnimationType
    {
        EndAction,
        PlaySE
    }
    
    /// <summary>
    /// Resolved anew on every access, so the actor is found from the current parent hierarchy
    /// rather than cached.
    /// </summary>
    EventActor actor { get { return GetComponentInParent<EventActor>(); } }

    protected void endActionEvent(string param)
    {
        // The param string is passed through unchanged.
        actor.OnAnimationEvent(EventAnimationType.EndAction, param);
    }

    protected void playSEEvent(string param)
    {
        actor.OnAnimationEvent(EventAnimationType.PlaySE, param);
    }

    protected void hitAttackEvent(string param)
    {
    }
    protected void endAttackEvent(string param)
    {
    }
    protected void replayAttackEvent(string param)
    {
    }
    protected void selfEffectEvent(string param)
    {
    }

    protected void self1EffectEvent(string param)
    {
    }

    protected void targetEffectEvent(string param)
    {
    }
}
