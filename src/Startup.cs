/*
 * Polls NextSceneName every frame and clears it before asking GameSystem to load that scene, so
 * each assignment starts exactly one load.
 */
using UnityEngine;

public class Startup : MonoBehaviour
{
    public string NextSceneName = null;

    void Update()
    {
        if (NextSceneName != null)
        {
            string sceneName = NextSceneName;
            NextSceneName = null;
            GameSystem.Instance.LoadScene(sceneName, 0f);
        }
    }
}
