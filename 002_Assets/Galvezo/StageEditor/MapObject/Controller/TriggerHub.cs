/*
 * A role with no settings of its own: Boxing exports an empty parameter map under the hub role
 * type, and BoxingTransitions binds its listener to the id followed by '/trigger-hub', so the hub
 * appears in the output only through its trigger targets.
 */
namespace Galvezo.StageEditor.MapObject.Controller
{
    using System.Collections.Generic;
    using SolteRex.Action;
    /// <summary>
    /// TriggerHub
    /// </summary>
    public class TriggerHub : TriggerRoleBase
    {
        /// <summary>
        ///　TriggerHubのイベント名
        /// </summary>
        private const string eventName = "/trigger-hub";

        /// <summary>
        /// JSONに変換
        /// </summary>
        public override object Boxing()
        {
            // Left empty so that the 'parameter' key still exists, as it does for every other
            // role.
            var param = new Dictionary<string, object>();

            var result = this.BaseData(this.GetId(), MapRoleType.triggerHub);
            result["parameter"] = param;

            return result;
        }

        /// <summary>
        /// Transitions部分にあたるJSONに変換
        /// </summary>
        public override List<object> BoxingTransitions()
        {
            return new List<object>
            {
                eventListener.Boxing(this.GetId() + eventName)
            };
        }
    }
}
