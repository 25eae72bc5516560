/*
 * Exports a quest-clear role as the common BaseData dictionary alone, with no parameter entry.
 */
using Galvezo.StageEditor.MapObject.Model;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class QuestClear : RoleBase
    {
        public override object Boxing()
        {
            var dic = BaseData(GetId(), MapRoleType.Quest_Clear);
            return dic;
        }
    }
}
