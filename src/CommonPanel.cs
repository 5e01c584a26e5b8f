/*
 * Alert panel that pauses all animals in Alert mode when initialized and resumes them as it closes
 * with a sound effect. Only Initialize pauses, so Close resumes animals that Initialize paused.
 */
using UnityEngine;
using System;
using NguiLayout;

public class CommonPanel : AbstractPanel
{
    public CommonPanel()
        : base
        ()
    {
    }

    public void Initialize(Action<CommonPanel, ViewModel> callback)
    {
        this.initialize();

        WorldData.PauseAllAnimals(WorldData.PauseMode.Alert);
        // The callback receives the first ViewModel found under this panel, which may be null.
        callback(this, this.gameObject.GetComponentInChildren<ViewModel>());
    }
    public void Close(string se)
    {
        // While buttons are disabled the close is ignored, so the animals stay paused and no sound
        // plays.
        if (!this.isEnableButtons)
        {
            return;
        }

        WorldData.ResumeAllAnimals(WorldData.PauseMode.Alert);
        this.playSE(se);
        base.Close();
    }

    public override void Close()
    {

        if (!this.isEnableButtons)
        {
            return;
        }

        WorldData.ResumeAllAnimals(WorldData.PauseMode.Alert);
        this.playSE("se_cancel");
        base.Close();
    }
}
