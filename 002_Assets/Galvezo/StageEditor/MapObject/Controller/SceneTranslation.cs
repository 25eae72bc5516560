/*
 * Exports a scene-transition role with the target scene name as its parameter. The name is passed
 * through unchecked, so a null or empty value is exported as is.
 */
using System.Collections.Generic;
using Galvezo.StageEditor.MapObject.Model;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class SceneTranslation : RoleBase
    {
        [SerializeField]
        private string sceneName;
        public override object Boxing()
        {
            var parameterDictionary = new Dictionary<string, object>();
            parameterDictionary["sceneName"] = sceneName;
            var dic = BaseData(GetId(), MapRoleType.SceneTranslation);
            dic["parameter"] = parameterDictionary;
            return dic;
        }
    }
}
