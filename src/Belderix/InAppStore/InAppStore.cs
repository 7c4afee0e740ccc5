/*
 * Builds the in-app store UI on Start by creating one InAppItem for each configured ItemData. Each
 * copy is placed under the canvas of the RewardGroup whose type matches the item's reward type.
 * Items with no matching group are skipped after a log line. The back button returns to the main
 * menu through MainMenuController when one exists, and the exit button hides this object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.InAppStore
{
    [System.Serializable]
    public class ItemData
    {
        public string title;
        public string sku;
        public float defaultPrice;
        public int reward;
        public TypeOfReward typeOfReward;
        public Sprite rewardSprite;


    }
    [System.Serializable]
    public class RewardGroup
    {
        [SerializeField]
        string name;
        public TypeOfReward type;
        public GameObject canvasParent;
    }

    public class InAppStore : MonoBehaviour
    {

        [SerializeField]
        InAppItem itemPrefab;

        [SerializeField]
        List<RewardGroup> rewardGroups;
        [SerializeField]
        List<ItemData> items;

        List<InAppItem> uiItems = new List<InAppItem>();

        void Start()
        {
            CreatItem();
        }

        void CreatItem()
        {
            for (int i = 0; i < items.Count; i++)
            {
                // When several groups share a type, the first one in the list wins.
                var rewardGroup = getRewardGroup(items[i].typeOfReward);

                if (rewardGroup != null)
                {
                    GameObject item = Instantiate(itemPrefab.gameObject, rewardGroup.canvasParent.transform);
                    item.transform.localScale = Vector3.one;
                    // The index counts every configured item, including skipped ones, so the
                    // fourth item of type Cash is named "Cash_3".
                    item.name = rewardGroup.type.ToString() + "_" + i;
                    item.GetComponent<InAppItem>().myData = items[i];
                    // The copy is activated before SetValue runs, so it shows even if the prefab
                    // itself is inactive.
                    item.SetActive(true);
                    item.GetComponent<InAppItem>().SetValue();
                }
            }
        }

        RewardGroup getRewardGroup(TypeOfReward type)
        {
            foreach (var item in rewardGroups)
            {
                if (item.type == type)
                {
                    return item;
                }
            }
            print("add item Group ");
            return null;
        }

        public void OnBackButtonClick()
        {
            if (MainMenuController.Instance)
            {
                MainMenuController.Instance.OnBackToMainMenu();
            }

        }
        public void OnExitButtonClick()
        {
            this.gameObject.SetActive(false);
        }
    }
}
