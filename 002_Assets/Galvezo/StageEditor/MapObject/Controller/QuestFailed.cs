/*
 * Exports a quest-failed role as the common BaseData dictionary alone, adding no parameter entry.
 */
using Galvezo.StageEditor.MapObject.Model;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class QuestFailed : RoleBase
    {
        public override object Boxing()
        {
            var dic = BaseData(GetId(), MapRoleType.Quest_Failed);
            return dic;
        }
    }
}
