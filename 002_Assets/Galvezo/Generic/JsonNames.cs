/*
 * Holds the relative paths of the master JSON files as shared static strings, grouped by game area
 * under the headings above. Most entries name one fixed file. Some areas instead have a "Key"
 * entry holding just the folder prefix and a "Format" entry holding a file name template with a
 * {0} slot, so a caller can build several file names inside the same folder.
 */
namespace Galvezo.Generic
{
    /// <summary>
    /// The fields are static readonly rather than const, so their values are read at run time and
    /// cannot appear where C# requires a compile-time constant, such as attribute arguments or
    /// switch case labels.
    /// </summary>
    public static class JsonNames
    {
        //***************************************************
        // ゲーム全般
        //***************************************************
        public static readonly string General = "general_setting/master_general_settings.json";

        //***************************************************
        // メッセージ
        //***************************************************
        public static readonly string MessageKey = "message/";
        /// <summary>
        /// Template for string.Format: formatting with "1" gives "message/master_messages_1.json".
        /// The result always starts with the MessageKey prefix above.
        /// </summary>
        public static readonly string MessageFormat = "message/master_messages_{0}.json";

        //***************************************************
        // キャラクター
        //***************************************************
        public static readonly string CharacterMaster = "character/master_characters.json";
        /// <summary>
        /// Character data is split across three separate single files (master, status, appearance),
        /// each with its own folder.
        /// </summary>
        public static readonly string CharacterStatus = "character_status/master_character_statuses.json";
        /// <summary>
        /// Unlike enemies, character appearance has no Key/Format pair and is one fixed file.
        /// </summary>
        public static readonly string CharacterAppearance = "character_appearance/master_character_appearances.json";

        //***************************************************
        // エネミー
        //***************************************************
        public static readonly string EnemyMasterKey = "enemy/";
        /// <summary>
        /// Enemy master uses a Key/Format pair, so string.Format(EnemyMasterFormat, "2") gives
        /// "enemy/master_enemies_2.json" under the "enemy/" prefix.
        /// </summary>
        public static readonly string EnemyMasterFormat = "enemy/master_enemies_{0}.json";
        /// <summary>
        /// This prefix is separate from EnemyMasterKey: "enemy_ai/" does not start with "enemy/",
        /// so the two folders never overlap as prefixes.
        /// </summary>
        public static readonly string EnemyAiKey = "enemy_ai/";
        /// <summary>
        /// The template matches the EnemyAiKey prefix, so every name it produces falls inside that
        /// folder.
        /// </summary>
        public static readonly string EnemyAiFormat = "enemy_ai/master_enemy_ais_{0}.json";
        /// <summary>
        /// Enemy appearance is a single fixed file, with no Key/Format pair.
        /// </summary>
        public static readonly string EnemyAppearance = "enemy_appearance/master_enemy_appearances.json";

        //***************************************************
        // カード
        //***************************************************
        public static readonly string SkillCardKey = "skill_card/";
        /// <summary>
        /// Same Key/Format scheme as the other split files: the folder comes from SkillCardKey and
        /// the {0} slot picks the file.
        /// </summary>
        public static readonly string SkillCardFormat = "skill_card/master_skill_cards_{0}.json";
        /// <summary>
        /// The "skill/" prefix differs from "skill_card/" at the fifth character, so neither folder
        /// is a prefix of the other.
        /// </summary>
        public static readonly string SkillKey = "skill/";
        /// <summary>
        /// Paired with SkillKey above, in the same way as the other Format templates.
        /// </summary>
        public static readonly string SkillFormat = "skill/master_skills_{0}.json";

        //***************************************************
        // 絶技
        //***************************************************
        public static readonly string LobbyNpc = "lobby_npc/master_lobby_npcs.json";

        /// <summary>
        /// The enchant entries sit under the same heading as LobbyNpc, with their own Key/Format
        /// pair.
        /// </summary>
        public static readonly string EnchantKey = "enchant/";
        /// <summary>
        /// Like the other Format entries, the {0} slot is filled with string.Format.
        /// </summary>
        public static readonly string EnchantFormat = "enchant/master_enchants_{0}.json";
        /// <summary>
        /// The apply order for enchants is kept in its own single file, separate from the enchant
        /// files it relates to.
        /// </summary>
        public static readonly string EnchantApplyOrder = "enchant_apply_order/master_enchant_apply_orders.json";

        //***************************************************
        // 特技
        //***************************************************
        public static readonly string Mastery = "mastery/master_masteries.json";

        //***************************************************
        // 極意
        //***************************************************
        public static readonly string Gokui = "gokui/master_gokuis.json";

        //***************************************************
        // 通常攻撃
        //***************************************************
        public static readonly string NormalAttack = "normal_attack/master_normal_attacks.json";

        //***************************************************
        // クエスト
        //***************************************************
        public static readonly string QuestMaster       = "quest/master_quests.json";
        /// <summary>
        /// Quest data is spread over several files. The master and schedule files are single files,
        /// while skits use a Key/Format pair.
        /// </summary>
        public static readonly string QuestSchedule     = "quest_schedule/master_quest_schedules.json";
        /// <summary>
        /// The constant name is shorter than the file name; the file lives in "quest_drop_reward/".
        /// </summary>
        public static readonly string QuestDrop         = "quest_drop_reward/master_quest_drop_rewards.json";
        /// <summary>
        /// Per-quest rewards keyed by an iteration count are stored in this file.
        /// </summary>
        public static readonly string QuestIteration    = "quest_iteration_reward/master_quest_iteration_rewards.json";
        /// <summary>
        /// Folder prefix for the skit files built from QuestSkitFormat.
        /// </summary>
        public static readonly string QuestSkitKey      = "quest_skit/";
        /// <summary>
        /// string.Format(QuestSkitFormat, "3") gives "quest_skit/master_quest_skits_3.json".
        /// </summary>
        public static readonly string QuestSkitFormat   = "quest_skit/master_quest_skits_{0}.json";

        //***************************************************
        // バトルスキット
        //***************************************************
        public static readonly string BattleSkitKey = "battle_skit/";
        /// <summary>
        /// Battle skits follow the same Key/Format pattern as quest skits but use their own
        /// "battle_skit/" folder.
        /// </summary>
        public static readonly string BattleSkitFormat = "battle_skit/master_battle_skits_{0}.json";

        //***************************************************
        // ミッション
        //***************************************************
        public static readonly string Mission = "mission/master_missions.json";
        /// <summary>
        /// The campaign file is listed under the mission heading but has its own folder.
        /// </summary>
        public static readonly string Campaign = "campaign/master_campaigns.json";

        //***************************************************
        // キャラクター強化
        //***************************************************
        public static readonly string StrengtheningMaterial = "character_strengthening_material/master_character_strengthening_materials.json";

        //***************************************************
        // 限界突破
        //***************************************************
        public static readonly string LimitBreakMaterial = "character_limit_breaking_material/master_character_limit_breaking_materials.json";
        /// <summary>
        /// The limit break group has four files, each in its own folder; the constant names are
        /// shorter than the folder names.
        /// </summary>
        public static readonly string LimitBreakCost     = "limit_breaking_level_up_cost/master_limit_breaking_level_up_costs.json";
        /// <summary>
        /// Stage data is a separate file from the level-up cost file above.
        /// </summary>
        public static readonly string LimitBreakStage    = "limit_breaking_stage/master_limit_breaking_stages.json";
        /// <summary>
        /// Awaken levels are grouped with limit breaking here, although the folder is named for
        /// characters.
        /// </summary>
        public static readonly string CharacterAwaken    = "character_awaken_level/master_character_awaken_levels.json";

        //***************************************************
        // 必要経験値
        //***************************************************
        public static readonly string CharacterNeedsExp    = "needs_experience_point/master_needs_experience_points.json";
        /// <summary>
        /// Character and skill card experience tables are stored in two separate files.
        /// </summary>
        public static readonly string SkillCardNeedsExp    = "skill_card_needs_experience_point/master_skill_card_needs_experience_points.json";

        //***************************************************
        // 強化経験値
        //***************************************************
        public static readonly string SkillCardAdditionExp = "skill_card_rarity_addition_experience_point/master_skill_card_rarity_addition_experience_points.json";

        //***************************************************
        // ボーナス係数
        //***************************************************
        public static readonly string SkillCardBonusCoefficient = "skill_card_bonus_coefficient/master_skill_card_bonus_coefficients.json";

        //***************************************************
        // キャラクター成長率
        //***************************************************
        public static readonly string CharacterGrowthCoef = "character_growth_coef/master_character_growth_coefs.json";

        //***************************************************
        // 戦力値算出係数
        //***************************************************
        public static readonly string CombatPowerStatusCoef     = "total_combat_power_character_status_coef/master_total_combat_power_character_status_coefs.json";
        /// <summary>
        /// Each combat power coefficient (status, character skill level, card skill level) has its
        /// own file. The spacing in these field declarations has no effect.
        /// </summary>
        public static readonly string CombatPowerCharacterSkillLevelCoef  = "total_combat_power_character_skill_level_coef/master_total_combat_power_character_skill_level_coefs.json";
        /// <summary>
        /// This is the card counterpart of the character skill level coefficient file above.
        /// </summary>
        public static readonly string CombatPowerCardSkillLevelCoef    = "total_combat_power_card_skill_level_coef/master_total_combat_power_card_skill_level_coefs.json";

        //***************************************************
        // チャット規制のNGワードとOKワード
        //***************************************************

        public static readonly string NgWords = "ng_word/master_ng_words.json";
        /// <summary>
        /// The field is named SafeWords, but the path points to the "ok_word" folder and file.
        /// </summary>
        public static readonly string SafeWords = "ok_word/master_ok_words.json";

        //***************************************************
        // 課金商品
        //***************************************************
        public static readonly string StoreProducts = "store_product/master_store_products.json";

    }

}
