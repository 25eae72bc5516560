/*
 * Battle quest detail window that adds team selection. Setup loads the player's teams and
 * preselects the index saved on the client, while OnClose stores the chosen index and aborts a
 * team request that is still pending.
 */
using Galvezo.Api;
using Galvezo.Network.Rpc;
using Galvezo.Utility;

namespace Galvezo.UI.QuestSelect
{
    public class BattleQuestDetailWindow : QuestDetailWindow
    {
        [UnityEngine.SerializeField]
        private QuestTeamSelect teamSelect;

        /// <summary>
        /// Handle of the in-flight GetTeams request, or null when none is pending.
        /// </summary>
        private int? requestHash;

        public override void OnClose()
        {
            // A negative index means no team is selected, so the saved value is left unchanged.
            if (teamSelect.SelectTeamIndex >= 0)
            {
                ClientSaveData.SetInt(ClientSaveDataKey.UseTeamIndex, teamSelect.SelectTeamIndex);
            }

            if (requestHash != null)
            {
                Requester.AbortRequest(requestHash.Value);
            }

            base.OnClose();
        }

        public override void Setup(QuestMasterSetting setting)
        {
            if (!SetupInternal(setting))
            {
                return;
            }

            requestHash = Requester.Send(new GetTeamsRequest(), (GetTeamsResponse res) =>
            {
                // Cleared first, so a later OnClose does not abort a request that has already
                // finished.
                requestHash = null;

                var selectTeamIndex = ClientSaveData.GetInt(ClientSaveDataKey.UseTeamIndex);
                teamSelect.Setup(selectTeamIndex, res.response.Teams);
            });
        }
    }
}
