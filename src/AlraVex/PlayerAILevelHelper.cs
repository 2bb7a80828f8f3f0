using System.Collections.Generic;
using Jalbelio.Base;
using UnityEngine;

namespace AlraVex
{
	/// <summary>
	/// Turns a computer opponent's level (AutoOpponentLorroVel.min_level..max_level) into its
	/// timings and magic use: a higher level thinks faster. The user's real level goes up with a
	/// win and down with a loss.
	/// </summary>
	public class PlayerAILevelHelper : MHModel
	{
		readonly AutoOpponentLorroVel settings;

		public PlayerAILevelHelper()
		{
			settings = GetLorroVel<AutoOpponentLorroVel>() ?? new AutoOpponentLorroVel();
		}

		public int SanitizeLevel(int level)
		{
			return Mathf.Clamp(level, settings.min_level.AsInt, settings.max_level.AsInt);
		}

		public int GetDefaultLevel()
		{
			return (settings.min_level.AsInt + settings.max_level.AsInt) / 2;
		}

		public Dictionary<string, float> GetMinMaxTimingsHintStrategy(int level)
		{
			float min = settings.min_level.AsInt;
			float span = Mathf.Max(1, settings.max_level.AsInt - min);
			float minMove = Mathf.Lerp(4f, 0.8f, (level - min) / span);
			return new Dictionary<string, float>
			{
				{ "min_move", minMove },
				{ "max_move", minMove * 2 },
				{ "extra_fake_operations", 3 },
				{ "min_stuck_seconds", 20 },
				{ "min_start", 1 },
				{ "max_start", 3 }
			};
		}

		public int GetPlayerMagicCount()
		{
			return 2;
		}

		/// <summary>
		/// Key: a range of the user's lead in points; value: the chance in percent.
		/// </summary>
		public Dictionary<int[], int> GetChancesForScoreDifferenceToUseMagic()
		{
			return new Dictionary<int[], int>
			{
				{ new[] { 5, 19 }, 25 },
				{ new[] { 20, 154 }, 60 }
			};
		}

		public int GetOperationsCountToUseMagic()
		{
			return 3;
		}

		public static void UpdatePlayerRealLevelAtWon(Player player)
		{
			player.SetLevel(player.GetLevel(false) + 1);
		}

		public static void UpdatePlayerRealLevelAtLose(Player player)
		{
			player.SetLevel(player.GetLevel(false) - 1);
		}
	}
}
