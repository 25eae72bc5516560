/*
 * Holds one character master row after conversion, with typed ids, enums and zero-based rarity in
 * place of the raw strings and ints. MasterDeserializer builds these and the character holders
 * return them.
 */
using SolteRex;

namespace Galvezo
{
    public class CharacterMasterSetting
    {
        public string id;
        public MessageId nameId;
        public MessageId descriptionId;
        public IconID iconId;
        /// <summary>
        /// Zero-based: a rarity of 1 in the data is stored as (CharacterRarity)0.
        /// </summary>
        public CharacterRarity rarity;
        public NenAttribute nenType;
        public JankenAttribute jankenAttribute;
        public NormalAttackID normalAttackSkillId;
        public SkillID specialAttackSkillId;
        public SkillID flickSkillId;
        public SkillID changingAttackSkillId;
        public string finishId;
        public MasteryId masteryId;
        public GokuiId gokui1Id;
        public GokuiPoint gokuiPoint1;
        public GokuiId gokui2Id;
        public GokuiPoint gokuiPoint2;
        public GokuiId gokui3Id;
        public GokuiPoint gokuiPoint3;
        public string affiliatedPersonId;
        public string affiliatedGroup1Id;
        public string affiliatedGroup2Id;
        public string affiliatedGroup3Id;
        public string voiceId;
        public string statusId;
        /// <summary>
        /// SettingHolderBundle.GetOrDefaultAppearance(string) follows this id to the appearance
        /// holder.
        /// </summary>
        public AppearanceId appearanceId;
    }
}
