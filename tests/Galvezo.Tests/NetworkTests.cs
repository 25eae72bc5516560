using System;
using System.Collections.Generic;
using Galvezo.Api;
using Galvezo.Network.MsgPack;
using Galvezo.Network.Rpc;
using Galvezo.Server;
using Galvezo.Utility;
using Galvezo.Utility.Config;
using Galvezo.Utility.TimeSyncronize;
using UniRx;
using Xunit;

namespace Galvezo.Tests
{
	public class NetworkTests
	{
		[Fact]
		public void RequestReachesTheApiStandInAndItsTypedResponseArrives()
		{
			World.Start();
			LoginResponse got = null;
			Requester.Send(new LoginRequest { LinkSessionToken = "link-token", OsType = "android" }, r => got = r);
			World.Run(() => got != null);

			Assert.Equal(ApiAnswers.SessionToken, got.response.Token.SessionToken);
			Assert.Equal("link-token", ((LoginRequest)ApiServer.LastRequest("/login")).LinkSessionToken);

			GetLobbyResponse lobby = null;
			Requester.Send(new GetLobbyRequest(), r => lobby = r);
			World.Run(() => lobby != null);
			Assert.Equal(StandIns.Settings.Lobby, lobby.response.Lobby.Port);
			Assert.Equal(ApiAnswers.LobbyToken, lobby.response.LobbyAuthToken);
		}

		[Fact]
		public void RpcErrorArrivesInTheErrorCallback()
		{
			World.Start();
			// Only the next /get_lobby call fails, with the code "invalid_state"; later calls
			// answer normally.
			ApiServer.FailNext("/get_lobby", "invalid_state");
			RpcErrorException error = null;
			bool succeeded = false, failed = false;
			// The overload with an error callback must call only that one on an RPC error; the
			// success callback stays unused.
			Requester.Send(new GetLobbyRequest(), r => succeeded = true, e => { error = e; failed = true; });
			World.Run(() => failed);

			Assert.False(succeeded);
			Assert.Equal("invalid_state", error.Response.Content.Code);
		}

		[Fact]
		public void SerializerRoundTripsNestedObjectsListsAndEnums()
		{
			var request = new FinishQuestRequest
			{
				ServerId = "s1", Port = 7, Succeeded = true, QuestId = "q1", RequiredTime = 12.5f,
				PlayersInfo = new List<FinishedPlayerInfo> { new FinishedPlayerInfo { PlayerId = 3, CharacterIds = new List<string> { "c1", "c2" } } },
				Rewards = new List<Reward> { new Reward { Type = "jenny", Id = "r1", Count = 100 } },
			};
			// Serialize then Deserialize must give back the nested lists and their items, not just
			// the top-level fields.
			var back = MsgPackSerializer.Deserialize<FinishQuestRequest>(MsgPackSerializer.Serialize(request));

			// Comparing arrays checks five fields in a single assertion.
			Assert.Equal(new object[] { "s1", 7, true, "q1", 12.5f }, new object[] { back.ServerId, back.Port, back.Succeeded, back.QuestId, back.RequiredTime });
			Assert.Equal(3, back.PlayersInfo[0].PlayerId);
			Assert.Equal(new[] { "c1", "c2" }, back.PlayersInfo[0].CharacterIds);
			Assert.Equal(100, back.Rewards[0].Count);

			// An enum field and an int inside a nested response object must survive the round
			// trip.
			var login = new LoginResponse { response = new LoginResponseData { TutorialProgress = TutorialProgress.GashaCasted, AchievedMissionCount = 2 } };
			var loginBack = MsgPackSerializer.Deserialize<LoginResponse>(MsgPackSerializer.Serialize(login));
			Assert.Equal(TutorialProgress.GashaCasted, loginBack.response.TutorialProgress);
			Assert.Equal(2, loginBack.response.AchievedMissionCount);
		}

		[Fact]
		public void SystemGuideAppliesTheServerAddresses()
		{
			World.Start();
			bool done = false;
			new Api.GetSystemGuideRequest().Send().Subscribe(_ => done = true);
			World.Run(() => done);

			// The system guide response sets the cache server URI, the NTP port and the master
			// version kept in SceneShared.
			Assert.Equal(StandIns.Settings.Url(StandIns.Settings.Cache), NetworkHost.CacheServerUri);
			Assert.Equal(StandIns.Settings.Ntp, NetworkHost.NtpServerPort);
			Assert.Equal(ApiAnswers.MasterVersion, SceneShared.Instance.Get<string>(SceneSharedKey.MasterVersion));
		}

		[Fact]
		public void NtpSynchronizerTakesItsTimeFromTheServer()
		{
			World.Start();
			NtpServer.ClockOffset = TimeSpan.FromHours(2);
			try
			{
				NtpRequester.SetRequestUrl("127.0.0.1", StandIns.Settings.Ntp);
				bool done = false;
				NtpSynchronizer.Synchronize().Subscribe(_ => done = true);
				World.Run(() => done);

				var ahead = NtpSynchronizer.GetDateTime() - DateTime.UtcNow;
				// With the server two hours ahead, the synchronized time must be within a minute
				// either side of 120 minutes ahead of UTC.
				Assert.InRange(ahead.TotalMinutes, 119, 121);
				// TimeSynchronizer.Now is expected to run 11 hours ahead of UTC, within a minute
				// either way.
				Assert.InRange((TimeSynchronizer.Now - DateTime.UtcNow).TotalMinutes, 11 * 60 - 1, 11 * 60 + 1);
			}
			finally
			{
				NtpServer.ClockOffset = TimeSpan.Zero;
			}
		}
	}
}
