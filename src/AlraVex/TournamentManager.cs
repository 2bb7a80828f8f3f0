using System.Collections.Generic;
using AlraVex.MHSerializationChannel;
using DG.Tweening;
using Jalbelio.Base;
using Jalbelio.Currencies;
using Jalbelio.Events;
using UnityEngine;

namespace AlraVex
{
	/// <summary>
	/// Keeps the result of the last game before the other listeners read it: from the PauseGame
	/// that carries it, then from TheGameHasFinished (it is made at app start, so it hears both
	/// first). Knows the local player from the UserManager. Announced as the sticky provider of
	/// BaseTournamentManager.
	/// </summary>
	public abstract class BaseTournamentManager : MHModel
	{
		protected IEndGameResult gameResult;
		UserManager userManager;

		protected BaseTournamentManager()
		{
			eventBus.AddListener<GameChannel.PauseGame>(this, e =>
			{
				if (e.temporaryResult != null)
				{
					gameResult = e.temporaryResult;
				}
			});
			eventBus.AddListener<GameChannel.TheGameHasFinished>(this, AtTheGameHasFinished);
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<UserManager>>(this, e => userManager = e.instance);
		}

		public IEndGameResult GetGameResult()
		{
			return gameResult;
		}

		public Player GetLocalPlayer()
		{
			return userManager.userPlayer;
		}

		protected virtual void AtTheGameHasFinished(GameChannel.TheGameHasFinished e)
		{
			gameResult = e.gameResult;
		}

		protected void Announce()
		{
			eventBus.Publish(new StickyChannel.ProviderRequestAsync<BaseTournamentManager>(this));
		}
	}

	/// <summary>
	/// The tournaments against computer opponents and the practice game of a new player. A lost
	/// tournament starts a cooldown (TournamentLorroVel.cooldown_seconds, from a start time kept in
	/// prefs) before the next one; a tournament without cooldown can be spent to skip it.
	/// </summary>
	public class TournamentManager : BaseTournamentManager
	{
		const string COOLDOWN_START_KEY = "ppKeyTournamentCooldownStart";
		const string PRACTICE_PLAYED_KEY = "ppKeyPracticeGamePlayed";

		protected Tournament currentTournament;
		protected Tournament practiceGame;
		bool cooldownOn;
		readonly int cooldownSeconds;

		public TournamentManager()
		{
			cooldownSeconds = (GetLorroVel<TournamentLorroVel>() ?? new TournamentLorroVel()).cooldown_seconds.AsInt;
			eventBus.AddListener<TournamentChannel.SetCooldownStartTime>(this, e => SetCooldownStartTime(e.startTime));
			eventBus.AddListener<GameChannel.StartGame>(this, e =>
			{
				if (GetRoundModel() != null)
				{
					eventBus.Publish(new NavigationChannelTournament.TournamentRoundStart());
				}
			});
			cooldownOn = GetCooldownSecondsRemained() > 0;
			if (cooldownOn)
			{
				WatchCooldown();
			}
			Announce();
		}

		public ITournament GetCurrentTournamentModel()
		{
			return currentTournament;
		}

		public ITournament GetPracticeGameModel()
		{
			return practiceGame;
		}

		/// <summary>
		/// The tournament or practice game whose round is played now.
		/// </summary>
		public Tournament GetRoundModel()
		{
			return practiceGame ?? currentTournament;
		}

		public bool IsInTournamentRound()
		{
			return practiceGame == null && currentTournament != null;
		}

		public bool WasPracticePlayed()
		{
			return (bool)MHPlayerPrefs.GetPref(PrefType.BOOL, PRACTICE_PLAYED_KEY, false);
		}

		public void StartPractice()
		{
			practiceGame = new Tournament(TournamentType.PRACTICE, GetLocalPlayer(), OpponentsDBHelper.GetRandomOpponents(1));
		}

		/// <summary>
		/// Starts a new tournament unless one is still being played.
		/// </summary>
		public virtual void StartTournament()
		{
			practiceGame = null;
			if (currentTournament != null && !currentTournament.IsOver())
			{
				return;
			}
			currentTournament = NewTournament(OpponentsDBHelper.GetRandomOpponents(Tournament.ROUNDS));
			eventBus.Publish(new TournamentChannel.TournamentStarted());
		}

		protected virtual Tournament NewTournament(List<Player> opponents)
		{
			return new Tournament(TournamentType.TOURNAMENT, GetLocalPlayer(), opponents);
		}

		protected override void AtTheGameHasFinished(GameChannel.TheGameHasFinished e)
		{
			base.AtTheGameHasFinished(e);
			Tournament played = GetRoundModel();
			if (played == null)
			{
				return;
			}
			int round = played.GetRoundNumber();
			played.SetRoundResult(gameResult);
			if (played == practiceGame)
			{
				MHPlayerPrefs.SetPref(PrefType.BOOL, PRACTICE_PLAYED_KEY, true);
			}
			eventBus.Publish(new NavigationChannelTournament.TournamentRoundEnd(played, gameResult, round));
			if (played == practiceGame || !played.IsOver())
			{
				return;
			}
			bool won = played.IsFinishedWithFinalePlayed();
			eventBus.Publish(new TournamentChannel.TournamentEnded(won));
			eventBus.Publish(new TournamentChannel.TournamentOriginChanged(won ? TournamentStartOrigin.TournamentWin : TournamentStartOrigin.TournamentCooldownAfterLoss));
			if (!won)
			{
				SetCooldownStartTime(DateTimeUtil.GetUnixTimestamp());
				cooldownOn = true;
				eventBus.Publish(new TournamentChannel.CooldownStarted());
				WatchCooldown();
			}
		}

		public int GetCooldownSecondsRemained()
		{
			int start = (int)MHPlayerPrefs.GetPref(PrefType.INT, COOLDOWN_START_KEY, 0);
			return Mathf.Max(0, cooldownSeconds - (DateTimeUtil.GetUnixTimestamp() - start));
		}

		/// <summary>
		/// Spends a tournament without cooldown to end the cooldown now; false when there is none.
		/// </summary>
		public bool SkipCooldown()
		{
			bool available = false;
			eventBus.Publish(new CurrenciesChannel.CheckAvailableCurrency<Currency.TournamentWithoutCooldown>(has => available = has));
			if (!available)
			{
				return false;
			}
			eventBus.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>(-1, CurrencyUpdateSource.ClearCooldown));
			SetCooldownStartTime(0);
			eventBus.Publish(new TournamentChannel.TournamentOriginChanged(TournamentStartOrigin.TournamentWithoutCooldown));
			return true;
		}

		void SetCooldownStartTime(int startTime)
		{
			MHPlayerPrefs.SetPref(PrefType.INT, COOLDOWN_START_KEY, startTime);
			CheckCooldownOver();
		}

		void CheckCooldownOver()
		{
			if (cooldownOn && GetCooldownSecondsRemained() == 0)
			{
				cooldownOn = false;
				eventBus.Publish(new TournamentChannel.CooldownFinished());
				eventBus.Publish(new TournamentChannel.TournamentOriginChanged(TournamentStartOrigin.TournamentCooldown));
			}
		}

		void WatchCooldown()
		{
			DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
			{
				if (cooldownOn)
				{
					CheckCooldownOver();
					WatchCooldown();
				}
			});
		}
	}
}
