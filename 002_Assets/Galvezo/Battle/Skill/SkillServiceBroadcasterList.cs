/*
 * A broadcaster list keyed by service instance ID; it adds nothing to the base list's behavior.
 */
using SolteRex;
using UniRx;

namespace Galvezo.Battle.Skill
{
    //サービスのブロードキャスターを用いたブロードキャスターイベントリスト
    public class ServiceBroadcasterList : Galvezo.Battle.BroadcasterList<SkillServiceInstanceID, Broadcaster>
    {
        public ServiceBroadcasterList() : base() {}
        
        public override void Clear()
        {
            base.Clear();
        }
    }
}
