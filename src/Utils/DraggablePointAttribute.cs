using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>
    /// Marks a point, relative to its object, that can be dragged in the scene view.
    /// </summary>
    public class DraggablePointAttribute : PropertyAttribute
    {
        public DraggablePointAttribute(bool snap = false, float snapStep = 0f)
        {
            Snap = snap;
            SnapStep = snapStep;
        }

        /// <summary>
        /// Whether dragging moves the point in steps of SnapStep.
        /// </summary>
        public bool Snap { get; private set; }

        public float SnapStep { get; private set; }
    }
}
