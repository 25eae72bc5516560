/*
 * Exports a recovery role as the common BaseData dictionary alone, with no parameter entry.
 */
using Galvezo.StageEditor.MapObject.Model;
using SolteRex.Action;
using UnityEngine;

namespace Galvezo.StageEditor.MapObject.Controller
{
    public class Recovery : RoleBase
    {
        public override object Boxing()
        {
            var dic = BaseData(GetId(), MapRoleType.Recovery);
            return dic;
        }
    }
}
