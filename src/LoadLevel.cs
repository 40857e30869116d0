using UnityEngine;

/// <summary>
/// Starts the chosen stage's battle scene through the persistent SceneLoader and its loading bar.
/// </summary>
public class LoadLevel : MonoBehaviour
{
    public void currentSelectLevelNum(string _sceneName)
    {
        SceneLoader.singleton.LoadScene(_sceneName);
    }
}
