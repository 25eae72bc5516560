/*
 * Keeps a reactive count of achieved missions, either set directly or recomputed from a mission
 * progress request. A mission counts as achieved when its progress reaches the end point in master
 * data, and missions missing from master data are not counted.
 */
using Galvezo.Api;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using System.Linq;
using UniRx;

namespace Galvezo.Models.Player
{
    public class MissionAchieveCount
    {
        public ReactiveProperty<int> Count { get; private set; }

        public MissionAchieveCount()
        {
            Count = new ReactiveProperty<int>();
        }

        public void UpdateAchieveCount()
        {
            var req = new GetMissionProgressesRequest();
            Requester.Send(req, OnRecieveGetMissionProgressesResult);
        }

        public void SetAchivedCount(int count)
        {
            Count.Value = count;
        }

        private void OnRecieveGetMissionProgressesResult(GetMissionProgressesResponse res)
        {
            // A mission with progress 5 against an end point of 5 counts; 4 of 5 does not.
            Count.Value = res.response.Missions.Where(x => IsComplete(x)).Count();
        }

        private bool IsComplete(Mission mission)
        {
            var masterMission = Singleton<Locator>.Instance.Mission.GetOrDefault(mission.Id);
            return masterMission != null && mission.ProgressCount >= masterMission.condition.endPointOfProgress;
        }
    }
}
