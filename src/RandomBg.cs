/*
 * Each time the object is enabled, its Image shows a random loadingBG sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class RandomBg : MonoBehaviour
{
  public Sprite[] loadingBG;

  private void OnEnable()
  {
    this.GetComponent<Image>().overrideSprite = this.loadingBG[Random.Range(0, this.loadingBG.Length)];
  }
}
