/*
 * Effect quality levels ordered from High at zero to Fastest three.
 */
using UnityEngine;

namespace FxProNS
{
    //Quality level
    public enum EffectsQuality
    {
        High, Normal, Fast, Fastest
    }
}
