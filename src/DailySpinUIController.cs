/*
 * Runs a daily spin-wheel panel. On enable, the play button is enabled when a free daily spin or
 * stored spins exist. A press starts either a free spin or a paid spin costing 200 cash through
 * refBonus.ChoiceRandom. spinComplete takes the chosen reward: when val is true it uses up either
 * the daily spin or one stored spin, then re-enables the buttons and shows the reward popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailySpinUIController : MonoBehaviour
{
    public DailyBonusController refBonus;
    public Button playBtn;
    public Button buyspinBtn;
    public GameObject rewardPanel;
    private DailySpinManager manager;
    public Text rewardText;
    /// <summary>
    /// Cached count of stored spins, read on enable and after each stored spin is used;
    /// spinComplete checks it to choose between the daily spin and a stored spin.
    /// </summary>
    private int spinsAvailable;

    private void Awake()
    {
        manager = FindObjectOfType<DailySpinManager>();
    }

    private void OnEnable()
    {
        spinsAvailable = MainMenuController.Instance.mainMenuManager.GetTotalSpins();
        if (manager.isSpinAvailable || spinsAvailable > 0)
        {
            playBtn.interactable = true;
        }
        else
        {
            playBtn.interactable = false;
        }
        // Buy spin stays pressable even with no cash, because the cash check only happens on
        // press.
        buyspinBtn.interactable = true;
    }

    private void OnDisable()
    {
       
    }

    public void ButtonPressed(string action)
    {
        switch (action)
        {
            case "buySpin":
                checkAndSpin();
                break;

            case "Play":
                // Both buttons are locked during the spin so a second spin cannot start before
                // spinComplete unlocks them.
                playBtn.interactable = false;
                buyspinBtn.interactable = false;
                refBonus.ChoiceRandom(true);
                break;

            case "Exit":
                gameObject.SetActive(false);
                break;
        }
    }

    private void checkAndSpin()
    {
        // With under 200 cash the store opens instead, and nothing is deducted.
        if (MainMenuController.Instance.mainMenuManager.GetTotalCashCount() >= 200)
        {
            refBonus.ChoiceRandom(false);
            buyspinBtn.interactable = false;
            playBtn.interactable = false;
            MainMenuController.Instance.mainMenuManager.consumeCash(200);
            MainMenuController.Instance.updateDollarsText();
        }
        else
            MainMenuController.Instance.OnStoreButtonClick();
    }

    public void spinComplete(int choice,bool val = true)
    {
        if(val)
        {
            // Stored spins are used before the daily spin. For example, with 1 stored spin that
            // spin is consumed and the count refreshes to 0, so the next play uses the daily spin.
            if (spinsAvailable <= 0)
                manager.UpdateNextDay();
            else
            {
                MainMenuController.Instance.mainMenuManager.consumeSpin();
                spinsAvailable = MainMenuController.Instance.mainMenuManager.GetTotalSpins();
            }
        }

        // Play is unlocked again only while the daily spin remains; stored spins alone do not
        // unlock it until the next OnEnable.
        if (manager.isSpinAvailable)
            playBtn.interactable = true;
        
            buyspinBtn.interactable = true;

        showRewardPopUp(choice);
    }

    void showRewardPopUp(int id)
    {
        // Ids outside 1 to 6 grant nothing and leave the previous rewardText, but the panel still
        // opens.
        switch (id)
        {
            case 1:
                print("Cash :" + 100);
                rewardText.text = "you have got 100 cash";
                MainMenuController.Instance.mainMenuManager.addCash(100);
                MainMenuController.Instance.updateDollarsText();

                break;
            case 2:
                print("Bomb :" + 1);
                rewardText.text = "You have got 1 (One) Time Bomb";
                MainMenuController.Instance.ivDetail.getCurrentDetail(Belderix.Generic.InventoryType.Bomb).amount++;
                break;
            case 3:
                print("Grenade :" + 1);
                rewardText.text = "You have got 1 (One) Explosive Grenade";
                MainMenuController.Instance.ivDetail.getCurrentDetail(Belderix.Generic.InventoryType.HE_Grenade).amount++;
                break;
            case 4:
                print("Energy Drink :" + 20);
                rewardText.text = "You have got 1 (One) Energy Drink";
                // Cases 4 to 6 add 20 units, while the text says one item.
                MainMenuController.Instance.ivDetail.getCurrentDetail(Belderix.Generic.InventoryType.Drinks).amount += 20;
                break;
            case 5:
                print("Shield :" + 20);
                rewardText.text = "You have got 1 (One) Armor Shield";
                MainMenuController.Instance.ivDetail.getCurrentDetail(Belderix.Generic.InventoryType.Shield).amount += 20;
                break;
            case 6:
                print("Energy Drink :" + 20);
                rewardText.text = "You have got 1 (One) Health kit";
                MainMenuController.Instance.ivDetail.getCurrentDetail(Belderix.Generic.InventoryType.Health).amount += 20;
                break;
        }

        if (AdsManager.Instance)
        {

            AdsManager.Instance.SetEvent("Spin the Wheel :" + rewardText.text);
        }
        rewardPanel.SetActive(true);
    }

    public void rewardOK()
    {
        rewardPanel.SetActive(false);
    }
}
