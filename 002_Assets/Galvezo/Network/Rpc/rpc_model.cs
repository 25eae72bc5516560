/*
 * Defines the messages for an RPC web API. Each request class pairs an endpoint path and the POST
 * method with a body that MsgPackSerializer produces from the request object. Each response is an
 * envelope whose single response member wraps a data class. Value types are shared between the two
 * sides. Most value types have an EqualsValue method that compares fields in turn and returns
 * false at the first difference, plus a nested EqualityComparer that forwards to it so lists can
 * be compared with SequenceEqual. Comparisons chain: a team checks its slots, a slot checks its
 * character and cards, and a card checks its status.
 */
using SolteRex;
using Galvezo.Network.MsgPack;
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.Network.Rpc {
	/// <summary>
	/// A skill card reference inside a request slot, compared by Id alone.
	/// </summary>
	public class RequestTeamSkillCard {
		[MsgPack.SerializeInfo("Id")]
		public string Id { get; set; }
		/// <summary>
		/// Expects a non-null argument, because its Id is read directly. String != compares by
		/// value, so two null Ids count as equal.
		/// </summary>
		public bool EqualsValue(RequestTeamSkillCard requestTeamSkillCard) {
			if (Id != requestTeamSkillCard.Id) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Lets RequestTeamSlot.EqualsValue hand this type to SequenceEqual. Equals calls
		/// EqualsValue on the first argument, so that argument must not be null.
		/// </summary>
		public class RequestTeamSkillCardEqualityComparer : EqualityComparer<RequestTeamSkillCard> {
			public override bool Equals(RequestTeamSkillCard v1, RequestTeamSkillCard v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(RequestTeamSkillCard requestTeamSkillCard) {
				// A null Id hashes to 0, which keeps two null-Id cards, equal under EqualsValue,
				// in the same bucket.
				return requestTeamSkillCard.Id == null ? 0 : requestTeamSkillCard.Id.GetHashCode();
			}
		}
	}
	public class RequestTeamSlot {
		[MsgPack.SerializeInfo("Order")]
		public int Order { get; set; }
		[MsgPack.SerializeInfo("CharacterId")]
		public string CharacterId { get; set; }
		[MsgPack.SerializeInfo("SkillCards")]
		public List<RequestTeamSkillCard> SkillCards { get; set; }
		/// <summary>
		/// Checks Order, then CharacterId, then the skill card lists. Two null lists match; one
		/// null and one non-null list do not.
		/// </summary>
		public bool EqualsValue(RequestTeamSlot requestTeamSlot) {
			if (Order != requestTeamSlot.Order) {
				return false;
			}
			if (CharacterId != requestTeamSlot.CharacterId) {
				return false;
			}
			if (this.SkillCards == null) {
				if (requestTeamSlot.SkillCards != null) {
					return false;
				}
			} else {
				if (requestTeamSlot.SkillCards == null) {
					return false;
				}
				// SequenceEqual needs equal counts and the same order, so cards [A, B] against [B,
				// A] give false even though the same Ids appear.
				if (!SkillCards.SequenceEqual(requestTeamSlot.SkillCards, new RequestTeamSkillCard.RequestTeamSkillCardEqualityComparer())) {
					return false;
				}
			}
			return true;
		}
		public class RequestTeamSlotEqualityComparer : EqualityComparer<RequestTeamSlot> {
			public override bool Equals(RequestTeamSlot v1, RequestTeamSlot v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(RequestTeamSlot requestTeamSlot) {
				// Hashes on Order only. Because EqualsValue requires equal Order, equal slots
				// always hash alike, and slots that differ in other fields just collide.
				return requestTeamSlot.Order.GetHashCode();
			}
		}
	}
	/// <summary>
	/// A character piece as sent by the server; AwakenLevel is nullable, so a missing level stays
	/// distinct from level 0.
	/// </summary>
	public class ResponseCharacterPiece {
		[MsgPack.SerializeInfo("Id")]
		public string Id { get; set; }
		[MsgPack.SerializeInfo("Count")]
		public int Count { get; set; }
		[MsgPack.SerializeInfo("IsReleased")]
		public bool IsReleased { get; set; }
		[MsgPack.SerializeInfo("AwakenLevel")]
		public int? AwakenLevel { get; set; }
		public bool EqualsValue(ResponseCharacterPiece responseCharacterPiece) {
			if (Id != responseCharacterPiece.Id) {
				return false;
			}
			if (Count != responseCharacterPiece.Count) {
				return false;
			}
			if (IsReleased != responseCharacterPiece.IsReleased) {
				return false;
			}
			// Copies both nullable levels into locals so that the value and the presence flag can
			// each be tested.
			int? a = AwakenLevel;
			int? b = responseCharacterPiece.AwakenLevel;
			// Comparing GetValueOrDefault alone would treat null and 0 as equal. For null against
			// 0 the defaults are 0 and 0, but HasValue is false against true, so the method
			// returns false. Two nulls match.
			if (a.GetValueOrDefault() != b.GetValueOrDefault() || a.HasValue != b.HasValue) {
				return false;
			}
			return true;
		}
		public class ResponseCharacterPieceEqualityComparer : EqualityComparer<ResponseCharacterPiece> {
			public override bool Equals(ResponseCharacterPiece v1, ResponseCharacterPiece v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(ResponseCharacterPiece responseCharacterPiece) {
				// Hashes on Id, which EqualsValue checks first, so equal pieces share a hash.
				return responseCharacterPiece.Id == null ? 0 : responseCharacterPiece.Id.GetHashCode();
			}
		}
	}
	/// <summary>
	/// A team as returned by the server, holding ordered slots that are compared one by one with
	/// the slot comparer.
	/// </summary>
	public class ResponseTeam {
		[MsgPack.SerializeInfo("Id")]
		public string Id { get; set; }
		[MsgPack.SerializeInfo("Name")]
		public string Name { get; set; }
		[MsgPack.SerializeInfo("Slots")]
		public List<ResponseTeamSlot> Slots { get; set; }
		public bool EqualsValue(ResponseTeam responseTeam) {
			if (Id != responseTeam.Id) {
				return false;
			}
			if (Name != responseTeam.Name) {
				return false;
			}
			// Same null rule as the other lists: both null is equal, and exactly one null is not.
			if (this.Slots == null) {
				if (responseTeam.Slots != null) {
					return false;
				}
			} else {
				if (responseTeam.Slots == null) {
					return false;
				}
				// Order-sensitive: a team whose slots arrive in a different order counts as
				// changed.
				if (!Slots.SequenceEqual(responseTeam.Slots, new ResponseTeamSlot.ResponseTeamSlotEqualityComparer())) {
					return false;
				}
			}
			return true;
		}
		public class ResponseTeamEqualityComparer : EqualityComparer<ResponseTeam> {
			public override bool Equals(ResponseTeam v1, ResponseTeam v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(ResponseTeam responseTeam) {
				return responseTeam.Id == null ? 0 : responseTeam.Id.GetHashCode();
			}
		}
	}
	public class ResponseTeamSlot {
		[MsgPack.SerializeInfo("Order")]
		public int Order { get; set; }
		[MsgPack.SerializeInfo("CharacterData")]
		public Character CharacterData { get; set; }
		[MsgPack.SerializeInfo("SkillCards")]
		public List<SkillCard> SkillCards { get; set; }
		public bool EqualsValue(ResponseTeamSlot responseTeamSlot) {
			if (Order != responseTeamSlot.Order) {
				return false;
			}
			// Character data is compared through its own EqualsValue only when both sides are
			// non-null, so a one-sided null returns false before that call.
			if (CharacterData == null) {
				if (responseTeamSlot.CharacterData != null) {
					return false;
				}
			} else {
				if (responseTeamSlot.CharacterData == null) {
					return false;
				}
				if (!CharacterData.EqualsValue(responseTeamSlot.CharacterData)) {
					return false;
				}
			}
			if (this.SkillCards == null) {
				if (responseTeamSlot.SkillCards != null) {
					return false;
				}
			} else {
				if (responseTeamSlot.SkillCards == null) {
					return false;
				}
				// Each card goes through the full SkillCard comparison, including its status, in
				// list order.
				if (!SkillCards.SequenceEqual(responseTeamSlot.SkillCards, new SkillCard.SkillCardEqualityComparer())) {
					return false;
				}
			}
			return true;
		}
		public class ResponseTeamSlotEqualityComparer : EqualityComparer<ResponseTeamSlot> {
			public override bool Equals(ResponseTeamSlot v1, ResponseTeamSlot v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(ResponseTeamSlot responseTeamSlot) {
				// Hashes on Order alone; EqualsValue also requires equal Order, so equal slots
				// hash alike.
				return responseTeamSlot.Order.GetHashCode();
			}
		}
	}
	/// <summary>
	/// The request pattern used by each request class here: Uri gives the endpoint path, Method is
	/// POST, and Serialized passes the object to MsgPackSerializer.Serialize on every read, so the
	/// body reflects the property values at that moment.
	/// </summary>
	public class RestoreDeviceRequest : WebAPIRequest<RestoreDeviceResponse> {
		[MsgPack.SerializeInfo("LinkSessionToken")]
		public string LinkSessionToken { get; set; }
		[MsgPack.SerializeInfo("OsType")]
		public string OsType { get; set; }
		public override string Uri { get { return @"/restore_device"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
	/// <summary>
	/// Empty: this endpoint's response carries nothing inside the envelope.
	/// </summary>
	public class RestoreDeviceResponseData {
	}
	/// <summary>
	/// The envelope shape repeated for each endpoint: one member named response that holds the data
	/// class.
	/// </summary>
	public class RestoreDeviceResponse {
		[MsgPack.SerializeInfo("response")]
		public RestoreDeviceResponseData response { get; set; }
	}
	/// <summary>
	/// A granted item described by type, id and count.
	/// </summary>
	public class Reward {
		[MsgPack.SerializeInfo("Type")]
		public string Type { get; set; }
		[MsgPack.SerializeInfo("Id")]
		public string Id { get; set; }
		[MsgPack.SerializeInfo("Count")]
		public int Count { get; set; }
		/// <summary>
		/// All three fields must match. Rewards with the same Id but a different Type or Count
		/// share a hash bucket and are told apart only here.
		/// </summary>
		public bool EqualsValue(Reward reward) {
			if (Type != reward.Type) {
				return false;
			}
			if (Id != reward.Id) {
				return false;
			}
			if (Count != reward.Count) {
				return false;
			}
			return true;
		}
		public class RewardEqualityComparer : EqualityComparer<Reward> {
			public override bool Equals(Reward v1, Reward v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(Reward reward) {
				return reward.Id == null ? 0 : reward.Id.GetHashCode();
			}
		}
	}
	/// <summary>
	/// Error record with lower-case member names, compared field by field like the other values.
	/// </summary>
	public class RpcError {
		[MsgPack.SerializeInfo("rpc_error")]
		public string rpc_error { get; set; }
		[MsgPack.SerializeInfo("code")]
		public string code { get; set; }
		[MsgPack.SerializeInfo("debug")]
		public string debug { get; set; }
		public bool EqualsValue(RpcError rpcError) {
			if (rpc_error != rpcError.rpc_error) {
				return false;
			}
			if (code != rpcError.code) {
				return false;
			}
			if (debug != rpcError.debug) {
				return false;
			}
			return true;
		}
		public class RpcErrorEqualityComparer : EqualityComparer<RpcError> {
			public override bool Equals(RpcError v1, RpcError v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(RpcError rpcError) {
				// Hashes on code rather than rpc_error; this still keeps equal errors together
				// because EqualsValue checks code as well.
				return rpcError.code == null ? 0 : rpcError.code.GetHashCode();
			}
		}
	}
	/// <summary>
	/// Sends a free-text Query and a Category and gets back matching chat groups.
	/// </summary>
	public class SearchChatGroupRequest : WebAPIRequest<SearchChatGroupResponse> {
		[MsgPack.SerializeInfo("Query")]
		public string Query { get; set; }
		[MsgPack.SerializeInfo("Category")]
		public string Category { get; set; }
		public override string Uri { get { return @"/search_chat_group"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
	public class SearchChatGroupResponseData {
		[MsgPack.SerializeInfo("ChatGroups")]
		public List<ChatGroup> ChatGroups { get; set; }
	}
	public class SearchChatGroupResponse {
		[MsgPack.SerializeInfo("response")]
		public SearchChatGroupResponseData response { get; set; }
	}
	/// <summary>
	/// Guild search filters. The hunting-time bounds are nullable, so either end can be left null
	/// rather than 0.
	/// </summary>
	public class SearchGuildRequest : WebAPIRequest<SearchGuildResponse> {
		[MsgPack.SerializeInfo("ActivityStyle")]
		public List<string> ActivityStyle { get; set; }
		[MsgPack.SerializeInfo("HuntingTimeStartAt")]
		public int? HuntingTimeStartAt { get; set; }
		[MsgPack.SerializeInfo("HuntingTimeEndAt")]
		public int? HuntingTimeEndAt { get; set; }
		public override string Uri { get { return @"/search_guild"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
	public class SearchGuildResponseData {
		/// <summary>
		/// The matching guilds; the list can be null if the server omits it.
		/// </summary>
		[MsgPack.SerializeInfo("RefinedGuilds")]
		public List<Guild> RefinedGuilds { get; set; }
	}
	public class SearchGuildResponse {
		[MsgPack.SerializeInfo("response")]
		public SearchGuildResponseData response { get; set; }
	}
	/// <summary>
	/// ChatGroupId is nullable, so a link can be sent with no group, which is distinct from group
	/// 0.
	/// </summary>
	public class SendChatLinkRequest : WebAPIRequest<SendChatLinkResponse> {
		[MsgPack.SerializeInfo("ChatGroupId")]
		public int? ChatGroupId { get; set; }
		[MsgPack.SerializeInfo("ChatType")]
		public string ChatType { get; set; }
		public override string Uri { get { return @"/send_chat_link"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
	public class SendChatLinkResponseData {
	}
	public class SendChatLinkResponse {
		[MsgPack.SerializeInfo("response")]
		public SendChatLinkResponseData response { get; set; }
	}
	/// <summary>
	/// A guild reduced to its numeric Id and Name.
	/// </summary>
	public class SimpleGuild {
		[MsgPack.SerializeInfo("Id")]
		public int Id { get; set; }
		[MsgPack.SerializeInfo("Name")]
		public string Name { get; set; }
		public bool EqualsValue(SimpleGuild simpleGuild) {
			if (Id != simpleGuild.Id) {
				return false;
			}
			if (Name != simpleGuild.Name) {
				return false;
			}
			return true;
		}
		public class SimpleGuildEqualityComparer : EqualityComparer<SimpleGuild> {
			public override bool Equals(SimpleGuild v1, SimpleGuild v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(SimpleGuild simpleGuild) {
				// Hashes the int Id, which EqualsValue compares first.
				return simpleGuild.Id.GetHashCode();
			}
		}
	}
	/// <summary>
	/// A player's skill card with its level, experience, stats and equip state.
	/// </summary>
	public class SkillCard {
		[MsgPack.SerializeInfo("Id")]
		public string Id { get; set; }
		[MsgPack.SerializeInfo("PlayerId")]
		public int PlayerId { get; set; }
		[MsgPack.SerializeInfo("MasterSkillCardId")]
		public string MasterSkillCardId { get; set; }
		[MsgPack.SerializeInfo("ExperiencePoint")]
		public int ExperiencePoint { get; set; }
		[MsgPack.SerializeInfo("CurrentLevel")]
		public int CurrentLevel { get; set; }
		[MsgPack.SerializeInfo("SkillCurrentLevel")]
		public int SkillCurrentLevel { get; set; }
		[MsgPack.SerializeInfo("Status")]
		public SkillCardStatus Status { get; set; }
		[MsgPack.SerializeInfo("Equipped")]
		public bool Equipped { get; set; }
		[MsgPack.SerializeInfo("GotAt")]
		public int GotAt { get; set; }
		/// <summary>
		/// Compares fields in declaration order and returns at the first mismatch. Cards with the
		/// same Id but different levels or stats are unequal.
		/// </summary>
		public bool EqualsValue(SkillCard skillCard) {
			if (Id != skillCard.Id) {
				return false;
			}
			if (PlayerId != skillCard.PlayerId) {
				return false;
			}
			if (MasterSkillCardId != skillCard.MasterSkillCardId) {
				return false;
			}
			if (ExperiencePoint != skillCard.ExperiencePoint) {
				return false;
			}
			if (CurrentLevel != skillCard.CurrentLevel) {
				return false;
			}
			if (SkillCurrentLevel != skillCard.SkillCurrentLevel) {
				return false;
			}
			// Status is compared by value through SkillCardStatus.EqualsValue only when both are
			// non-null; a one-sided null returns false.
			if (this.Status == null) {
				if (skillCard.Status != null) {
					return false;
				}
			} else {
				if (skillCard.Status == null) {
					return false;
				}
				if (!this.Status.EqualsValue(skillCard.Status)) {
					return false;
				}
			}
			if (Equipped != skillCard.Equipped) {
				return false;
			}
			if (GotAt != skillCard.GotAt) {
				return false;
			}
			return true;
		}
		public class SkillCardEqualityComparer : EqualityComparer<SkillCard> {
			public override bool Equals(SkillCard v1, SkillCard v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(SkillCard skillCard) {
				// Hashes on Id, which EqualsValue checks first, so equal cards hash alike.
				return skillCard.Id == null ? 0 : skillCard.Id.GetHashCode();
			}
		}
	}
	/// <summary>
	/// The four stat values carried by a skill card.
	/// </summary>
	public class SkillCardStatus {
		[MsgPack.SerializeInfo("Hp")]
		public int Hp { get; set; }
		[MsgPack.SerializeInfo("Attack")]
		public int Attack { get; set; }
		[MsgPack.SerializeInfo("Defense")]
		public int Defense { get; set; }
		[MsgPack.SerializeInfo("AuraPoint")]
		public int AuraPoint { get; set; }
		public bool EqualsValue(SkillCardStatus skillCardStatus) {
			if (Hp != skillCardStatus.Hp) {
				return false;
			}
			if (Attack != skillCardStatus.Attack) {
				return false;
			}
			if (Defense != skillCardStatus.Defense) {
				return false;
			}
			if (AuraPoint != skillCardStatus.AuraPoint) {
				return false;
			}
			return true;
		}
		public class SkillCardStatusEqualityComparer : EqualityComparer<SkillCardStatus> {
			public override bool Equals(SkillCardStatus v1, SkillCardStatus v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(SkillCardStatus skillCardStatus) {
				// Hashes on Hp alone. Hp is also compared in EqualsValue, so equal statuses always
				// share a hash, and statuses that share only Hp collide.
				return skillCardStatus.Hp.GetHashCode();
			}
		}
	}
	/// <summary>
	/// Pairs a slot Order with a skill card Id to equip there.
	/// </summary>
	public class SkillCardToEquip {
		[MsgPack.SerializeInfo("Order")]
		public int Order { get; set; }
		[MsgPack.SerializeInfo("Id")]
		public string Id { get; set; }
		public bool EqualsValue(SkillCardToEquip skillCardToEquip) {
			if (Order != skillCardToEquip.Order) {
				return false;
			}
			if (Id != skillCardToEquip.Id) {
				return false;
			}
			return true;
		}
		public class SkillCardToEquipEqualityComparer : EqualityComparer<SkillCardToEquip> {
			public override bool Equals(SkillCardToEquip v1, SkillCardToEquip v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(SkillCardToEquip skillCardToEquip) {
				// Hashes on Id only, so the same card in two orders collides but still compares
				// unequal.
				return skillCardToEquip.Id == null ? 0 : skillCardToEquip.Id.GetHashCode();
			}
		}
	}
	/// <summary>
	/// A network endpoint given as an address string and a port; two stages match only when both
	/// agree.
	/// </summary>
	public class Stage {
		[MsgPack.SerializeInfo("IpAddress")]
		public string IpAddress { get; set; }
		[MsgPack.SerializeInfo("Port")]
		public int Port { get; set; }
		public bool EqualsValue(Stage stage) {
			if (IpAddress != stage.IpAddress) {
				return false;
			}
			if (Port != stage.Port) {
				return false;
			}
			return true;
		}
		public class StageEqualityComparer : EqualityComparer<Stage> {
			public override bool Equals(Stage v1, Stage v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(Stage stage) {
				// Hashes on the address, so stages on one host with different ports share a bucket
				// and are separated by EqualsValue.
				return stage.IpAddress == null ? 0 : stage.IpAddress.GetHashCode();
			}
		}
	}
	/// <summary>
	/// Strengthens one character using a list of materials, each with an Id and a Count.
	/// </summary>
	public class StrengthenCharacterRequest : WebAPIRequest<StrengthenCharacterResponse> {
		[MsgPack.SerializeInfo("CharacterId")]
		public string CharacterId { get; set; }
		[MsgPack.SerializeInfo("Materials")]
		public List<StrengtheningMaterial> Materials { get; set; }
		public override string Uri { get { return @"/strengthen_character"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
	/// <summary>
	/// The result of strengthening: the updated character, the experience gained, a Result string,
	/// the returned materials, Gold and a mission flag.
	/// </summary>
	public class StrengthenCharacterResponseData {
		[MsgPack.SerializeInfo("Character")]
		public Character Character { get; set; }
		[MsgPack.SerializeInfo("ObtainedExp")]
		public int ObtainedExp { get; set; }
		[MsgPack.SerializeInfo("Result")]
		public string Result { get; set; }
		[MsgPack.SerializeInfo("Materials")]
		public List<StrengtheningMaterial> Materials { get; set; }
		[MsgPack.SerializeInfo("Gold")]
		public int Gold { get; set; }
		[MsgPack.SerializeInfo("MissionAchieved")]
		public bool MissionAchieved { get; set; }
	}
	public class StrengthenCharacterResponse {
		[MsgPack.SerializeInfo("response")]
		public StrengthenCharacterResponseData response { get; set; }
	}
	/// <summary>
	/// A material id with a quantity, used in both the request and the response.
	/// </summary>
	public class StrengtheningMaterial {
		[MsgPack.SerializeInfo("Id")]
		public string Id { get; set; }
		[MsgPack.SerializeInfo("Count")]
		public int Count { get; set; }
		public bool EqualsValue(StrengtheningMaterial strengtheningMaterial) {
			if (Id != strengtheningMaterial.Id) {
				return false;
			}
			if (Count != strengtheningMaterial.Count) {
				return false;
			}
			return true;
		}
		public class StrengtheningMaterialEqualityComparer : EqualityComparer<StrengtheningMaterial> {
			public override bool Equals(StrengtheningMaterial v1, StrengtheningMaterial v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(StrengtheningMaterial strengtheningMaterial) {
				// Hashes on Id, so two counts of the same material collide and are told apart by
				// Count in EqualsValue.
				return strengtheningMaterial.Id == null ? 0 : strengtheningMaterial.Id.GetHashCode();
			}
		}
	}
	/// <summary>
	/// Strengthens one skill card by consuming other skill cards, listed by id.
	/// </summary>
	public class StrengthenSkillCardRequest : WebAPIRequest<StrengthenSkillCardResponse> {
		[MsgPack.SerializeInfo("SkillCardId")]
		public string SkillCardId { get; set; }
		[MsgPack.SerializeInfo("MaterialSkillCardIds")]
		public List<string> MaterialSkillCardIds { get; set; }
		public override string Uri { get { return @"/strengthen_skill_card"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
	public class StrengthenSkillCardResponseData {
		[MsgPack.SerializeInfo("SkillCard")]
		public SkillCard SkillCard { get; set; }
		/// <summary>
		/// Lists the material ids that were actually used.
		/// </summary>
		[MsgPack.SerializeInfo("UsedMaterialSkillCardIds")]
		public List<string> UsedMaterialSkillCardIds { get; set; }
		[MsgPack.SerializeInfo("Result")]
		public string Result { get; set; }
		[MsgPack.SerializeInfo("ObtainedExp")]
		public int ObtainedExp { get; set; }
		[MsgPack.SerializeInfo("MissionAchieved")]
		public bool MissionAchieved { get; set; }
	}
	public class StrengthenSkillCardResponse {
		[MsgPack.SerializeInfo("response")]
		public StrengthenSkillCardResponseData response { get; set; }
	}
	/// <summary>
	/// A session token with an expiry time; equality needs both to match.
	/// </summary>
	public class Token {
		[MsgPack.SerializeInfo("SessionToken")]
		public string SessionToken { get; set; }
		[MsgPack.SerializeInfo("ExpireTime")]
		public int ExpireTime { get; set; }
		public bool EqualsValue(Token token) {
			if (SessionToken != token.SessionToken) {
				return false;
			}
			if (ExpireTime != token.ExpireTime) {
				return false;
			}
			return true;
		}
		public class TokenEqualityComparer : EqualityComparer<Token> {
			public override bool Equals(Token v1, Token v2) {
				return v1.EqualsValue(v2);
			}
			public override int GetHashCode(Token token) {
				// A null token hashes to 0, consistent with two null tokens being equal.
				return token.SessionToken == null ? 0 : token.SessionToken.GetHashCode();
			}
		}
	}
	/// <summary>
	/// Sends a new player message; the response reports only whether a mission was achieved.
	/// </summary>
	public class UpdatePlayerMessageRequest : WebAPIRequest<UpdatePlayerMessageResponse> {
		[MsgPack.SerializeInfo("Message")]
		public string Message { get; set; }
		public override string Uri { get { return @"/update_player_message"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
	public class UpdatePlayerMessageResponseData {
		[MsgPack.SerializeInfo("MissionAchieved")]
		public bool MissionAchieved { get; set; }
	}
	public class UpdatePlayerMessageResponse {
		[MsgPack.SerializeInfo("response")]
		public UpdatePlayerMessageResponseData response { get; set; }
	}
	/// <summary>
	/// Targets a stage by ServerId and Port and sets its JoinLimit flag; the response data is
	/// empty.
	/// </summary>
	public class UpdateStageJoinLimitRequest : WebAPIRequest<UpdateStageJoinLimitResponse> {
		[MsgPack.SerializeInfo("ServerId")]
		public string ServerId { get; set; }
		[MsgPack.SerializeInfo("Port")]
		public int Port { get; set; }
		[MsgPack.SerializeInfo("JoinLimit")]
		public bool JoinLimit { get; set; }
		public override string Uri { get { return @"/update_stage_join_limit"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
	public class UpdateStageJoinLimitResponseData {
	}
	public class UpdateStageJoinLimitResponse {
		[MsgPack.SerializeInfo("response")]
		public UpdateStageJoinLimitResponseData response { get; set; }
	}
	/// <summary>
	/// Sends request-side teams (RequestTeam) and receives ResponseTeam values, so the two
	/// directions use different team types.
	/// </summary>
	public class UpdateTeamsRequest : WebAPIRequest<UpdateTeamsResponse> {
		[MsgPack.SerializeInfo("Teams")]
		public List<RequestTeam> Teams { get; set; }
		public override string Uri { get { return @"/update_teams"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
	public class UpdateTeamsResponseData {
		[MsgPack.SerializeInfo("Teams")]
		public List<ResponseTeam> Teams { get; set; }
	}
	public class UpdateTeamsResponse {
		[MsgPack.SerializeInfo("response")]
		public UpdateTeamsResponseData response { get; set; }
	}
}
