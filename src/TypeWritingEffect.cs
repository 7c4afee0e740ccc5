/*
 * Retypes a Text component's starting content one character at a time, after an optional delay,
 * waiting speed seconds per character.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (Text))]
public class TypeWritingEffect : MonoBehaviour
{
  public float startDelay;
  public float speed = 0.1f;
  private Text textComponent;
  private string textData;

  private void Start()
  {
    this.textComponent = this.GetComponent<Text>();
    // The authored text is captured before being cleared, so it is what gets typed out.
    this.textData = this.textComponent.text;
    this.StartCoroutine(this.TypeWrite(this.textData));
  }

  private IEnumerator TypeWrite(string _textData)
  {
    if (this.startDelay > 0f)
      yield return new WaitForSeconds(this.startDelay);
    this.textComponent.text = "";
    for (int i = 0; i < _textData.Length; ++i)
    {
      this.textComponent.text += _textData[i].ToString();
      yield return new WaitForSeconds(this.speed);
    }
  }
}
