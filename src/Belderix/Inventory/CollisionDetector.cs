/*
 * Shows or hides the action buttons of key, pickup and bomb objects as this object's trigger
 * touches them, picking the handler by the other object's layer. Enter and exit share one path,
 * CollisionAction, and differ only by a flag that becomes the show or hide argument. On entry it
 * also calls the sprint button handler while sprint is held.
 */
using Belderix.Bomb;
using UnityEngine;


namespace Belderix.Inventory
{
    
    public class CollisionDetector : MonoBehaviour
    {

        /// <summary>
        /// These four fields keep only the component found on the latest trigger of their layer.
        /// Each call overwrites one of them, and a lookup that finds nothing stores null.
        /// </summary>
        private                  PickUpItem   pickUpScript;
        private                  KeySystem    keySystem;
        private                  BombPlantingPoint bombPoint;
        private                  PlantedBombBehaviour enemyBomb;
        private void OnTriggerEnter(Collider col) {
            if (col.gameObject !=null) {
                CollisionAction(col.gameObject, true);
            }
        }

        private void OnTriggerExit(Collider col) {
            if (col.gameObject !=null) {
                CollisionAction(col.gameObject, false);
            }
        }


        void CollisionAction(GameObject actionObject, bool action) {
            print ("trigger"+actionObject.layer);

            // Only entry, never exit, calls the sprint button handler, and only while sprint is
            // held.
            if (action && GameController.Instance.inputControl.sprintHold) {
                GameController.Instance.uiController.OnSprintButtonClick ();
            }
           
            switch (actionObject.layer) {
                case 31:
                    keySystem = actionObject.GetComponent<KeySystem> ();
                    if (keySystem) {
                        keySystem.ShowButton (action);
                    } else if (actionObject.name == "Pool") {
                        GameController.Instance.OnGameFailed ();

                    }
                    break;
                case 30:
                    pickUpScript = actionObject.GetComponent<PickUpItem> ();
                    if (pickUpScript) {
                        pickUpScript.PickUpItemUI (action);
                    }
                    break;
                case 29: // Bombing layer
                    bombPoint = actionObject.GetComponent<BombPlantingPoint> ();
                    if (bombPoint) {
                        bombPoint.ShowButton (action);
                    } else {
                        enemyBomb = actionObject.GetComponent<PlantedBombBehaviour>();
                        if (enemyBomb) {
                            enemyBomb.ShowButton (action);
                        }
                    }
                    break;
                default:
                    print ("Default");
                    break;
            }
        }
    }
}
