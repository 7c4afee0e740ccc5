/*
 * Fills a pop-up through one of three SetPopUpDetails overloads, picked by how many buttons and
 * texts it needs, and renames the GameObject after the pop-up. The button callbacks wired in Start
 * switch on that name to open the store page, start the remove-ads purchase, or pass consent and
 * permission answers to AdsManager. Every press destroys the dialog, and autoDestroy removes it on
 * its own after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogBox : MonoBehaviour
{
  public Text headingText;
  public Text instructionText;
  public Image displayImage;
  public Button positiveButton;
  public Button negativeButton;
  public Text bottomLineText;
  /// <summary>
  /// When true, Start schedules the dialog's destruction two seconds after it starts, whether or
  /// not a button is pressed.
  /// </summary>
  public bool autoDestroy;
  public bool hasBottomLine;

  private void Start()
  {
    // The listeners read gameObject.name only when clicked, so the name given later by
    // SetPopUpDetails is the one the callbacks switch on.
    this.positiveButton.onClick.AddListener(() => this.PositiveButtonCallBack());
    this.negativeButton.onClick.AddListener(() => this.NegativeButtonCallBack());
    if (!this.autoDestroy)
      return;
    Destroy(this.gameObject, 2f);
  }

  /// <summary>
  /// Two-button form with image, instruction and optional bottom line. A null image hides the
  /// picture, moves heading and instruction to x = 0 and spreads the buttons to x = 150 and -150;
  /// only x changes, y is kept.
  /// </summary>
  public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, string negativeButtonText, string instruction, Sprite image, string bottomLine)
  {
    this.gameObject.name = popUpName;
    this.headingText.text = heading;
    if (image != null)
    {
      this.displayImage.overrideSprite = image;
      this.displayImage.SetNativeSize();
    }
    else
    {
      this.displayImage.gameObject.SetActive(false);
      this.instructionText.rectTransform.anchoredPosition = new Vector2(0.0f, this.instructionText.rectTransform.anchoredPosition.y);
      this.headingText.rectTransform.anchoredPosition = new Vector2(0.0f, this.headingText.rectTransform.anchoredPosition.y);
      this.positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(150f, this.positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
      this.negativeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150f, this.negativeButton.GetComponent<RectTransform>().anchoredPosition.y);
    }
    this.instructionText.text = instruction;
    if (this.hasBottomLine)
      this.bottomLineText.text = bottomLine;
    else
      this.bottomLineText.gameObject.SetActive(false);
    this.positiveButton.GetComponentInChildren<Text>().text = positiveButtonText;
    this.negativeButton.GetComponentInChildren<Text>().text = negativeButtonText;
  }

  /// <summary>
  /// One-button form: the negative button is hidden and the positive one centred. With a null image
  /// the shared branch first puts the positive button at x = 150, then the lines below move it back
  /// to x = 0.
  /// </summary>
  public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, string instruction, Sprite image)
  {
    this.gameObject.name = popUpName;
    this.headingText.text = heading;
    this.instructionText.text = instruction;
    if (image != null)
    {
      this.displayImage.overrideSprite = image;
      this.displayImage.SetNativeSize();
    }
    else
    {
      this.displayImage.gameObject.SetActive(false);
      this.instructionText.rectTransform.anchoredPosition = new Vector2(0.0f, this.instructionText.rectTransform.anchoredPosition.y);
      this.headingText.rectTransform.anchoredPosition = new Vector2(0.0f, this.headingText.rectTransform.anchoredPosition.y);
      this.positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(150f, this.positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
      this.negativeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150f, this.negativeButton.GetComponent<RectTransform>().anchoredPosition.y);
    }
    this.negativeButton.gameObject.SetActive(false);
    this.positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, this.positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
    this.positiveButton.GetComponentInChildren<Text>().text = positiveButtonText;
  }

  /// <summary>
  /// Like the one-button form, but the instruction text is hidden too, leaving heading, optional
  /// image and one button.
  /// </summary>
  public void SetPopUpDetails(string popUpName, string heading, string positiveButtonText, Sprite image)
  {
    this.gameObject.name = popUpName;
    this.headingText.text = heading;
    if (image != null)
    {
      this.displayImage.overrideSprite = image;
      this.displayImage.SetNativeSize();
    }
    else
    {
      this.displayImage.gameObject.SetActive(false);
      this.instructionText.rectTransform.anchoredPosition = new Vector2(0.0f, this.instructionText.rectTransform.anchoredPosition.y);
      this.headingText.rectTransform.anchoredPosition = new Vector2(0.0f, this.headingText.rectTransform.anchoredPosition.y);
      this.positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(150f, this.positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
      this.negativeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150f, this.negativeButton.GetComponent<RectTransform>().anchoredPosition.y);
    }
    this.instructionText.gameObject.SetActive(false);
    this.negativeButton.gameObject.SetActive(false);
    this.positiveButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, this.positiveButton.GetComponent<RectTransform>().anchoredPosition.y);
    this.positiveButton.GetComponentInChildren<Text>().text = positiveButtonText;
  }

  /// <summary>
  /// Matches the name set by SetPopUpDetails; any other name just closes the dialog. Each
  /// AdsManager call is skipped when no instance exists.
  /// </summary>
  private void PositiveButtonCallBack()
  {
    switch (this.gameObject.name)
    {
      case "RateUsPopUp":
        // Opens this app's store listing, built from Application.identifier, and records that the
        // rate button was pressed.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
        PlayerPrefs.SetString("RateUsClicked", "true");
        break;
      case "RemoveAdsPopUp":
        if (AdsManager.Instance != null)
        {
          // Subscribing before the purchase starts means a result raised during PurchaseProduct
          // still reaches the handler.
          AdsManager.Instance.OnItemPurchased += this.Instance_OnPurchaseSucceedCallBack;
          AdsManager.Instance.PurchaseProduct("remove_ads");
        }
        break;
      case "AgePopUp":
        // Here the positive answer sets consent to false, while the negative answer on this pop-up
        // opens the consent pop-up instead.
        if (AdsManager.Instance != null)
          AdsManager.Instance.SetConsent(false);
        break;
      case "Consent":
        if (AdsManager.Instance != null)
          AdsManager.Instance.SetConsent(true);
        break;
      case "IPPermission":
        if (AdsManager.Instance != null)
          AdsManager.Instance.IPPermissionResult(true);
        break;
    }
    // Runs for every name, so any press closes the dialog.
    Destroy(this.gameObject);
  }

  private void NegativeButtonCallBack()
  {
    switch (this.gameObject.name)
    {
      case "AgePopUp":
        if (AdsManager.Instance != null)
          AdsManager.Instance.ShowConsentPopup();
        break;
      case "Consent":
        if (AdsManager.Instance != null)
          AdsManager.Instance.SetConsent(false);
        break;
      case "IPPermission":
        if (AdsManager.Instance != null)
          AdsManager.Instance.IPPermissionResult(false);
        break;
    }
    Destroy(this.gameObject);
  }

  /// <summary>
  /// Acts only on a successful purchase of "remove_ads": stores the flag in PlayerPrefs and
  /// unsubscribes; a failure or another sku returns and leaves the handler attached.
  /// </summary>
  private void Instance_OnPurchaseSucceedCallBack(bool result, string sku)
  {
    if (!result || sku != "remove_ads")
      return;
    PlayerPrefs.SetString("RemoveAds", "true");
    AdsManager.Instance.OnItemPurchased -= this.Instance_OnPurchaseSucceedCallBack;
  }
}
