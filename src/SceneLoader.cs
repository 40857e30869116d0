/*
 * Loads scenes asynchronously behind a fill bar and survives scene changes, so any scene can call
 * it. LoadScene starts a coroutine that holds back activation until progress reaches 0.9, which is
 * where Unity pauses progress while activation is blocked. It then hides the bar and lets the
 * scene switch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class SceneLoader : MonoBehaviour {
    [SerializeField]
    private Image loadingBar;
    private AsyncOperation aOperation;

    public static SceneLoader singleton { get; private set; }
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        // Each new copy overwrites singleton, and duplicates are not removed here.
        singleton = this;
    }

    public void LoadScene(string _sceneName)
    {
        StartCoroutine(IEnLoadScene(_sceneName));
    }

    IEnumerator IEnLoadScene(string _sceneName)
    {
        loadingBar.fillAmount = 0f;
        loadingBar.gameObject.SetActive(true);

        aOperation = SceneManager.LoadSceneAsync(_sceneName);
        aOperation.allowSceneActivation = false;

        // Progress stops at 0.9 while activation is held back, so dividing by 0.9 maps it to 0 to
        // 1; for example, 0.45 fills half the bar.
        while (aOperation.progress < 0.9f)
        {
            float progress = Mathf.Clamp01(aOperation.progress / 0.9f);
            loadingBar.fillAmount = progress;

            yield return null;
        }

        loadingBar.fillAmount = 1f;
        loadingBar.gameObject.SetActive(false);

        aOperation.allowSceneActivation = true;

        yield return aOperation;
    }

    IEnumerator IEnShowProgress()
    {
        while (aOperation.progress < 0.9f)
        {
            float progress = Mathf.Clamp01(aOperation.progress / 0.9f);
            Debug.Log("Loading progress : " + aOperation.progress);

            yield return null;
        }

        Debug.Log("Loading progress : " + aOperation.progress);
         
    }
}
