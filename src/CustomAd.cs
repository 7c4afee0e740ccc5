/*
 * Shows the rectangle banner when this object is enabled, shows it again one second later, and
 * hides it when the object is disabled.
 */
using System.Collections;
using UnityEngine;

public class CustomAd : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(Show());
    }
    IEnumerator Show()
    {
        if(AdsManager.Instance)
        {
            AdsManager.Instance.ShowBannerRectangle();
            yield return new WaitForSeconds(1);
            AdsManager.Instance.ShowBannerRectangle();
        }

        StopAllCoroutines();
    }

    void OnDisable()
    {
        // Stops a pending second show so the banner cannot reappear after being hidden.
        StopAllCoroutines();
        if(AdsManager.Instance)
        {
            AdsManager.Instance.HideBannerRectangle();
        }
    }
}
