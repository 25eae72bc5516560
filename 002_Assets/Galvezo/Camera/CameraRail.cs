/*
 * Builds a two-segment cubic Bezier rail from seven scene objects: start to connect, then connect
 * to end, each shaped by two handles. GetPoint samples the rail by ratio. InitialRatio gives the
 * share of the rail's length taken by the first segment, which is where the connect point lies.
 * Point positions are read in world space in Awake, so moving the objects afterwards does not
 * change the rail. In edit mode the gizmo draws both segments once every reference is assigned.
 */
using UnityEngine;

namespace Galvezo.Camera
{
    public class CameraRail : MonoBehaviour
    {
        [SerializeField]
        private GameObject startPoint;
        [SerializeField]
        private GameObject startPointHandle;
        [SerializeField]
        private GameObject connectPoint;
        [SerializeField]
        private GameObject connectToStartHandle;
        [SerializeField]
        private GameObject connectToEndHandle;
        [SerializeField]
        private GameObject endPoint;
        [SerializeField]
        private GameObject endPointHandle;

        private LTBezierPath path;
        private LTBezierPath startToConnectPath;

        /// <summary>
        /// Returns the end point's local position, not the world position used for the path.
        /// </summary>
        public Vector3 InitialPoint
        {
            get { return endPoint.transform.localPosition; }
        }

        public float InitialRatio
        {
            // Length of the first segment over the whole rail; for example 4 over 10 gives 0.4.
            get { return startToConnectPath.distance / path.distance; }
        }

        public float minViewPointY = 1.8f;
        public float maxViewPointY = 2.2f;

        private void Awake()
        {
            // LeanTween reads each group of four as start, end-side handle, start-side handle,
            // end, which is why the handles appear in this order.
            path = new LTBezierPath(new Vector3[] {
                startPoint.transform.position,
                connectToStartHandle.transform.position,
                startPointHandle.transform.position,
                connectPoint.transform.position,
                connectPoint.transform.position,
                endPointHandle.transform.position,
                connectToEndHandle.transform.position,
                endPoint.transform.position
            });

            // The first segment alone, kept only to measure its length for InitialRatio.
            startToConnectPath = new LTBezierPath(new Vector3[] {
                startPoint.transform.position,
                connectToStartHandle.transform.position,
                startPointHandle.transform.position,
                connectPoint.transform.position
            });
        }

        /// <summary>
        /// Ratio runs from 0 at the start point to 1 at the end point.
        /// </summary>
        public Vector3 GetPoint(float ratio)
        {
            return path.point(ratio);
        }

        private void OnDrawGizmos()
        {
            // Runs only outside play mode, and any unassigned point skips drawing entirely.
            if (!Application.isPlaying)
            {
                if (startPoint == null || startPointHandle == null || connectPoint == null || connectToStartHandle == null || connectToEndHandle == null || endPoint == null || endPointHandle == null)
                {                    
                    return;
                }
                // The drawing call takes handles in start-then-end order, unlike the path
                // constructor in Awake.
                LeanTween.drawBezierPath(startPoint.transform.position, startPointHandle.transform.position, connectToStartHandle.transform.position, connectPoint.transform.position, 0, null);
                LeanTween.drawBezierPath(connectPoint.transform.position, connectToEndHandle.transform.position, endPointHandle.transform.position, endPoint.transform.position, 0, null);
            }
        }
    }
}
