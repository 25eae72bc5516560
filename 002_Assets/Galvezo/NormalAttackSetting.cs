/*
 * Holds the skills that make up a character's normal attack, in record order.
 */
using SolteRex;
using System.Collections.Generic;

namespace Galvezo
{
    /// <summary>
    /// キャラ固有技設定
    /// </summary>
    public class NormalAttackSetting
    {
        public NormalAttackID id;
        public List<SkillID> skills;
    }
}
