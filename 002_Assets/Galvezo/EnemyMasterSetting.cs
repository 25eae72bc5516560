/*
 * Holds one enemy's master data, with ids and attributes already converted into typed values. Its
 * appearanceId and aiGroupId link it to the appearance and skill data.
 */
using SolteRex;
using SolteRex.Action;

namespace Galvezo
{
    public class EnemyMasterSetting
    {
        public string id;
        public string nameId;
        public string secondNameId;
        public float movingSpeed;
        public AppearanceId appearanceId;
        public string voiceId;
        public NenAttribute nenType;
        public JankenAttribute jankenAttribute;
        public IdentificationFriendOrFoe identification;
        public AiGroupId aiGroupId;
        public bool pushOut;
    }
}
