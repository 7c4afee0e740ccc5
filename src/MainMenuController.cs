/*
 * Keeps a static handle to the last menu to wake, and on Start writes the cash and coin totals
 * read from mainMenuManager into the two labels. The store and back handlers swap which of the two
 * panels is active.
 */
using Belderix.Inventory;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu: shows the cash and coin balance and switches between the menu and the store panel.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    public static MainMenuController Instance;

    public MainMenuManager mainMenuManager;
    public InventoryDetail ivDetail;

    [SerializeField]
    private Text cashText;

    [SerializeField]
    private Text coinsText;

    [SerializeField]
    private GameObject menuPanel;

    [SerializeField]
    private GameObject storePanel;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        updateDollarsText();
    }

    /// <summary>
    /// Public so that other code can refresh the labels through Instance; each call reads both
    /// totals anew.
    /// </summary>
    public void updateDollarsText()
    {
        cashText.text = mainMenuManager.GetTotalCashCount().ToString();
        coinsText.text = mainMenuManager.GetTotalCoinsCount().ToString();
        Debug.Log("Cash :" + cashText.text + "  Coins :" + coinsText.text);
    }

    public void OnStoreButtonClick()
    {
        menuPanel.SetActive(false);
        storePanel.SetActive(true);
    }

    public void OnBackToMainMenu()
    {
        storePanel.SetActive(false);
        menuPanel.SetActive(true);
    }
}
