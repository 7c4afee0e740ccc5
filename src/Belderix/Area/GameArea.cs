/*
 * Switches the active enemy-wave handler when the player enters a trigger zone. The zone's own
 * handler replaces the one registered on GameController and inherits whether waves were running.
 * The mission handler's default pickups are shown exactly when waves end up off.
 */
using Belderix.Waves;
using UnityEngine;

namespace Belderix.Area
{
    public class GameArea : MonoBehaviour
    {
        [SerializeField]
        private WavesHandler handler;

        private bool isActive;

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject == GameController.Instance.fpsPlayer)
            {
                OnTriggerEnterAction();
            }
        }

        public void OnTriggerEnterAction()
        {
            // Zones without a handler of their own leave waves, pickups and the registration
            // unchanged.
            if (handler)
            {
                WavesHandler h = GameController.Instance.wavesHandler;
                if (h != null)
                {
                    // Read before the previous handler is disabled, so waves that were running
                    // there keep running here, and paused waves stay paused.
                    isActive = h.gameObject.activeSelf;
                    h.gameObject.SetActive(false);
                }
                else
                {
                    isActive = true;
                    if (GameController.Instance.missionHandler)
                    {
                        isActive = !GameController.Instance.missionHandler.hasMission;
                    }
                }
                handler.gameObject.SetActive(isActive);
                GameController.Instance.wavesHandler = handler;
                if (GameController.Instance.missionHandler)
                {
                    GameController.Instance.missionHandler.DefaultPickUps(!isActive);
                }
                print("I am here");
            }
        }
    }
}
