/*
 * Converts a JSON array of character master rows into a dictionary of CharacterMasterSetting keyed
 * by each row's id. JsonHelper.FromJson first fills an array of the private MasterSetting struct,
 * which holds the raw strings and ints. Each element is then mapped field by field onto a new
 * CharacterMasterSetting. Raw values are wrapped in typed ids or converted to enums through the
 * Deserializer helpers. MasterSettingHolder supplies this deserializer to its base holder, which
 * supplies the text.
 */
using System.Collections.Generic;
using SolteRex;

namespace Galvezo.Generic.Character
{
    internal class MasterDeserializer : IDeserializer<Dictionary<string, CharacterMasterSetting>>
    {
        /// <summary>
        /// Raw row shape handed to JsonHelper.FromJson: public fields on a [Serializable] struct,
        /// with rarity still the one-based int from the data and names still plain strings.
        /// </summary>
        [System.Serializable]
        private struct MasterSetting
        {
            public string id;
            public string nameId;
            public string descriptionId;
            public string icon;
            public int rarity;
            public string nenType;
            public string jankenAttribute;
            public string normalAttackSkillId;
            public string specialAttackSkillId;
            public string flickSkillId;
            public string changingAttackSkillId;
            public string finishId;
            public string masteryId;
            public string gokui1Id;
            public int gokui1Point;
            public string gokui2Id;
            public int gokui2Point;
            public string gokui3Id;
            public int gokui3Point;
            public string affiliatedPersonId;
            public string affiliatedGroup1Id;
            public string affiliatedGroup2Id;
            public string affiliatedGroup3Id;
            public string characterVoiceId;
            public string characterStatusId;
            public string characterAppearanceId;
        }

        /// <summary>
        /// The dictionary is presized to the row count. A row whose id repeats an earlier one
        /// replaces it, because the loop assigns through the indexer rather than Add. An empty
        /// array gives an empty dictionary.
        /// </summary>
        public Dictionary<string, CharacterMasterSetting> Deserialize(string text)
        {
            var data = JsonHelper.FromJson<MasterSetting>(text);
            var dictionary = new Dictionary<string, CharacterMasterSetting>(data.Length);
            for (var i = 0; i < data.Length; i++)
            {
                var info = new CharacterMasterSetting();
                // A null id becomes the empty string here, so the dictionary never receives a null
                // key, which Dictionary would reject.
                var key = Deserializer.ToString(data[i].id);
                info.id = key;
                info.nameId = new MessageId(data[i].nameId);
                info.descriptionId = new MessageId(data[i].descriptionId);
                info.iconId = new IconID(data[i].icon);
                // data[i].rarity is an int, so the int overload is chosen and the value is shifted
                // down by one: rarity 3 in the data becomes (CharacterRarity)2.
                info.rarity = Deserializer.ToCharacterRarity(data[i].rarity);
                // Unrecognised text yields NenAttribute.Unknown here and JankenAttribute.None on
                // the next line, rather than an exception.
                info.nenType = Deserializer.ToNen(data[i].nenType);
                info.jankenAttribute = Deserializer.ToJanken(data[i].jankenAttribute);
                info.normalAttackSkillId = new NormalAttackID(data[i].normalAttackSkillId);
                info.specialAttackSkillId = new SkillID(data[i].specialAttackSkillId);
                info.flickSkillId = new SkillID(data[i].flickSkillId);
                info.changingAttackSkillId = new SkillID(data[i].changingAttackSkillId);
                // finishId, the affiliated ids, voiceId and statusId are copied as raw strings
                // without Deserializer.ToString, so a null in the data stays null on the setting.
                info.finishId = data[i].finishId;
                info.masteryId = new MasteryId(data[i].masteryId);
                info.gokui1Id = new GokuiId(data[i].gokui1Id);
                info.gokuiPoint1 = new GokuiPoint(data[i].gokui1Point);
                info.gokui2Id = new GokuiId(data[i].gokui2Id);
                info.gokuiPoint2 = new GokuiPoint(data[i].gokui2Point);
                info.gokui3Id = new GokuiId(data[i].gokui3Id);
                info.gokuiPoint3 = new GokuiPoint(data[i].gokui3Point);
                info.affiliatedPersonId = data[i].affiliatedPersonId;
                info.affiliatedGroup1Id = data[i].affiliatedGroup1Id;
                info.affiliatedGroup2Id = data[i].affiliatedGroup2Id;
                info.affiliatedGroup3Id = data[i].affiliatedGroup3Id;
                info.voiceId = data[i].characterVoiceId;
                info.statusId = data[i].characterStatusId;
                info.appearanceId = new AppearanceId(data[i].characterAppearanceId);
                // Indexer assignment means the last row with a given id wins.
                dictionary[key] = info;
            }
            return dictionary;
        }
    }
}
