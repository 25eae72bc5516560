/*
 * Lets the follow camera be previewed and tuned in the editor, because the class runs in edit
 * mode. Start aims CameraFollow at the scene object named "StartPlayerSpawner" when one exists.
 * After that, every Update snaps the camera through CameraFollow.UpdateInEditMode. Boxing packs
 * the follow settings into nested string-keyed dictionaries. It stores the offset vector as
 * {"position": [x, y, z]}.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.Camera
{
    //エディタ上でカメラをいじる用 初期位置を設定したりする 
    [ExecuteInEditMode, RequireComponent(typeof(CameraFollow)), RequireComponent(typeof(UnityEngine.Camera))]
    public class CameraEditor : MonoBehaviour
    {
        CameraFollow cameraFollow;
        // Use this for initialization
        void Start()
        {
            cameraFollow = GetComponent<CameraFollow>();
            var objSpawner = GameObject.Find("StartPlayerSpawner");

            if (objSpawner != null)
            {
                cameraFollow.SetTarget(objSpawner.transform);
            }
        }

        // Update is called once per frame
        void Update()
        {
            cameraFollow.UpdateInEditMode();
        }

        public object Boxing()
        {
            // Boxing may be called before Start has run, so the component is fetched here when the
            // field is still empty.
            if (cameraFollow == null)
            {
                cameraFollow = GetComponent<CameraFollow>();
            }

            return new Dictionary<string, object>
            {
                {"smoothing", cameraFollow.smoothing },
                {"fieldOfView",  cameraFollow.fieldOfView },
                {"horizontalAngle", cameraFollow.horizontalAngle },
                {"verticalAngle", cameraFollow.verticalAngle },
                {"distance", cameraFollow.distance },
                {"offsetPosition", ConvertObject(cameraFollow.offsetPosition)}
            };
        }

        /// <summary>
        /// Wraps a vector as a one-entry dictionary holding a three-float list; for example (0, 2,
        /// 0) becomes {"position": [0, 2, 0]}.
        /// </summary>
        private object ConvertObject(Vector3 vec)
        {
            return new Dictionary<string, object>
            {
                {"position", new List<float> {vec.x, vec.y, vec.z} },
            };
        }
    }
}
