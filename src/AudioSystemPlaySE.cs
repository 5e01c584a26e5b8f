/*
 * Counts frame time up to DelayTime, then asks the audio manager to play SEName once and removes
 * only this component.
 */
using UnityEngine;

public class AudioSystemPlaySE : MonoBehaviour {

    [SerializeField]
    public string SEName;
    // 再生遅延時間.
    [SerializeField]
    public float DelayTime;

    private float time;

    void Update () {

        time = time + Time.deltaTime;
        if (time >= DelayTime)
        {
            if (!System.String.IsNullOrEmpty(SEName))
            {
                GameSystem.Instance.AudioManager.PlaySE(SEName);
            }
            Destroy(this);
        }

    }
}
