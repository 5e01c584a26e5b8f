using UnityEngine;

/// <summary>
/// カメラに映っているかを監視する
/// Unity calls OnBecameVisible / OnBecameInvisible on components of an object that has a renderer;
/// IsVisible keeps the last state reported.
/// </summary>
public class VisibleInCameraListener : MonoBehaviour
{
    public bool IsVisible {
        get {
            return this.isVisible;
        }
    }
    private bool isVisible = false;

    private void OnBecameVisible()
    {
        this.isVisible = true;
    }

    private void OnBecameInvisible()
    {
        this.isVisible = false;
    }
}
