/*
 * Reads one enemy master record from JSON with JsonHelper and converts its string fields into the
 * typed values of EnemyMasterSetting.
 */
using SolteRex;
using System;

namespace Galvezo.Generic.Enemy
{
    internal class MasterDeserializer : IDeserializer<EnemyMasterSetting>
    {
        [Serializable]
        private struct EnemyMaster
        {
            public string id;
            public string nameId;
            public string secondNameId;
            public float movingSpeed;
            public string nenType;
            public string jankenAttribute;
            public string identificationFriendOrFoe;
            public string enemyAppearanceId;
            public string characterVoiceId;
            public string aiGroupId;
            public bool pushOut;
        }

        public MasterDeserializer() { }

        public EnemyMasterSetting Deserialize(string text)
        {
            // Only the first element of the parsed array is used. Further elements are ignored,
            // and an empty array makes the indexer throw.
            var e = JsonHelper.FromJson<EnemyMaster>(text)[0];
            // id, movingSpeed and pushOut are copied as read. The other fields go through
            // Generic.Deserializer converters, with enemyAppearanceId becoming appearanceId and
            // characterVoiceId becoming voiceId.
            return new EnemyMasterSetting()
            {
                id = e.id,
                nameId = Deserializer.ToString(e.nameId),
                secondNameId = Deserializer.ToString(e.secondNameId),
                movingSpeed = e.movingSpeed,
                nenType = Deserializer.ToNen(e.nenType),
                jankenAttribute = Deserializer.ToJanken(e.jankenAttribute),
                identification = Deserializer.ToIdentification(e.identificationFriendOrFoe),
                voiceId = Deserializer.ToString(e.characterVoiceId),
                appearanceId = Deserializer.ToAppearanceId(e.enemyAppearanceId),
                aiGroupId = Deserializer.ToAiGroupId(e.aiGroupId),
                pushOut = e.pushOut,
            };
        }
    }
}
