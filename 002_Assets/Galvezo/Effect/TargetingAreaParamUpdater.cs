/*
 * Copies its serialized alpha and scale into the TargetingArea on the same GameObject every
 * Update, overriding other writers. The area's LateUpdate applies them later in the same frame.
 */
using UnityEngine;

namespace Galvezo.Effect
{
    public class TargetingAreaParamUpdater : MonoBehaviour
    {
        [SerializeField]
        private float alpha;
        [SerializeField]
        private float scale;
        TargetingArea myTargetArea;
        private void Start()
        {
            myTargetArea = GetComponent<TargetingArea>();
        }
        void Update()
        {
            myTargetArea.Scale = scale;
            myTargetArea.Alpha = alpha;
        }
    }

}
