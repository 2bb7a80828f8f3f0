using System.Collections.Generic;
using AlraVex;
using Jalbelio.Events;

namespace Jalbelio.Leaderboard
{
	/// <summary>
	/// The game's leaderboard, announced as the sticky provider: once the user is known it sends
	/// the user's name, fbid and country, then fetches the weekly ranks (carrying any unsent
	/// wins); every ended tournament fetches them again.
	/// </summary>
	public class LeaderboardManager : LeaderboardBase
	{
		UserManager userManager;
		bool userDataRequestInprogress;

		public LeaderboardManager()
		{
			EventBus.Instance.AddListener<TournamentChannel.TournamentEnded>(this, AtTournamentEnded);
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<UserManager>>(this, e =>
			{
				userManager = e.instance;
				SendUserDataToServer();
			});
			EventBus.Instance.Publish(new StickyChannel.ProviderRequestAsync<LeaderboardManager>(this));
		}

		/// <summary>
		/// Waits for the UserManager, and for an earlier UserData request to answer.
		/// </summary>
		public override void SendUserDataToServer()
		{
			if (userManager == null || userDataRequestInprogress)
			{
				return;
			}
			userDataRequestInprogress = true;
			Player user = userManager.userPlayer;
			Dictionary<string, string> paramList = new Dictionary<string, string>
			{
				{ "name", user.GetFirstName() },
				{ "fbid", user.HasFacebookId() ? user.GetFacebookId() : "0" },
				{ "country", user.GetCountry().ToString() }
			};
			UpdateUserData(paramList, new WebRequest.WebRequestCallback((WebRequest.Result result) =>
			{
				userDataRequestInprogress = false;
				connectionEstablied = true;
				FetchRankDataFromServer(LeaderboardTypes.Types.GLOBAL_WEEKLY);
			}, (WebRequest.Result result) =>
			{
				userDataRequestInprogress = false;
				Log("LDB", "UserData failed " + result.statusCode);
			}));
		}
	}
}
