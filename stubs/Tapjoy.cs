// Stand-in for the game's Tapjoy offerwall controller (the Tapjoy SDK's content placements): not
// the SDK; it shows nothing, it logs the content it is asked to show: "Tapjoy content: <placement>".
using UnityEngine;

namespace Tapjoy
{
    public class TapJoy_Controller : MonoBehaviour
    {
        public void Call_Content(string placement)
        {
            Debug.Log("Tapjoy content: " + placement);
        }
    }
}
