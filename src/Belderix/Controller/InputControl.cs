using UnityEngine;

namespace Belderix.Controller
{
    /// <summary>
    /// Player input state shared by the HUD and the triggers; sprintHold is on while sprint is held.
    /// </summary>
    public class InputControl : MonoBehaviour
    {
        public bool sprintHold;
    }
}
