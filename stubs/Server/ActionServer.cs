// Stand-in for the game's action (battle) server: SolteRex.Action messages over CTcpClientMgr frames for the quest the client joined (login, own deck, quest start, one enemy that a normal attack kills, the enchants a waza's skill lists, quest finish).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Galvezo.Network.Rpc;
using Newtonsoft.Json.Linq;
using SolteRex;
using SolteRex.Action;
using Boxers = SolteRex.Action.Boxers;
using EnchantCategory = SolteRex.EnchantCategory;

namespace Galvezo.Server
{
    public static class ActionServer
    {
        // Message ids of ActionServerSessionSender (client -> server).
        const int MyCharacterId = -2032934687;
        const int LoadCompleteNotificationId = 1437815757;
        const int LoginRequestId = -1909946655;
        const int LogoutRequestId = -1672165663;
        const int PlayerAttackId = -1929432351;
        const int PlayerWazaId = -2093272351;
        const int DebugCommandId = -1931655455;
        // Message ids of ActionServerSessionReceiver (server -> client).
        public const int LoginResultId = -2029091103;
        public const int SyncMyCharacterId = -314559263;
        public const int QuestStartPerformanceNotificationId = 1584031152;
        public const int EnemySpawnedId = -1932016415;
        public const int EnemyKilledId = -2040838943;
        public const int QuestFinishNotificationId = 1357786916;
        public const int CompleteToCalculateQuestResultId = 1480283382;
        public const int ReplyDebugCommandId = 1404027717;
        public const int ActivateEnchantId = -296949535;
        public const int InactivateEnchantId = 1362423125;

        /// <summary>The map bundle models/map/&lt;MapName&gt; the action LoginResult names.</summary>
        public const string MapName = "stage_00010_10";
        public const string EnemyInstanceId = "enemy_1";
        const int EnemyHp = 1000;

        sealed class Stage
        {
            public string QuestId;
            public string EnemyId;
            public bool EnemyAlive;
            public DateTime Started;
        }

        static readonly object s_Lock = new object();
        static readonly Dictionary<FrameConnection, Stage> s_Stages = new Dictionary<FrameConnection, Stage>();
        static readonly CurrentFrameServer s_Server = new CurrentFrameServer();
        static int s_EnchantCount;

        internal static FrameServer Start(ServerSettings settings)
        {
            return s_Server.Server = new FrameServer("action", settings.Host, settings.Action, Handle);
        }

        /// <summary>The ids of the messages the clients sent, in order (heartbeat answers left out).</summary>
        public static int[] ReceivedMessageIds
        {
            get { return s_Server.Received; }
        }

        public static void ClearReceived()
        {
            s_Server.ClearReceived();
        }

        /// <summary>Sends a message (the Boxers' positional array, e.g. new object[] { ... }) to every logged-in client; answers how many got it.</summary>
        public static int Send(int messageId, object[] boxed)
        {
            return s_Server.SendToLoggedIn(messageId, boxed);
        }

        static void Handle(FrameConnection connection, int messageId, byte[] body)
        {
            Stage stage;
            lock (s_Lock) s_Stages.TryGetValue(connection, out stage);
            if (messageId == LoginRequestId) Login(connection, MsgPackDecoder.Decode(body).UnboxArray());
            else if (messageId == DebugCommandId) ReplyDebugCommand(connection, MsgPackDecoder.Decode(body).UnboxArray());
            else if (stage == null) return;
            else if (messageId == MyCharacterId) SyncMyCharacter(connection);
            else if (messageId == LoadCompleteNotificationId) StartQuest(connection, stage);
            else if (messageId == PlayerAttackId) Attack(connection, stage);
            else if (messageId == PlayerWazaId) Waza(connection, stage, MsgPackDecoder.Decode(body).UnboxArray());
            else if (messageId == LogoutRequestId)
            {
                lock (s_Lock) s_Stages.Remove(connection);
                connection.Close();
            }
        }

        // DebugCommand [args (JSON with "command")] -> ReplyDebugCommand [result, error, commandName]: every command accepted.
        static void ReplyDebugCommand(FrameConnection connection, IDecoded[] request)
        {
            string args;
            Boxers.Unbox_string(out args, request[0]);
            connection.Send(ReplyDebugCommandId, new object[] { true, "", (string)JObject.Parse(args)["command"] ?? "" });
        }

        // LoginRequest [playerID, authToken] -> LoginResult [success, reason, playerID, networkID, mapName, resourceListRawJson]
        // for the stage of the quest that the last /join_stage asked for.
        static void Login(FrameConnection connection, IDecoded[] request)
        {
            string playerId, token;
            Boxers.Unbox_string(out playerId, request[0]);
            Boxers.Unbox_string(out token, request[1]);
            if (token != ApiAnswers.StageToken)
            {
                connection.Send(LoginResultId, new object[] { false, (int)LoginResultReason.FailedToAuthLogin, playerId, connection.NetworkId, "", "" });
                return;
            }
            var join = ApiServer.LastRequest("/join_stage") as JoinStageRequest;
            var questId = join != null && !string.IsNullOrEmpty(join.QuestId) ? join.QuestId
                : MasterData.Quests().Select(q => (string)q["id"]).FirstOrDefault(id => !string.IsNullOrEmpty(MasterData.StageIdOfQuest(id)));
            var resources = MasterData.StageResources(MasterData.StageIdOfQuest(questId));
            var enemies = JObject.Parse(resources)["enemies"] as JArray;
            var stage = new Stage { QuestId = questId, EnemyId = enemies != null && enemies.Count > 0 ? (string)enemies[0] : null };
            connection.PlayerId = playerId;
            connection.LoggedIn = true;
            lock (s_Lock)
            {
                foreach (var closed in s_Stages.Keys.Where(c => c.Closed).ToList()) s_Stages.Remove(closed);
                s_Stages[connection] = stage;
            }
            connection.Send(LoginResultId, new object[] { true, (int)LoginResultReason.None, playerId, connection.NetworkId, MapName, resources });
        }

        // MyCharacter [playerID, ...] -> SyncMyCharacter [result, playerID, networkID, playerName, currentAp, currentCharacterOrder,
        // isImmune, position, angle, status, teamNumber, identification, currentBgm] with the deck of three.
        static void SyncMyCharacter(FrameConnection connection)
        {
            var characters = MasterData.Characters();
            var statuses = new object[DeckSize];
            for (var order = 0; order < statuses.Length; order++)
                statuses[order] = new object[] { order, CharacterStatus(characters[order % characters.Length], order) };
            connection.Send(SyncMyCharacterId, new object[]
            {
                (int)SyncMyCharacterResult.Success, connection.PlayerId, connection.NetworkId, ApiAnswers.PlayerName, 0, 0,
                false, new object[] { 0f, 0f, 0f }, 0f, statuses, 0, (int)IdentificationFriendOrFoe.A, (int)QuestBgmType.INITIAL,
            });
        }

        /// <summary>The own deck's characters: three, with the ids "chr_1" to "chr_3".</summary>
        public const int DeckSize = 3;

        public static string CharacterId(int order)
        {
            return "chr_" + (order + 1);
        }

        // CharacterStatus [masterId, id, level, limitBreakLevel, name, currentHP, maxHP, maxAura, waitingHpRecovery,
        // changingCooldownTime, defaultSpeed, usableSkill] from the character's master records.
        static object[] CharacterStatus(JObject character, int order)
        {
            var id = (string)character["id"];
            var status = MasterData.CharacterStatus((string)character["characterStatusId"] ?? id);
            var hp = MasterData.Int(status, "baseHp", 1000);
            var normalAttackId = (string)character["normalAttackSkillId"] ?? "";
            var card = MasterData.SkillCardOf(id);
            var cards = card == null ? new object[0] : new object[]
            {
                new object[]
                {
                    (int)PlayerSkillType.Skill1, PlayerSkill((string)card["skillId"]), (string)card["icon"] ?? "",
                    (int)(SkillCardRarity)Enum.Parse(typeof(SkillCardRarity), (string)card["rarity"] ?? "B"),
                },
            };
            var usable = new object[]
            {
                normalAttackId, MasterData.NormalAttackSkills(normalAttackId).Cast<object>().ToArray(),
                PlayerSkill((string)character["specialAttackSkillId"]), PlayerSkill((string)character["changingAttackSkillId"]),
                PlayerSkill((string)character["flickSkillId"]), cards,
            };
            return new object[]
            {
                id, CharacterId(order), (uint)MasterData.Int(status, "initialLevel", 1), 0u, (string)character["nameId"] ?? id,
                hp, hp, (uint)MasterData.Int(status, "baseAuraPoint", 100), 0f,
                MasterData.Float(status, "changingCooldownTime", 10f), MasterData.Float(status, "movingSpeed", 5f), usable,
            };
        }

        // PlayerSkill [id, aura, cooldownId, cooldown (ms)]
        static object[] PlayerSkill(string skillId)
        {
            skillId = skillId ?? "";
            var skill = MasterData.Skill(skillId);
            var timeline = skill["skillTimeline"] as JObject ?? new JObject();
            var cooldown = MasterData.Float(skill["skill"] as JObject ?? new JObject(), "cooldownTime", 0f);
            return new object[] { skillId, MasterData.Int(timeline, "aura", 0), skillId, (long)(cooldown * 1000f) };
        }

        // LoadCompleteNotification -> QuestStartPerformanceNotification, then EnemySpawned
        // [instanceID, enemyID, transform, maxHP, currentHP, isBoss] for the stage's first enemy.
        static void StartQuest(FrameConnection connection, Stage stage)
        {
            connection.Send(QuestStartPerformanceNotificationId, new object[0]);
            lock (s_Lock)
            {
                stage.Started = DateTime.UtcNow;
                stage.EnemyAlive = stage.EnemyId != null;
            }
            if (stage.EnemyId == null) return;
            var transform = new object[] { new object[] { 0f, 0f, 5f }, new object[] { 0f, 0f, 0f, 1f }, new object[] { 1f, 1f, 1f } };
            connection.Send(EnemySpawnedId, new object[] { EnemyInstanceId, stage.EnemyId, transform, EnemyHp, EnemyHp, false });
        }

        // PlayerAttack while the enemy lives -> EnemyKilled [killedEnemyID, killedEnemyMasterID, attackedPlayerID],
        // QuestFinishNotification [cleared, skitID, killedEnemy, clearTime, playerDamageRanking], CompleteToCalculateQuestResult.
        static void Attack(FrameConnection connection, Stage stage)
        {
            float clearTime;
            lock (s_Lock)
            {
                if (!stage.EnemyAlive) return;
                stage.EnemyAlive = false;
                clearTime = (float)(DateTime.UtcNow - stage.Started).TotalSeconds;
            }
            var killed = new object[] { EnemyInstanceId, stage.EnemyId, connection.PlayerId };
            connection.Send(EnemyKilledId, killed);
            connection.Send(QuestFinishNotificationId, new object[] { true, "", killed, clearTime, new object[] { connection.PlayerId } });
            connection.Send(CompleteToCalculateQuestResultId, new object[0]);
        }

        // Enchants that the skill puts on the enemy it hits; the others go on the waza's own character.
        static readonly EnchantCategory[] s_OnTheEnemy = { EnchantCategory.Flinch, EnchantCategory.Stun, EnchantCategory.Stiffness, EnchantCategory.Paralysis, EnchantCategory.Blow };

        // PlayerWaza [playerID, skillInstanceID, skillId, ...] -> for each enchant the skill's actions list: ActivateEnchant [id, characterId,
        // enchantInstanceID, enchantID, hasRange, category, elapsed] on the own character, or on the enemy while it lives; then, once the
        // enchant's time (its master record's seconds, else 3 s) is over, InactivateEnchant [id, characterId, enchantInstanceID, effectId, effectTime].
        static void Waza(FrameConnection connection, Stage stage, IDecoded[] request)
        {
            string skillId;
            Boxers.Unbox_string(out skillId, request[2]);
            var actions = MasterData.Skill(skillId)["skillActions"] as JArray ?? new JArray();
            foreach (var enchantId in actions.SelectMany(a => a["enchants"] as JArray ?? new JArray()).Select(e => (string)e["id"]))
            {
                var enchant = MasterData.Enchant(enchantId);
                if (enchant == null) continue;
                var category = (EnchantCategory)Enum.Parse(typeof(EnchantCategory), (string)enchant["enchantCategory"]);
                var onTheEnemy = s_OnTheEnemy.Contains(category);
                bool enemyAlive;
                lock (s_Lock) enemyAlive = stage.EnemyAlive;
                if (onTheEnemy && !enemyAlive) continue;
                var target = onTheEnemy ? EnemyInstanceId : connection.PlayerId;
                var character = onTheEnemy ? "" : CharacterOfSkill(skillId);
                var instance = "server_enchant_" + Interlocked.Increment(ref s_EnchantCount);
                connection.Send(ActivateEnchantId, new object[] { target, character, instance, enchantId, false, (int)category, 0L });

                // Stun and Growth give their time first, the others after their value and whether it is a percentage (as the client's Launcher reads them).
                var values = enchant["values"] as JArray ?? new JArray();
                var index = category == EnchantCategory.Stun || category == EnchantCategory.Growth ? 0 : 2;
                var seconds = values.Count > index && (values[index].Type == JTokenType.Float || values[index].Type == JTokenType.Integer) ? (float)values[index] : 3f;
                var inactivate = new object[] { target, character, instance, (string)enchant["disappearResourceId"] ?? "", (long)(MasterData.Float(enchant, "disappearPlayTime", 0f) * 1000f) };
                Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(_ =>
                {
                    if (!connection.Closed) connection.Send(InactivateEnchantId, inactivate);
                });
            }
        }

        /// <summary>The deck character ("chr_N") whose skill it is, or the first.</summary>
        static string CharacterOfSkill(string skillId)
        {
            var characters = MasterData.Characters();
            for (var order = 0; order < Math.Min(DeckSize, characters.Length); order++)
                if (MasterData.IsSkillOf(skillId, (string)characters[order]["id"])) return CharacterId(order);
            return CharacterId(0);
        }
    }
}
