/*
 * Groups resource lists by kind; Ais maps a string key to lists of AiGroupId. Every collection is
 * null in a default StageResource.
 */
using System.Collections.Generic;

namespace Galvezo.Scene.Action
{
    public struct StageResource
    {
        public Dictionary<string, List<SolteRex.Action.AiGroupId>> Ais;
        public List<string> Enemies;
        public List<string> Obstacles;
        public List<SolteRex.SkillID> Skills;
        public List<SolteRex.BattleSkitId> Skits;
    }
}
