using UnityEngine;

namespace Belderix.Waves
{
    /// <summary>
    /// Root of a wave: its children are the wave's enemies, which run while this object is active.
    /// GameArea and MissionHandler switch it on and off.
    /// </summary>
    public class WavesHandler : MonoBehaviour
    {
    }
}
