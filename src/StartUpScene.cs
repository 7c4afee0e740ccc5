/*
 * On its first frame, asks AdsManager to load the MainMenu scene.
 */
using UnityEngine;

public class StartUpScene : MonoBehaviour
{
    void Start()
    {
        AdsManager.Instance.LoadScene("MainMenu");
    }

    void Update()
    {
        
    }
}
