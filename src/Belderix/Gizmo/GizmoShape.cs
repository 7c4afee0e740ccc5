/*
 * Two gizmo shapes: Cube, the zero default, and Sphere one.
 */
#pragma warning disable 0109
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0105

namespace Belderix.Gizmo
{
    #region Gizmo Shape
    public enum GizmoShape { Cube, Sphere}
    #endregion
}
