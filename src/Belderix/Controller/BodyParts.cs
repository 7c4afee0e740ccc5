using UnityEngine;
#pragma warning disable 0414
#pragma warning disable 0109
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0105

namespace Belderix.Controller
{
    #region Body Parts
    /// <summary>
    /// Ordered differently from Belderix.AI.BodyPart: here Body is 2 and Legs 3, while there Leg is
    /// 2 and Body 3.
    /// </summary>
    public enum BodyParts
    {
        None,
        Head,
        Body,
        Legs        
    }
    #endregion
}
