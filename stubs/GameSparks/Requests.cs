// Stand-in for the GameSparks SDK's requests (GameSparks.Core GSTypedRequest, GameSparks.Api.Requests;
// the SDK and its server are not available here): the requests and setters the game calls. Send
// queues the request; the in-process server (GSLocalServer, whose header says how each request is
// answered) answers it through the callback on the next frame.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;

namespace GameSparks.Core
{
	public abstract class GSTypedRequest<SelfType, ResponseType>
		where SelfType : GSTypedRequest<SelfType, ResponseType>
		where ResponseType : GSTypedResponse
	{
		protected readonly GSRequestData request = new GSRequestData();

		protected GSTypedRequest(string requestType)
		{
			request.AddString("@class", "." + requestType);
		}

		/// <summary>
		/// The flag is only stored. No Answer reads it, so nothing is kept or resent, unlike the
		/// SDK, where a durable request is persisted and retried until the service can be reached.
		/// </summary>
		public SelfType SetDurable(bool durable)
		{
			request.AddBoolean("durable", durable);
			return (SelfType)this;
		}

		public void Send(Action<ResponseType> callback)
		{
			GSLocalServer.Post(() =>
			{
				ResponseType response = Build(new GSData(GSJson.Wire(Answer())));
				if (callback != null) callback(response);
			});
		}

		internal abstract Dictionary<string, object> Answer();

		internal abstract ResponseType Build(GSData data);
	}
}

namespace GameSparks.Api.Requests
{
	using GameSparks.Core;

	public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
	{
		readonly GSRequestData _attributes = new GSRequestData();

		public LogEventRequest() : base("LogEventRequest") { }

		public LogEventRequest SetEventKey(string eventKey) { request.AddString("eventKey", eventKey); return this; }

		public LogEventRequest SetEventAttribute(string key, long value) { _attributes.AddNumber(key, value); return this; }

		internal override Dictionary<string, object> Answer() { return GSLocalServer.LogEvent(request.GetString("eventKey"), _attributes.BaseData); }
		internal override LogEventResponse Build(GSData data) { return new LogEventResponse(data); }
	}

	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
	{
		public DeviceAuthenticationRequest() : base("DeviceAuthenticationRequest") { }

		internal override Dictionary<string, object> Answer() { return GSLocalServer.DeviceAuthentication(); }
		internal override AuthenticationResponse Build(GSData data) { return new AuthenticationResponse(data); }
	}

	public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
	{
		public AuthenticationRequest() : base("AuthenticationRequest") { }

		public AuthenticationRequest SetUserName(string userName) { request.AddString("userName", userName); return this; }
		public AuthenticationRequest SetPassword(string password) { request.AddString("password", password); return this; }

		internal override Dictionary<string, object> Answer() { return GSLocalServer.Authentication(request.GetString("userName"), request.GetString("password")); }
		internal override AuthenticationResponse Build(GSData data) { return new AuthenticationResponse(data); }
	}

	public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
	{
		public RegistrationRequest() : base("RegistrationRequest") { }

		public RegistrationRequest SetDisplayName(string displayName) { request.AddString("displayName", displayName); return this; }
		public RegistrationRequest SetUserName(string userName) { request.AddString("userName", userName); return this; }
		public RegistrationRequest SetPassword(string password) { request.AddString("password", password); return this; }

		internal override Dictionary<string, object> Answer()
		{
			return GSLocalServer.Registration(request.GetString("displayName"), request.GetString("userName"), request.GetString("password"));
		}
		internal override RegistrationResponse Build(GSData data) { return new RegistrationResponse(data); }
	}

	public class GameCenterConnectRequest : GSTypedRequest<GameCenterConnectRequest, AuthenticationResponse>
	{
		public GameCenterConnectRequest() : base("GameCenterConnectRequest") { }

		public GameCenterConnectRequest SetDisplayName(string value) { request.AddString("displayName", value); return this; }
		public GameCenterConnectRequest SetExternalPlayerId(string value) { request.AddString("externalPlayerId", value); return this; }
		public GameCenterConnectRequest SetPublicKeyUrl(string value) { request.AddString("publicKeyUrl", value); return this; }
		public GameCenterConnectRequest SetSalt(string value) { request.AddString("salt", value); return this; }
		public GameCenterConnectRequest SetSignature(string value) { request.AddString("signature", value); return this; }
		public GameCenterConnectRequest SetTimestamp(long value) { request.AddNumber("timestamp", value); return this; }
		public GameCenterConnectRequest SetSwitchIfPossible(bool value) { request.AddBoolean("switchIfPossible", value); return this; }
		public GameCenterConnectRequest SetSyncDisplayName(bool value) { request.AddBoolean("syncDisplayName", value); return this; }

		/// <summary>
		/// Every value set above is ignored, because Answer passes only the platform name; the same
		/// holds for the Steam and Facebook requests below. The real service checks the Game Center
		/// signature, the Steam session ticket or the Facebook access token before it connects the
		/// player.
		/// </summary>
		internal override Dictionary<string, object> Answer() { return GSLocalServer.Connect("Game Center"); }
		internal override AuthenticationResponse Build(GSData data) { return new AuthenticationResponse(data); }
	}

	public class SteamConnectRequest : GSTypedRequest<SteamConnectRequest, AuthenticationResponse>
	{
		public SteamConnectRequest() : base("SteamConnectRequest") { }

		public SteamConnectRequest SetDoNotLinkToCurrentPlayer(bool value) { request.AddBoolean("doNotLinkToCurrentPlayer", value); return this; }
		public SteamConnectRequest SetSessionTicket(string value) { request.AddString("sessionTicket", value); return this; }
		public SteamConnectRequest SetSwitchIfPossible(bool value) { request.AddBoolean("switchIfPossible", value); return this; }
		public SteamConnectRequest SetSyncDisplayName(bool value) { request.AddBoolean("syncDisplayName", value); return this; }

		internal override Dictionary<string, object> Answer() { return GSLocalServer.Connect("Steam"); }
		internal override AuthenticationResponse Build(GSData data) { return new AuthenticationResponse(data); }
	}

	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
	{
		public FacebookConnectRequest() : base("FacebookConnectRequest") { }

		public FacebookConnectRequest SetAccessToken(string value) { request.AddString("accessToken", value); return this; }

		internal override Dictionary<string, object> Answer() { return GSLocalServer.Connect("Facebook"); }
		internal override AuthenticationResponse Build(GSData data) { return new AuthenticationResponse(data); }
	}

	public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
	{
		public AccountDetailsRequest() : base("AccountDetailsRequest") { }

		internal override Dictionary<string, object> Answer() { return GSLocalServer.AccountDetails(); }
		internal override AccountDetailsResponse Build(GSData data) { return new AccountDetailsResponse(data); }
	}

	public class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
	{
		public GooglePlayBuyGoodsRequest() : base("GooglePlayBuyGoodsRequest") { }

		public GooglePlayBuyGoodsRequest SetUniqueTransactionByPlayer(bool value) { request.AddBoolean("uniqueTransactionByPlayer", value); return this; }
		public GooglePlayBuyGoodsRequest SetSignature(string value) { request.AddString("signature", value); return this; }
		public GooglePlayBuyGoodsRequest SetSignedData(string value) { request.AddString("signedData", value); return this; }

		/// <summary>
		/// The signature and signed data are ignored here, as are the receipts of the iOS and
		/// Amazon requests below. The real service validates a purchase with the store before it
		/// grants goods; this one answers without any such check.
		/// </summary>
		internal override Dictionary<string, object> Answer() { return GSLocalServer.BuyGoods(); }
		internal override BuyVirtualGoodResponse Build(GSData data) { return new BuyVirtualGoodResponse(data); }
	}

	public class IOSBuyGoodsRequest : GSTypedRequest<IOSBuyGoodsRequest, BuyVirtualGoodResponse>
	{
		public IOSBuyGoodsRequest() : base("IOSBuyGoodsRequest") { }

		public IOSBuyGoodsRequest SetUniqueTransactionByPlayer(bool value) { request.AddBoolean("uniqueTransactionByPlayer", value); return this; }
		public IOSBuyGoodsRequest SetReceipt(string value) { request.AddString("receipt", value); return this; }

		internal override Dictionary<string, object> Answer() { return GSLocalServer.BuyGoods(); }
		internal override BuyVirtualGoodResponse Build(GSData data) { return new BuyVirtualGoodResponse(data); }
	}

	public class AmazonBuyGoodsRequest : GSTypedRequest<AmazonBuyGoodsRequest, BuyVirtualGoodResponse>
	{
		public AmazonBuyGoodsRequest() : base("AmazonBuyGoodsRequest") { }

		public AmazonBuyGoodsRequest SetUniqueTransactionByPlayer(bool value) { request.AddBoolean("uniqueTransactionByPlayer", value); return this; }
		public AmazonBuyGoodsRequest SetAmazonUserId(string value) { request.AddString("amazonUserId", value); return this; }
		public AmazonBuyGoodsRequest SetReceiptId(string value) { request.AddString("receiptId", value); return this; }

		internal override Dictionary<string, object> Answer() { return GSLocalServer.BuyGoods(); }
		internal override BuyVirtualGoodResponse Build(GSData data) { return new BuyVirtualGoodResponse(data); }
	}

	public class MatchmakingRequest : GSTypedRequest<MatchmakingRequest, MatchmakingResponse>
	{
		public MatchmakingRequest() : base("MatchmakingRequest") { }

		public MatchmakingRequest SetMatchShortCode(string value) { request.AddString("matchShortCode", value); return this; }
		public MatchmakingRequest SetSkill(long value) { request.AddNumber("skill", value); return this; }
		public MatchmakingRequest SetAction(string value) { request.AddString("action", value); return this; }

		internal override Dictionary<string, object> Answer()
		{
			return GSLocalServer.Matchmaking(request.GetString("matchShortCode"), request.GetLong("skill"), request.GetString("action"));
		}
		internal override MatchmakingResponse Build(GSData data) { return new MatchmakingResponse(data); }
	}
}
