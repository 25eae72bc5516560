// Stand-in for the game server's answers: a response with plain defaults, plus for some endpoints the values the client's next step needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Galvezo.Network.MsgPack;
using Galvezo.Network.Rpc;

namespace Galvezo.Server
{
    public static class ApiAnswers
    {
        // The one player; the names and ids agree with the master data in Data/settings.
        public const int PlayerId = 1001;
        public const string PlayerName = "テスター";
        public const string PlayerCode = "100000001";
        public const string SessionToken = "standin-session-token";
        public const string LobbyToken = "standin-lobby-token";
        public const string StageToken = "standin-stage-token";
        public const string MasterVersion = "1";
        public const string LinkBearerToken = "standin-link-bearer-token";
        public const string ChatService = "standin";

        /// <summary>Each player's tutorial checkpoints, the last of which /login answers: a player with none here has finished the
        /// tutorial; /debug_delete_account makes the account's player new (Started), and the request by which the client records the
        /// next checkpoint (s_TutorialSteps), sent as the player of the last /login, moves it on.</summary>
        static readonly Dictionary<int, List<TutorialProgress>> s_Tutorials = new Dictionary<int, List<TutorialProgress>>();
        static int s_LoggedIn = PlayerId;

        /// <summary>The request that records the checkpoint after each: the introduction skit finished, the tutorial battle's result,
        /// the second skit finished, the gasha cast, the team saved, the first quest joined.</summary>
        static readonly Dictionary<TutorialProgress, string> s_TutorialSteps = new Dictionary<TutorialProgress, string>
        {
            { TutorialProgress.Started, "/finish_skit_quest" },
            { TutorialProgress.FirstSkitFinished, "/get_quest_result" },
            { TutorialProgress.TutorialBattleFinished, "/finish_skit_quest" },
            { TutorialProgress.SecondSkitFinished, "/cast_gasha" },
            { TutorialProgress.GashaCasted, "/update_teams" },
            { TutorialProgress.TeamUpdateFinished, "/join_stage" },
        };

        /// <summary>The tutorial checkpoints the player has reached since the account was made new (empty: none recorded, finished).</summary>
        public static TutorialProgress[] TutorialCheckpoints(int playerId)
        {
            List<TutorialProgress> checkpoints;
            lock (s_Tutorials) return s_Tutorials.TryGetValue(playerId, out checkpoints) ? checkpoints.ToArray() : new TutorialProgress[0];
        }

        // Values set by property path (response classes are reached by name: some are not compiled in yet).
        static readonly Dictionary<string, Action<object, object>> s_Answers = new Dictionary<string, Action<object, object>>
        {
            { "/get_system_guide", (request, response) =>
                {
                    var s = StandIns.Settings;
                    Set(response, "response.CacheServerUrl", s.Url(s.Cache));
                    Set(response, "response.AssetbundleUrl", s.Url(s.Assets));
                    Set(response, "response.NTPServerHost", s.Host);
                    Set(response, "response.NTPServerPort", s.Ntp);
                    Set(response, "response.ClientVersion", "1.0.0");
                    Set(response, "response.MasterVersion", MasterVersion);
                    Set(response, "response.LinkBaseUrl", s.Url(s.Link).TrimEnd('/'));
                    Set(response, "response.LinkBearerToken", LinkBearerToken);
                }
            },
            // The account of the Link session (one the Link stand-in issued; any other non-empty token is the first account).
            { "/login", (request, response) =>
                {
                    var s = StandIns.Settings;
                    var playerId = LinkServer.PlayerIdOf(((Galvezo.Network.Rpc.LoginRequest)request).LinkSessionToken);
                    if (playerId == 0) playerId = PlayerId;
                    Set(response, "response.Account.ID", playerId);
                    Set(response, "response.Account.Name", PlayerName);
                    Set(response, "response.Account.Code", PlayerCode);
                    Set(response, "response.Token.SessionToken", SessionToken);
                    Set(response, "response.Token.ExpireTime", 86400);
                    Set(response, "response.Chat.Address", s.Host);
                    Set(response, "response.Chat.ServiceName", ChatService);
                    Set(response, "response.Chat.UserName", playerId.ToString());
                    Set(response, "response.Chat.Password", SessionToken);
                    Set(response, "response.Location.IsLobby", true);
                    List<TutorialProgress> checkpoints;
                    lock (s_Tutorials)
                    {
                        s_LoggedIn = playerId;
                        Set(response, "response.TutorialProgress", s_Tutorials.TryGetValue(playerId, out checkpoints) ? checkpoints.Last() : TutorialProgress.Finished);
                    }
                }
            },
            // The account of the last /login with the name asked for (answered back, not kept).
            { "/change_account_name", (request, response) =>
                {
                    Set(response, "response.Account.ID", s_LoggedIn);
                    Set(response, "response.Account.Name", ((Galvezo.Network.Rpc.ChangeAccountNameRequest)request).Name);
                    Set(response, "response.Account.Code", PlayerCode);
                }
            },
            { "/debug_delete_account", (request, response) =>
                {
                    var playerId = LinkServer.PlayerIdOf(((Galvezo.Network.Rpc.DebugDeleteAccountRequest)request).LinkSessionToken);
                    lock (s_Tutorials) s_Tutorials[playerId == 0 ? PlayerId : playerId] = new List<TutorialProgress> { TutorialProgress.Started };
                }
            },
            { "/get_lobby", (request, response) =>
                {
                    var s = StandIns.Settings;
                    Set(response, "response.Lobby.IpAddress", s.Host);
                    Set(response, "response.Lobby.Port", s.Lobby);
                    Set(response, "response.LobbyAuthToken", LobbyToken);
                }
            },
            // Every quest of the master data released (and played once), so that its signboards show.
            { "/get_quest_progresses", (request, response) =>
                {
                    var quests = MasterData.Quests();
                    Set(response, "response.ReleasedChapterIds", quests.Select(q => (string)q["chapterId"]).Distinct().ToList());
                    Set(response, "response.QuestProgresses", quests.Select(q => new Galvezo.Network.Rpc.QuestProgress { Id = (string)q["id"], PlayCount = 1, IterationCount = 1 }).ToList());
                }
            },
            // The missions of the master data: the daily ones achieved (logged in today), the others not started.
            { "/get_mission_progresses", (request, response) =>
                {
                    Set(response, "response.Missions", MasterData.Missions().Select(m => new Galvezo.Network.Rpc.Mission
                    {
                        Id = (string)m["id"],
                        ProgressCount = (string)m["missionType"] == "デイリー" ? (int)m["achievementCondition"]["targetNumber"] : 0,
                    }).ToList());
                }
            },
            { "/receive_mission_rewards", (request, response) =>
                    Set(response, "response.ReceivedRewardIds", ((Galvezo.Network.Rpc.ReceiveMissionRewardsRequest)request).MissionIds)
            },
            // One team: the first character of the master data.
            { "/get_teams", (request, response) =>
                {
                    var character = (Galvezo.Network.Rpc.Character)Create(typeof(Galvezo.Network.Rpc.Character));
                    character.Id = "1";
                    character.MasterId = (string)MasterData.Characters()[0]["id"];
                    character.Level = 1;
                    var slot = new Galvezo.Network.Rpc.ResponseTeamSlot { Order = 0, CharacterData = character, SkillCards = new List<Galvezo.Network.Rpc.SkillCard>() };
                    var team = new Galvezo.Network.Rpc.ResponseTeam { Id = "1", Name = "チーム1", Slots = new List<Galvezo.Network.Rpc.ResponseTeamSlot> { slot } };
                    Set(response, "response.Teams", new List<Galvezo.Network.Rpc.ResponseTeam> { team });
                }
            },
            // One parcel in the post box: a message with a gift of jenny, unread.
            { "/get_parcels", (request, response) =>
                {
                    Set(response, "response.Parcels", new List<Galvezo.Network.Rpc.Parcel> { Parcel() });
                    Set(response, "response.TotalCount", 1);
                    Set(response, "response.BadgeCount", 1);
                }
            },
            { "/receive_parcel", (request, response) =>
                {
                    Set(response, "response.Result.Id", ((Galvezo.Network.Rpc.ReceiveParcelRequest)request).Id);
                    Set(response, "response.Result.Gift", Parcel().Gift);
                }
            },
            // Growth screens: the player's bag, the characters of Characters(), and plain results of strengthening.
            { "/get_player_info", (request, response) =>
                {
                    Set(response, "response.Gold", Gold);
                    Set(response, "response.StrengtheningMaterials", StrengtheningMaterials());
                    Set(response, "response.LimitBreakingMaterials", LimitBreakingMaterials());
                }
            },
            { "/get_characters", (request, response) => Set(response, "response.Characters", Characters()) },
            // The character at level 5 for the materials sent.
            { "/strengthen_character", (request, response) =>
                {
                    var character = Characters().First(c => c.Id == ((Galvezo.Network.Rpc.StrengthenCharacterRequest)request).CharacterId);
                    character.Level = 5;
                    Set(response, "response.Character", character);
                    Set(response, "response.ObtainedExp", 300);
                    Set(response, "response.Result", "成功");
                    Set(response, "response.Gold", Gold - 300);
                    Set(response, "response.Materials", StrengtheningMaterials());
                }
            },
            // The character one limit break further.
            { "/limit_break_character", (request, response) =>
                {
                    var character = Characters().First(c => c.Id == ((Galvezo.Network.Rpc.LimitBreakCharacterRequest)request).CharacterId);
                    character.LimitBreakingLevel++;
                    Set(response, "response.Character", character);
                    Set(response, "response.Gold", Gold - 1000);
                    Set(response, "response.Materials", LimitBreakingMaterials());
                }
            },
            // Chat groups: the group created or renamed as asked, in room group_<id> of the chat service.
            { "/create_chat_group", (request, response) =>
                {
                    var create = (Galvezo.Network.Rpc.CreateChatGroupRequest)request;
                    Set(response, "response.ChatGroup", ChatGroup(ChatGroupId, create.Name, create.Category, create.Private));
                }
            },
            { "/change_chat_group_name", (request, response) =>
                {
                    var change = (Galvezo.Network.Rpc.ChangeChatNameRequest)request;
                    Set(response, "response.ChatGroup", ChatGroup(change.ChatGroupId, change.Name, "talk", false));
                }
            },
            // A group's members: the one player.
            { "/get_chat_group_participating_players", (request, response) =>
                    Set(response, "response.ParticipatingPlayers", new List<Galvezo.Network.Rpc.Player> { new Galvezo.Network.Rpc.Player { Id = PlayerId, Name = PlayerName, AccountCode = PlayerCode } })
            },
            // One gasha: a single cast for jenny, picking up the first skill card of the master data; a cast draws that card.
            { "/get_gashas", (request, response) => Set(response, "response.Gashas", new List<Galvezo.Network.Rpc.Gasha> { Gasha() }) },
            { "/cast_gasha", (request, response) =>
                {
                    var card = new Galvezo.Network.Rpc.Reward { Type = "スキルカード", Id = Gasha().PickupSkillCardIds[0], Count = 1 };
                    Set(response, "response.Results", new List<Galvezo.Network.Rpc.GashaReward> { new Galvezo.Network.Rpc.GashaReward { Result = card } });
                }
            },
            // The player's skill cards (SkillCards()); strengthening answers the base card at level 3, the materials used up.
            { "/get_skill_cards", (request, response) => Set(response, "response.SkillCards", SkillCards()) },
            { "/strengthen_skill_card", (request, response) =>
                {
                    var asked = (Galvezo.Network.Rpc.StrengthenSkillCardRequest)request;
                    var card = SkillCards().First(c => c.Id == asked.SkillCardId);
                    card.CurrentLevel = 3;
                    Set(response, "response.SkillCard", card);
                    Set(response, "response.UsedMaterialSkillCardIds", asked.MaterialSkillCardIds);
                    Set(response, "response.ObtainedExp", 200);
                    Set(response, "response.Result", "成功");
                }
            },
            // Pieces: the first character released with 12 pieces (one awakening's worth), the second not released yet with 6
            // (enough to release it); releasing and awakening answer the character and its piece one step further.
            { "/get_character_pieces", (request, response) =>
                {
                    var masters = MasterData.Characters();
                    Set(response, "response.CharacterPieces", new List<Galvezo.Network.Rpc.ResponseCharacterPiece>
                    {
                        new Galvezo.Network.Rpc.ResponseCharacterPiece { Id = (string)masters[0]["id"], Count = 12, IsReleased = true, AwakenLevel = 0 },
                        new Galvezo.Network.Rpc.ResponseCharacterPiece { Id = (string)masters[1]["id"], Count = 6, IsReleased = false },
                    });
                }
            },
            { "/release_character", (request, response) =>
                {
                    var id = ((Galvezo.Network.Rpc.ReleaseCharacterRequest)request).CharacterId;
                    Set(response, "response.Character", Characters().First(c => c.MasterId == id));
                    Set(response, "response.CharacterPiece", new Galvezo.Network.Rpc.ResponseCharacterPiece { Id = id, Count = 1, IsReleased = true, AwakenLevel = 0 });
                }
            },
            { "/awaken_character", (request, response) =>
                {
                    var id = ((Galvezo.Network.Rpc.AwakenCharacterRequest)request).CharacterId;
                    var character = Characters().First(c => c.MasterId == id);
                    character.AwakenLevel = 1;
                    Set(response, "response.Character", character);
                    Set(response, "response.CharacterPiece", new Galvezo.Network.Rpc.ResponseCharacterPiece { Id = id, Count = 2, IsReleased = true, AwakenLevel = 1 });
                }
            },
            { "/join_stage", (request, response) =>
                {
                    var s = StandIns.Settings;
                    Set(response, "response.Stage.IpAddress", s.Host);
                    Set(response, "response.Stage.Port", s.Action);
                    Set(response, "response.StageAuthToken", StageToken);
                }
            },
            // The gold, drops and experience of the quest that the last /join_stage played (its first clear), the experience for
            // each character of the action stand-in's deck.
            { "/get_quest_result", (request, response) =>
                {
                    var join = ApiServer.LastRequest("/join_stage") as Galvezo.Network.Rpc.JoinStageRequest;
                    var quest = MasterData.Quests().FirstOrDefault(q => join != null && (string)q["id"] == join.QuestId);
                    Set(response, "response.ObtainedGold", quest != null ? (int)quest["gold"] : 0);
                    Set(response, "response.ObtainedRewards", MasterData.QuestDropRewards(quest != null ? (string)quest["id"] : null)
                        .Select(r => new Galvezo.Network.Rpc.Reward { Type = (string)r["rewardType"], Id = (string)r["rewardId"], Count = (int)r["rewardCount"] }).ToList());
                    Set(response, "response.IterationCount", 1);
                    Set(response, "response.CharactersChange", Enumerable.Range(0, ActionServer.DeckSize).Select(order => new Galvezo.Network.Rpc.CharacterChange
                        { Id = ActionServer.CharacterId(order), BeforeLevel = 1, AfterLevel = 1, AfterExp = quest != null ? (int)quest["characterExperiencePoint"] : 0 }).ToList());
                }
            },
        };

        public const int Gold = 100000;

        /// <summary>The player's characters: "1" the first of the master data at level 30 after one limit break (its cap),
        /// "2" the second at level 1.</summary>
        public static List<Galvezo.Network.Rpc.Character> Characters()
        {
            var masters = MasterData.Characters();
            return new List<Galvezo.Network.Rpc.Character> { Character("1", masters[0], 30, 1), Character("2", masters[1], 1, 0) };
        }

        static Galvezo.Network.Rpc.Character Character(string id, Newtonsoft.Json.Linq.JObject master, int level, int limitBreakingLevel)
        {
            var character = (Galvezo.Network.Rpc.Character)Create(typeof(Galvezo.Network.Rpc.Character));
            var status = MasterData.CharacterStatus((string)master["characterStatusId"]);
            character.Id = id;
            character.MasterId = (string)master["id"];
            character.NameId = (string)master["nameId"];
            character.Icon = (string)master["icon"];
            character.Rarity = (int)master["rarity"];
            character.JankenAttribute = (string)master["jankenAttribute"];
            character.NenType = (string)master["nenType"];
            character.Level = level;
            character.LimitBreakingLevel = limitBreakingLevel;
            character.Gokui1Id = (string)master["gokui1Id"];
            character.Gokui1Point = (int)master["gokui1Point"];
            character.Gokui2Id = (string)master["gokui2Id"];
            character.Gokui2Point = (int)master["gokui2Point"];
            character.Gokui3Id = (string)master["gokui3Id"];
            character.Gokui3Point = (int)master["gokui3Point"];
            character.Status.Hp = MasterData.Int(status, "baseHp", 0);
            character.Status.MaxAuraPoint = MasterData.Int(status, "baseAuraPoint", 0);
            character.Status.Attack = MasterData.Int(status, "baseAttack", 0);
            character.Status.Defense = MasterData.Int(status, "baseDefense", 0);
            return character;
        }

        /// <summary>The player's skill cards: "c1" and "c2" of the first skill card of the master data, "c3" of the second; all at level 1.</summary>
        public static List<Galvezo.Network.Rpc.SkillCard> SkillCards()
        {
            var masters = MasterData.SkillCards();
            return new List<Galvezo.Network.Rpc.SkillCard> { SkillCard("c1", masters[0]), SkillCard("c2", masters[0]), SkillCard("c3", masters[1]) };
        }

        static Galvezo.Network.Rpc.SkillCard SkillCard(string id, Newtonsoft.Json.Linq.JObject master)
        {
            var card = (Galvezo.Network.Rpc.SkillCard)Create(typeof(Galvezo.Network.Rpc.SkillCard));
            card.Id = id;
            card.PlayerId = PlayerId;
            card.MasterSkillCardId = (string)master["id"];
            card.CurrentLevel = 1;
            card.SkillCurrentLevel = 1;
            card.Status.Hp = MasterData.Int(master, "baseHp", 0);
            card.Status.AuraPoint = MasterData.Int(master, "baseAuraPoint", 0);
            card.Status.Attack = MasterData.Int(master, "baseAttack", 0);
            card.Status.Defense = MasterData.Int(master, "baseDefense", 0);
            return card;
        }

        static List<Galvezo.Network.Rpc.StrengtheningMaterial> StrengtheningMaterials()
        {
            return new List<Galvezo.Network.Rpc.StrengtheningMaterial>
            {
                new Galvezo.Network.Rpc.StrengtheningMaterial { Id = "CharaStrMat_Small", Count = 10 },
                new Galvezo.Network.Rpc.StrengtheningMaterial { Id = "CharaStrMat_Medium", Count = 5 },
                new Galvezo.Network.Rpc.StrengtheningMaterial { Id = "CharaStrMat_Large", Count = 2 },
            };
        }

        static List<Galvezo.Network.Rpc.LimitBreakingMaterial> LimitBreakingMaterials()
        {
            return new List<Galvezo.Network.Rpc.LimitBreakingMaterial>
            {
                new Galvezo.Network.Rpc.LimitBreakingMaterial { Id = "Material_Limit_Strengthen_S", Count = 5 },
            };
        }

        public const int ChatGroupId = 1;

        static Galvezo.Network.Rpc.ChatGroup ChatGroup(int id, string name, string category, bool isPrivate)
        {
            return new Galvezo.Network.Rpc.ChatGroup
            {
                Id = id, Name = name, Category = category, Private = isPrivate, LeaderId = PlayerId,
                RoomAddress = "group_" + id + "@muc." + ChatService, NumberOfParticipants = 1,
            };
        }

        public const string GashaId = "Gasha_001";

        static Galvezo.Network.Rpc.Gasha Gasha()
        {
            return new Galvezo.Network.Rpc.Gasha
            {
                Id = GashaId, Banner = GashaId, BannerLinkId = "",
                PickupSkillCardIds = new List<string> { (string)MasterData.SkillCards()[0]["id"] },
                Buttons = new List<Galvezo.Network.Rpc.GashaButton>
                {
                    new Galvezo.Network.Rpc.GashaButton { Castable = true, TotalCastCount = 1, MainCurrency = new Galvezo.Network.Rpc.GashaCurrency { Type = "ジェニー", Id = "", Count = 300 } },
                },
            };
        }

        public const string ParcelId = "Parcel_001";

        static Galvezo.Network.Rpc.Parcel Parcel()
        {
            return new Galvezo.Network.Rpc.Parcel
            {
                Id = ParcelId, Subject = "お詫び", Message = "メンテナンスのお詫びです。",
                Gift = new Galvezo.Network.Rpc.Reward { Type = "ジェニー", Id = "", Count = 500 },
            };
        }

        // Requests answered with {"rpc_error": {"code": ...}} instead of their response.
        static readonly Dictionary<string, Func<object, string>> s_Refusals = new Dictionary<string, Func<object, string>>
        {
            { "/login", request => string.IsNullOrEmpty(((Galvezo.Network.Rpc.LoginRequest)request).LinkSessionToken) ? "invalid_link_session_token" : null },
        };

        /// <summary>The rpc_error code the request is refused with, or null.</summary>
        internal static string Refusal(string path, object request)
        {
            Func<object, string> refusal;
            return request != null && s_Refusals.TryGetValue(path, out refusal) ? refusal(request) : null;
        }

        internal static void Fill(string path, object request, object response)
        {
            Action<object, object> answer;
            if (s_Answers.TryGetValue(path, out answer)) answer(request, response);
            lock (s_Tutorials)
            {
                List<TutorialProgress> checkpoints;
                string step;
                if (!s_Tutorials.TryGetValue(s_LoggedIn, out checkpoints) || !s_TutorialSteps.TryGetValue(checkpoints.Last(), out step) || step != path) return;
                checkpoints.Add(checkpoints.Last() + 1);
                Console.WriteLine("[api] player " + s_LoggedIn + ": tutorial checkpoint " + checkpoints.Last() + " (" + path + ")");
            }
        }

        /// <summary>A new instance with plain defaults in every serialized property: strings "", lists and maps empty,
        /// nested objects created; numbers, enums and nullables as they are; optional properties left out.</summary>
        internal static object Create(Type type)
        {
            var instance = Activator.CreateInstance(type);
            FillDefaults(instance, 0);
            return instance;
        }

        static void FillDefaults(object instance, int depth)
        {
            foreach (var property in instance.GetType().GetProperties())
            {
                var info = property.GetCustomAttribute<SerializeInfoAttribute>(true);
                if (info == null || info.Optional || !property.CanWrite) continue;
                var type = property.PropertyType;
                if (type == typeof(string)) property.SetValue(instance, "");
                else if (type.IsValueType || type.IsArray || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) continue;
                else if (typeof(IList).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type)) property.SetValue(instance, Activator.CreateInstance(type));
                else if (depth < 8 && HasSerialized(type))
                {
                    var child = Activator.CreateInstance(type);
                    FillDefaults(child, depth + 1);
                    property.SetValue(instance, child);
                }
            }
        }

        static bool HasSerialized(Type type)
        {
            foreach (var property in type.GetProperties())
                if (property.GetCustomAttribute<SerializeInfoAttribute>(true) != null) return true;
            return false;
        }

        /// <summary>Sets the property at a dotted path ("response.Lobby.Port"), creating missing objects on the way.</summary>
        internal static void Set(object root, string path, object value)
        {
            var names = path.Split('.');
            var target = root;
            for (var i = 0; i < names.Length; i++)
            {
                var property = target.GetType().GetProperty(names[i]);
                if (property == null) throw new MissingMemberException(target.GetType().FullName, names[i]);
                if (i == names.Length - 1)
                {
                    property.SetValue(target, Convert(value, property.PropertyType));
                    return;
                }
                var next = property.GetValue(target);
                if (next == null)
                {
                    next = Create(property.PropertyType);
                    property.SetValue(target, next);
                }
                target = next;
            }
        }

        static object Convert(object value, Type type)
        {
            if (value == null) return null;
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying.IsInstanceOfType(value)) return value;
            if (underlying.IsEnum) return value is string ? Enum.Parse(underlying, (string)value) : Enum.ToObject(underlying, value);
            return System.Convert.ChangeType(value, underlying, CultureInfo.InvariantCulture);
        }
    }
}
