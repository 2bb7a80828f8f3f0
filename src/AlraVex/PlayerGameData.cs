/*
 * Per-game state for one player: card counters, board and timer, score, stuck and bundle flags,
 * and a temporary level modifier that Player.GetLevel adds to the stored level. The modifier and
 * the stuck flag publish PropertyUpdate events on the owning player's bus when they change.
 * Becoming stuck also notifies the board's end-game bus, so board must be assigned before
 * SetStuck(true). Score, bundle and counters change silently.
 */
using Jalbelio.BoardMessages;
using static Jalbelio.Events.PrivateChannel;
using Jalbelio.SinglePlayer;

using UnityEngine;


namespace AlraVex
{
	public class PlayerGameData : Jalbelio.Base.MHModel
	{
		public int CardsSent { get; set; }
		
		public int CardsSentFirst { get; set; }
		
		public int KingsBonus { get; set; }

		public BoardTimer boardTimer { get; set; }

		public SolitaireBoardModel board = null;

		/// <summary>
		/// May be negative; for example, tournament round 1 sets -3.
		/// </summary>
		private int _levelTemporaryModifier;
		private bool _stuck = false;
		private bool _bundle = false;
		private int _score;
		private Player player;

		public PlayerGameData(Player player)
		{
			this.player = player;
		}

		public int GetLevelTemporaryModifier()
		{
			return _levelTemporaryModifier;
		}

		public void SetLevelTemporaryModifier(int newValue)
		{
			if (_levelTemporaryModifier != newValue)
			{
				var property = new PropertyUpdate<int>();
				property.oldValue = _levelTemporaryModifier;
				_levelTemporaryModifier = newValue;
				property.newValue = _levelTemporaryModifier;
				property.name = "level_modifier";
				player.myBus.Publish(property);
			}
		}

		public void SetStuck(bool stuck)
		{
			if (_stuck != stuck)
			{
				var property = new PropertyUpdate<bool>();
				property.oldValue = _stuck;
				_stuck = stuck;
				property.newValue = _stuck;
				property.name = "stuck";
				player.myBus.Publish(property);

				// Only the false-to-true transition sends UserGotStuck; repeated true calls do
				// nothing.
				if (stuck)
				{
					board.endGameManagerBus.Publish(new BoardChannel.UserGotStuck(player));
				}
			}
		}

		public bool IsStuck()
		{
			return _stuck;
		}

		public void SetBundle(bool bundle)
		{
			this._bundle = bundle;
		}

		public bool IsBundle()
		{
			return _bundle;
		}

		/// <summary>
		/// Overwrites the score with no event; AddPlayerScore adds to it the same way.
		/// </summary>
		public void SetPlayerScore(int score)
		{
			_score = score;
		}

		public void AddPlayerScore(int addPoints)
		{
			_score += addPoints;
		}

		public int GetPlayerScore()
		{
			return _score;
		}
		
	}
}
