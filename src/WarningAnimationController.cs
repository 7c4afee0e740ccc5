/*
 * While enabled, every 0.8 seconds snaps the object to 0.6 scale and eases it back to full size in
 * 0.2 seconds.
 */
using UnityEngine;

public class WarningAnimationController : MonoBehaviour
{
  private void OnEnable()
  {
    this.InvokeRepeating("animate", 0.8f, 0.8f);
  }

  private void animate()
  {
    this.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
    LeanTween.scale(this.gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeOutBack);
  }

  private void OnDisable()
  {
    this.CancelInvoke();
  }
}
