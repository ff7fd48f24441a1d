// Stand-in for the GameSparks SDK's responses (GameSparks.Core GSTypedResponse, GameSparks.Api.Responses;
// the SDK and its server are not available here): read-only views over the answer's JSON data, with
// the members the game calls. A missing field reads as null, as in the SDK.
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Core
{
	public class GSTypedResponse
	{
		protected readonly GSData response;

		public GSTypedResponse(GSData response)
		{
			this.response = response ?? new GSData();
		}

		public bool HasErrors { get { return response.ContainsKey("error"); } }
		public GSData Errors { get { return response.GetGSData("error"); } }
		public string JSONString { get { return response.JSON; } }
		public GSData ScriptData { get { return response.GetGSData("scriptData"); } }
	}
}

namespace GameSparks.Api.Responses
{
	public class AuthenticationResponse : GSTypedResponse
	{
		public AuthenticationResponse(GSData data) : base(data) { }

		public bool? NewPlayer { get { return response.GetBoolean("newPlayer"); } }
	}

	public class RegistrationResponse : GSTypedResponse
	{
		public RegistrationResponse(GSData data) : base(data) { }
	}

	public class LogEventResponse : GSTypedResponse
	{
		public LogEventResponse(GSData data) : base(data) { }
	}

	public class AccountDetailsResponse : GSTypedResponse
	{
		public AccountDetailsResponse(GSData data) : base(data) { }

		public GSData VirtualGoods { get { return response.GetGSData("virtualGoods"); } }
	}

	public class BuyVirtualGoodResponse : GSTypedResponse
	{
		public class _Boughtitem
		{
			readonly GSData _data;

			public _Boughtitem(GSData data) { _data = data; }

			public string ShortCode { get { return _data.GetString("shortCode"); } }
		}

		public BuyVirtualGoodResponse(GSData data) : base(data) { }

		public IEnumerable<_Boughtitem> BoughtItems
		{
			get
			{
				var items = new List<_Boughtitem>();
				IList<GSData> list = response.GetGSDataList("boughtItems");
				if (list != null) foreach (GSData item in list) items.Add(new _Boughtitem(item));
				return items;
			}
		}

		public long? Currency1Added { get { return response.GetLong("currency1Added"); } }
		public long? Currency2Added { get { return response.GetLong("currency2Added"); } }
		public IList<string> TransactionIds { get { return response.GetStringList("transactionIds"); } }
	}

	public class MatchmakingResponse : GSTypedResponse
	{
		public MatchmakingResponse(GSData data) : base(data) { }
	}

	// Built by the game itself from the match's port / host / accessToken (see GameSparks.RT).
	public class FindMatchResponse : GSTypedResponse
	{
		public FindMatchResponse(GSData data) : base(data) { }

		public string AccessToken { get { return response.GetString("accessToken"); } }
		public string Host { get { return response.GetString("host"); } }
		public int? Port { get { return response.GetInt("port"); } }
	}
}
