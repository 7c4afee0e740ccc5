/*
 * Shows the level-start briefing. Each time the object is enabled, it slides the pop-up in, picks
 * a random kill target and pushes it to GameController and the kill counter. StartMission slides
 * the pop-up away and hides the object half a second later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.UI
{
    public class StartMessage : MonoBehaviour
    {
        [SerializeField]
        private GameObject _PopUp;

        [SerializeField]
        private Text description;
        private int randomEnemy;

        private void OnEnable()
        {
            if (_PopUp == null)
                _PopUp = gameObject;

            LeanTween.move(_PopUp.GetComponent<RectTransform>(), new Vector3(0f, 0f, 0f), 0.25f).setEase(LeanTweenType.easeInOutBack);

            Message();
        }

        private void Message()
        {
            // Integer Random.Range excludes the upper bound, so the target is 5 to 9 enemies.
            randomEnemy = Random.Range(5, 10);

            description.text = "Kill :" + randomEnemy + "  Enemy " + "\n" + " It is the survival of the fittest situation where you have to gun down all the passengers landed along, before they take on you. Make sure you are the last man standing to win the game!";
            GameController.Instance.maxLevelEnemies = randomEnemy;
            GameController.Instance.uiController.ShowKillCount(0, randomEnemy);
        }

        public void StartMission()
        {
            LeanTween.move(_PopUp.GetComponent<RectTransform>(), new Vector3(0f, 800f, 0f), 0.25f).setEase(LeanTweenType.easeInOutBack);
            // Closes after 0.5 s, once the 0.25 s slide has finished.
            Invoke("Close", 0.5f);
        }

        private void Close()
        {
            CancelInvoke("Close");
            gameObject.SetActive(false);
        }
    }
}
