/*
 * Adjusts AI difficulty around each game. On StartGame it records the local player. When a board
 * is ready, the local player gets a temporary level modifier for the current tournament round, and
 * any other player takes the local user's level. When a game finishes, a win or loss updates the
 * local player's real level through PlayerAILevelHelper, and the modifier is cleared on a loss or
 * after winning round 3. The user and tournament managers arrive through sticky provider events
 * and must be set before the board-ready and finish events use them.
 */
using System.Collections.Generic;
using Jalbelio.BoardMessages;
using Jalbelio.Events;
using AlraVex;

namespace AlraVex
{
	public class PlayerRealtimeModifiers : Jalbelio.Base.MHModel
	{

		TournamentManager tournamentManager;

		List<Player> currentGamePlayers;

		Player localPlayer;

		Player otherRandomPlayer;

		// The level modifier per tournament round based on (hence changing) all realtime gameplay preferences
		// "default_mobile" must be always implemented
		private Dictionary<string, Dictionary<string, int>> levelModifiersDict = new Dictionary<string, Dictionary<string, int>> {
			{"default_mobile", 
				new Dictionary<string, int> {
					{"round1", -3},
					{"round2", 3},
					{"round3", 12}
				}

			}
		};

		UserManager userManager;

		public PlayerRealtimeModifiers()
		{
		    EventBus.Instance.AddListener<GameChannel.StartGame>(this, AtStartGame);
			EventBus.Instance.AddListener<GameChannel.TheGameHasFinished>(this, AtTheGameHasFinished);
			EventBus.Instance.AddListener<GameChannel.BoardReadyAfterInitPlayer>(this, AtBoardReadyAfterInitPlayer);

		    EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<UserManager>>(this, ev =>
			{
				userManager = ev.instance;
			});
		    EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, ev =>
			{
				tournamentManager = ev.instance as TournamentManager;
			});
		}

		#region GameChannel

		private void AtStartGame(GameChannel.StartGame e)
		{
			// Keeps the first local player in the list, or null if there is none.
			currentGamePlayers = e.players;
			localPlayer = null;
			foreach (Player player in currentGamePlayers)
			{
				if (player.isLocalPlayer)
				{
					localPlayer = player;
					break;
				}
			}
		}

		private void AtTheGameHasFinished(GameChannel.TheGameHasFinished e)
		{
			if (localPlayer != null)
			{
				ResultType result = e.gameResult.GetResult();

			    // Won and Won4K both raise the level. Other results besides Lost change nothing.
			    if (result == ResultType.Won || result ==  ResultType.Won4K)
				{
					// remove level modifier on player mode, after round 3 is won
					if (tournamentManager.GetCurrentTournamentModel() != null && tournamentManager.GetCurrentTournamentModel().GetRoundNumber()==3){
						localPlayer.gameData.SetLevelTemporaryModifier(0);
					}

					this.Log("PRM", "Increasing AI level for player");
					PlayerAILevelHelper.UpdatePlayerRealLevelAtWon(localPlayer);
			    }
			    else if (result == ResultType.Lost)
				{
					// A loss clears the round modifier in any round before the real level is
					// lowered.
					localPlayer.gameData.SetLevelTemporaryModifier(0);
					this.Log("PRM", "Lowering AI level for player");
					PlayerAILevelHelper.UpdatePlayerRealLevelAtLose(localPlayer);
			    }
			}
			else
			{
				this.Log("PRM", "no localPlayer");
			}
		}

		private void AtBoardReadyAfterInitPlayer(GameChannel.BoardReadyAfterInitPlayer e)
		{
			// For the local player this acts only inside a tournament. For any other player, the
			// else branch copies the user's level including its temporary modifier, and SetLevel
			// then sanitizes it and publishes the change.
			if (e.board.player.isLocalPlayer){

				if (tournamentManager.GetCurrentTournamentModel() != null)
				{
					// Chooses the modifier table from a config value. For example, with
					// default_mobile, round 2 sets 3, so a stored level of 10 reads as 13 from
					// GetLevel.
					string buildName = Jalbelio.Base.MHModel.GetLorroVel<AutoOpponentLorroVel>().round_level_modifier.AsString;
					if (!levelModifiersDict.ContainsKey(buildName))
					{
						// Not implemented for this build, use default
						UnityEngine.Debug.LogError("hint_strategy_chance_score in build is not implemented " + buildName);
						buildName = "default_mobile";
					}

					// Round numbers other than 1, 2 and 3 leave the modifier unchanged.
					switch (tournamentManager.GetCurrentTournamentModel().GetRoundNumber())
					{
						case 1:
						e.board.player.gameData.SetLevelTemporaryModifier(levelModifiersDict[buildName]["round1"]);
						break;
						case 2:
						e.board.player.gameData.SetLevelTemporaryModifier(levelModifiersDict[buildName]["round2"]);
						break;
						case 3:
						e.board.player.gameData.SetLevelTemporaryModifier(levelModifiersDict[buildName]["round3"]);
						break;
					}

				}

			}
			else {
				// take the level of the local player
				e.board.player.SetLevel(userManager.userPlayer.GetLevel());
			}
		}

		#endregion
	}
}
