using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading screen: loads a scene in the background and removes itself once the scene is loaded.
/// </summary>
public class Loading : MonoBehaviour
{
    public void LoadScene(string sceneName)
    {
        Debug.Log("Loading screen: " + sceneName);
        StartCoroutine(Load(SceneManager.LoadSceneAsync(sceneName)));
    }

    public void LoadScene(int sceneIndex)
    {
        Debug.Log("Loading screen: scene " + sceneIndex);
        StartCoroutine(Load(SceneManager.LoadSceneAsync(sceneIndex)));
    }

    /// <summary>
    /// The old scene goes on a later frame, so the screen survives it only once its caller has
    /// parented it under a kept canvas, as AdsManager does right after this call.
    /// </summary>
    private IEnumerator Load(AsyncOperation operation)
    {
        yield return operation;
        Destroy(gameObject);
    }
}
