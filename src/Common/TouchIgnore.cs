/*
 * Makes a Button's graphic reject every raycast, so touches pass through to whatever lies beneath
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Common {
    [RequireComponent(typeof(Button))]
    public class TouchIgnore : MonoBehaviour, ICanvasRaycastFilter {

        public bool IsRaycastLocationValid(Vector2 screenPoint,Camera eventCamera) {
            return false;
        }
    }
}
