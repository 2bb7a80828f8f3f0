/*
 * Turns game, shop, tournament, tutorial and UI events from the global EventBus into analytics
 * LogEvent messages, each built from category, action and label strings. The constructor
 * subscribes to provider events that hand over the other managers, then AttachListeners wires
 * every app-wide handler. Board-specific handlers are attached when a game starts, on buses
 * carried by the StartGame event, and are removed at StopGame or destroy. Every handler ends in
 * LogEvent, which adds the magic balance, player level and a timestamp and republishes the message
 * on the global bus. State shared between handlers includes the per-tournament round record, the
 * tournament start origin, and the paying status captured when a purchase starts and read when it
 * ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalbelio.Events;
using Jalbelio.Events.TrackingChannel;
using Jalbelio.Currencies;
using Jalbelio.Navigation;
using AlraVex;
using AlraVex.MHSerializationChannel;
using static AlraVex.MHNavigationChannel;
using FTUEChannel = Jalbelio.Framework.FTUE.FtueChannel;
using Jalbelio.Framework.FTUE;
using Jalbelio.Base;
using MHIAP;
using SplashScreenLoaderChannel = MHSplashScreenLoader.MHSplashScreenLoaderChannel;

/// <summary>
/// Manager references are filled in by provider events, not passed in. Handlers such as
/// AtPurchaseStart, GetUserPayingStatus and AtMagicQuantityUpdate read them directly, so they
/// depend on the matching provider event having arrived before they run.
/// </summary>
public class TrackingManager : MHModel {
    /// <summary>
    /// Filled from the BaseTournamentManager provider with an 'as' cast, so it stays null if the
    /// provided instance is not a TournamentManager; GetTournamentTrackingLabel throws in that
    /// case.
    /// </summary>
    private TournamentManager tournamentManager = null;
    private IShopManager shopManager = null;
	protected StatsManager statsManager = null;
	
    // board
    protected IEventBus solitaireBoardBus = null;
    /// <summary>
    /// Second per-game bus, used only for the UserGotStuck event; like solitaireBoardBus it is set
    /// at StartGame and cleared at StopGame.
    /// </summary>
    protected IEventBus endGameBus = null;
    /// <summary>
    /// True from StartGame until StopGame; AtApplicationPaused logs the background event only while
    /// it is true.
    /// </summary>
    protected bool isGameRunning = false;

    // shop tracking
    private MHIAP.PayingStatus userStatusAtStartPurchase = MHIAP.PayingStatus.nonPayer;
    /// <summary>
    /// Set only when a cross-promo sale VIEW event arrives, and read by AtPurchaseEnd to choose
    /// "Sale missout" over "Sale main". It keeps its value until the next such view.
    /// </summary>
    private bool isWithMissout = false;

	// some providers are sticky
	protected UserManager userManager = null;
	/// <summary>
	/// Optional for LogEvent: while null, events are still published, just without a magic balance.
	/// </summary>
	protected MagicManager magicManager = null;
	/// <summary>
	/// Assigned with a hard cast from IFtueStorage, so a provider of a different implementation
	/// makes the listener throw an InvalidCastException.
	/// </summary>
	protected FtueStorageDefaultMobile ftueManager = null;

	// tournament stats
	private TournamentStartOrigin tournamentStartOrigin = TournamentStartOrigin.Unknown;
	/// <summary>
	/// Round-by-round record of the current tournament. It is created at TournamentStarted and set
	/// back to null after a practice round or a finished tournament, so every use is guarded by a
	/// null check.
	/// </summary>
	protected TournamentTracking tournamentTracking = null;

    /// <summary>
    /// Each provider lambda only stores the instance carried by its event; until that event is
    /// received, the matching field stays null. AttachListeners runs last, after the provider
    /// listeners are registered.
    /// </summary>
    public TrackingManager() 
		: base() 
		{
            // The event carries the base tournament type; the 'as' cast yields null for other
            // subclasses instead of throwing.
            EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>
                (this, ev => { tournamentManager = ev.instance as TournamentManager; });

			// sticky providers
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<UserManager>>
				(this, ev => { userManager = ev.instance; });
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<StatsManager>>
				(this, ev => { statsManager = ev.instance; });
            EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<IShopManager>>
                (this, ev => { shopManager = ev.instance; });
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<MagicManager>>
				(this, ev => { magicManager = ev.instance; });
			// The listener is keyed on the interface, but the field needs the concrete mobile
			// storage type, hence the cast.
			EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<Jalbelio.Framework.FTUE.IFtueStorage>>
				(this, ev => { ftueManager = (FtueStorageDefaultMobile)ev.instance; });

			// listeners
			AttachListeners();
		}

    /// <summary>
    /// Registers every handler that lives for the whole app on the global bus. An override that
    /// does not call this base method leaves all of these handlers unattached.
    /// </summary>
    protected virtual void AttachListeners() {
        EventBus.Instance.AddListener<GameChannel.StartGame>(this, AtStartGame);
        EventBus.Instance.AddListener<GameChannel.StopGame>(this, AtStopGame);

        EventBus.Instance.AddListener<TournamentChannel.TournamentStarted>(this, AtTournamentStarted);
        EventBus.Instance.AddListener<TournamentChannel.TournamentEnded>(this, AtTournamentEnded);
        EventBus.Instance.AddListener<NavigationChannelTournament.TournamentRoundStart>(this, AtTournamentRoundStart);
        EventBus.Instance.AddListener<NavigationChannelTournament.TournamentRoundEnd>(this, AtTournamentRoundEnd);
		
		// Only the Magic currency is tracked here; quantity updates for other currencies are not
		// subscribed.
		EventBus.Instance.AddListener<CurrenciesChannel.CurrencyQuantityHasBeenUpdated<Currency.Magic>>(this, AtMagicQuantityUpdate);

		EventBus.Instance.AddListener<ShopChannel.ShopModalOpened>(this, AtShopOpened);
        EventBus.Instance.AddListener<ShopChannel.ShopModalFinished>(this, AtShopClosed);
        EventBus.Instance.AddListener<IAPChannel.PurchaseStart>(this, AtPurchaseStart);
        EventBus.Instance.AddListener<IAPChannel.PurchaseEnd>(this, AtPurchaseEnd);
        
        // AtSessionStart unsubscribes itself after its first call, so only the first session start
        // is logged.
        EventBus.Instance.AddListener<FacebookChannel.SessionStart>(this, AtSessionStart);
        
        EventBus.Instance.AddListener<XPromoChannel.LogEvent>(this, AtXpromoLogEvent);
        
        EventBus.Instance.AddListener<NavigationChannelTournament.RateUsTracking>(this, AtRateUsTrackingEvent);
        EventBus.Instance.AddListener<NavigationChannelTournament.FTUETracking>(this, AtFTUETrackingEvent);

        EventBus.Instance.AddListener<CurrenciesChannel.RewardWasClaimed<Rewards.FreeMagicCooldown>>(this, AtDailyFreeMagicClaim);
        EventBus.Instance.AddListener<CurrenciesChannel.RewardWasClaimed<Rewards.FreeCoinsCooldown>>(this, AtDailyFreeCoinsClaim);
                
        EventBus.Instance.AddListener<ShopChannel.ShopHelpBubbleOpened>(this, AtShopHelpBubbleOpened);
        
        EventBus.Instance.AddListener<NavigationChannelTournament.FirstAppOpenTracking>(this, AtFirstAppOpened);
        
        EventBus.Instance.AddListener<VolumeEventChannel.SoundButtonOpened>(this, AtSoundButtonOpened);
        EventBus.Instance.AddListener<VolumeEventChannel.SoundButtonPressed>(this, AtSoundButtonPressed);

        EventBus.Instance.AddListener<TournamentChannel.TournamentOriginChanged>(this, AtTournamentOriginChanged);

        EventBus.Instance.AddListener<SplashScreenLoaderChannel.SplashScreenLoaderFinished>(this, AtSplashScreenFinished);

        EventBus.Instance.AddListener<TournamentChannel.AfterPracticeOpen>(this, AtAfterPracticeOpen);
        EventBus.Instance.AddListener<TournamentChannel.AfterPracticeStartTournament>(this, AtAfterPracticeStartTournament);

        EventBus.Instance.AddListener<BreadcrumbsChannel.LogEvent>(this, AtBreadcrumbsEvent);

        EventBus.Instance.AddListener<Jalbelio.Navigation.NavigationChannel.AutoOpen>(this, AtAutoOpenNode);
        EventBus.Instance.AddListener<Jalbelio.Navigation.NavigationChannel.AutoClose>(this, AtAutoCloseNode);

        EventBus.Instance.AddListener<QuitScreenChannel.QuitScreenOpened>(this, AtQuitScreenOpened);
        EventBus.Instance.AddListener<QuitScreenChannel.QuitScreenClosed>(this, AtQuitScreenClosed);
        EventBus.Instance.AddListener<QuitScreenChannel.Quit>(this, AtQuitScreenQuit);

        EventBus.Instance.AddListener<ApplicationChannel.ApplicationPaused>(this, AtApplicationPaused);
        
        EventBus.Instance.AddListener<FacebookChannel.FacebookButtonPressed>(this, AtFacebookButton);
    }
    /// <summary>
    /// Clears every global subscription of this object, then any board subscriptions left from a
    /// game that never received StopGame.
    /// </summary>
    private void OnDestroy() {
        EventBus.Instance.RemoveAllListeners(this);
        RemoveBoardListeners();
    }

    #region Event protected functions

    /// <summary>
    /// Called at the end of AtStartGame, after both buses have been stored from the event; with a
    /// null bus the corresponding handlers are simply not attached.
    /// </summary>
    protected virtual void AddBoardListeners() {
        if (solitaireBoardBus != null) {
            solitaireBoardBus.AddListener<BoardChannel.HintActionEventValid>(this, AtHintActionEventValid);
            solitaireBoardBus.AddListener<BoardChannel.AutoHintActionEvent>(this, AtAutoHintActionEventValid);
            solitaireBoardBus.AddListener<BoardChannel.UndoActionEventValid>(this, AtUndoActionEventValid);

            // Registered on the global bus, not the board bus, so RemoveBoardListeners does not
            // remove it; only RemoveAllListeners in OnDestroy does.
            EventBus.Instance.AddListener<BoardChannel.MagicAtChanceActionEvent>(this, AtMagicAtChanceActionEvent);
        }

        if (endGameBus != null) {
            endGameBus.AddListener<BoardChannel.UserGotStuck>(this, AtUserGotStuck);
        }
    }
    
    /// <summary>
    /// Removes everything this object registered on each per-game bus, including the one-shot
    /// AfterCardsReachedDestination listener added for tutorial games.
    /// </summary>
    protected virtual void RemoveBoardListeners() {
        if (solitaireBoardBus != null) {
            solitaireBoardBus.RemoveAllListeners(this);
        }
        if (endGameBus != null) {
            endGameBus.RemoveAllListeners(this);
        }
    }

    /// <summary>
    /// Convenience overload for events without a numeric value; it forwards 0 as the value.
    /// </summary>
    protected void LogEvent(string category, string action, string label, Dictionary<Extras, string> extras = null) {
        LogEvent(category, action, label, 0, extras);
    }

    /// <summary>
    /// Builds one analytics event from the given strings and numeric value, enriches it with state
    /// from the sticky managers when they are available, and publishes it. Missing managers only
    /// leave those fields at their defaults and produce a warning when logging is enabled.
    /// </summary>
    protected virtual void LogEvent(string category, string action, string label, long value, Dictionary<Extras, string> extras = null) {
        LogEvent e = new LogEvent();
        
        e.category = category;
        e.action = action;
        e.label = label;
        e.value = value;
        
        if (magicManager == null) {
            if (enabledLogging) {
                Debug.LogWarning("LogEvent but magicManager is not ready yet.");
            }
        } else {
            // The balance is read at publish time, so for a magic update it already includes the
            // change being reported.
            e.magic_balance = magicManager.GetAvailableMagic();
        }
        
        if (userManager == null) {
            if (enabledLogging) {
                Debug.LogWarning("LogEvent but userModel is not ready yet.");
            }
        } else {
            e.ai_level = userManager.userPlayer.GetLevel(true);
        }
        
        // Timestamp is taken when the event is built, not when the triggering action happened.
        e.timestamp = DateTimeUtil.GetUnixTimestampMillis();
        e.extras = extras;

        if (enabledLogging) {
            Logger.Info("LogEvent " + e.GetGAEventToString());
        }

        // Any exception thrown while publishing is logged here and not rethrown, so it cannot
        // escape into the handler that triggered the tracking.
        try {
            EventBus.Instance.Publish(e);
        } catch (Exception ex) {
            Debug.LogException(ex);
        }
    }

    protected void AtShopOpened(ShopChannel.ShopModalOpened e) {
        // Shop open and close use the build's default currency rather than a currency tied to the
        // shop, so the category follows the build.
        CurrencyName currency = SoomlaCurrencyAssets.Instance.GetDefaultCurrencyFromThisBuild();

        string category = GetShopCategory(e.shopType, currency);
        string label    = GetUserPayingStatus();

        LogEvent(category, "Open", label);
    }

    protected void AtShopClosed(ShopChannel.ShopModalFinished e) {
        CurrencyName currency = SoomlaCurrencyAssets.Instance.GetDefaultCurrencyFromThisBuild();

        string category = GetShopCategory(e.shopType, currency);
        string label    = GetUserPayingStatus();

        LogEvent(category, "Close", label);
    }

    /// <summary>
    /// Captures the paying status before the purchase completes, because the purchase itself can
    /// change it. For example, a non-payer buying a package is still labelled "non-payer
    /// &lt;quantity&gt;" at PurchaseEnd.
    /// </summary>
    protected void AtPurchaseStart(IAPChannel.PurchaseStart e) {
        userStatusAtStartPurchase = userManager.UserPayingStatus;
    }

    protected void AtPurchaseEnd(IAPChannel.PurchaseEnd e) {
        // The category combines the last shop the shop manager opened, the package's currency and
        // the missout flag from the last cross-promo sale view.
        string category = GetShopCategory(shopManager.GetLastOpenedShopType(), e.package.currencyType, isWithMissout);
        string label  = GetUserLabelInfoAtPurchasePackage(e.package);

        // Only success and notValid have their own actions; every other result is reported as a
        // generic failure.
        switch (e.result) {
            case PurchaseResult.success:
                LogEvent(category, "Purchase", label);
                break;
            case PurchaseResult.notValid:
                LogEvent(category, "Purchase validation fail", label);
                break;
            default:
                LogEvent(category, "Purchase fail", label);
                break;
        }
    }

    // status label for the purchase (payer status at start of purchase and num purchased)
    protected string GetUserLabelInfoAtPurchasePackage(CurrencyPackage package) {
        // Uses the status captured at PurchaseStart plus the quantity of the package's first
        // product, e.g. "dolphin 1200". Statuses outside the three listed cases return an empty
        // label.
        string label = string.Empty;

        switch (userStatusAtStartPurchase) {
            case MHIAP.PayingStatus.nonPayer:
                label = string.Format("non-payer {0}", package.GetFirstProduct().GetQuantity());
                break;
            case MHIAP.PayingStatus.regular:
                label = string.Format("regular {0}", package.GetFirstProduct().GetQuantity());
                break;
            case MHIAP.PayingStatus.dolphin:
                label = string.Format("dolphin {0}", package.GetFirstProduct().GetQuantity());
                break;
        }

        return label;
    }   

    /// <summary>
    /// Label for the current game context. Outside a tournament round it returns "Practice" even if
    /// a round number is passed. A non-zero customRoundNumber is used as given, e.g. 3 gives "Round
    /// 3"; 0 falls back to the round number of the current tournament model.
    /// </summary>
    protected virtual string GetTournamentTrackingLabel(int customRoundNumber = 0) {
		if (tournamentManager == null) {
			throw new UnityException("TM: TournamentManager is null!");
		}

        if (!tournamentManager.IsInTournamentRound()) {
            return "Practice";
        }

        if (customRoundNumber != 0) {
            return string.Format("Round {0}", customRoundNumber);
        }

		int roundNumber = tournamentManager.GetCurrentTournamentModel().GetRoundNumber();
		return string.Format("Round {0}", roundNumber);
    }

    /// <summary>
    /// Maps the played-game count to a tutorial label. It throws unless the FTUE storage reports a
    /// tutorial game, so callers check IsFTUEGame first.
    /// </summary>
    protected string GetFTUEGameNumberLabel() {
        if (!ftueManager.IsFTUEGame()) {
            throw new UnityException("Method GetFTUEGameNumberLabel() should only be used in FTUE games (numPlayedGames <= 5)");
        }

        string label = string.Empty;

        // With no StatsManager yet, the label stays empty instead of throwing.
        if (statsManager != null) {
            int numGames = statsManager.GetNumPlayedGames();
            switch (numGames) {
                case 1:
                    label = "First Game";
                    break;
                case 2:
                    label = "Second Game";
                    break;
                case 3:
                    label = "Third Game";
                    break;
                case 4:
                    label = "Fourth Game";
                    break;
                case 5:
                    label = "Fifth Game";
                    break;
                // Counts outside 1 to 5, including 0, throw even though IsFTUEGame passed, so the
                // stats count and the FTUE check must agree.
                default:
                    throw new UnityException("game number " + numGames + " is not a FTUE game");
            }
        }

        return label;
    }

    // compute the shop category
    protected string GetShopCategory(ShopType shopType, CurrencyName currencyType, bool isMissOut = false) {
        string category;

        switch (currencyType) {
            case CurrencyName.Magic:
                switch (shopType) {
                    case ShopType.defaultShop:
                        category = "Default shop";
                        break;
                    case ShopType.zeroMagic:
                        category = "0 magic shop";
                        break;
                    case ShopType.welcomeShop:
                        category = "Welcome shop";
                        break;
                    // Upsell shares the sale categories, so upsell and sale events are
                    // indistinguishable in tracking.
                    case ShopType.upsell: 
                    case ShopType.sale:
                        if (isMissOut) {
                            category = "Sale missout";
                        } else {
                            category = "Sale main";
                        }
                        break;
                    case ShopType.narrowLoss:
                        category = "Narrow loss shop";
                        break;                        
                    default:
                        throw new UnityException("Implement the new shop type in GetShopCategory" + shopType.ToString());
                }
                break;
            case CurrencyName.Coins:
                switch (shopType) {
                    case ShopType.defaultShop:
                        category = "Coins default shop";
                        break;
                    default:
                        throw new UnityException("Implement the new shop type in GetShopCategory");
                }
                break;
            default:
                throw new UnityException("Implement the new CurrencyName in GetShopCategory");
        }

        return category;
    }

    // compute the user paying status (as a label string)
    protected string GetUserPayingStatus() {
        // Unlike GetShopCategory, an unknown status is logged as an error and returns an empty
        // label instead of throwing.
        string label = string.Empty;

        switch (userManager.UserPayingStatus) {
            case MHIAP.PayingStatus.nonPayer:
                label = "non-payer";
                break;
            case MHIAP.PayingStatus.regular:
                label = "regular";
                break;
            case MHIAP.PayingStatus.dolphin:
                label = "dolphin";
                break;
            default:
                Debug.LogError(userManager.UserPayingStatus + " not implemented in GetUserPayingStatus");
                break;
        }

        return label;
    }

    /// <summary>
    /// Converts a round result into the action string of the "Game" category; unknown results log
    /// an error and yield an empty action.
    /// </summary>
    protected string GetGameResultAction(ResultType gameResult) {
        string result = string.Empty;

        switch (gameResult) {
            case ResultType.Won4K:
                result = "Win 4k";
                break;
            case ResultType.Won:
                result = "Win points";
                break;
            case ResultType.Draw:
                result = "Draw";
                break;
            case ResultType.Lost:
                result = "Lose points";
                break;
            case ResultType.Lost4K:
                result = "Lose 4k";
                break;
            case ResultType.Forfeit:
                result = "Forfeit";
                break;
            default:
                Debug.LogError(gameResult + " not implemented in GetGameResultAction");
                break;
        }

        return result;
    }

    /// <summary>
    /// Unknown has no case here; AtTournamentStarted returns before calling this when the origin is
    /// Unknown.
    /// </summary>
    protected string GetTournamentOriginAction(TournamentStartOrigin o) {
        string origin = string.Empty;

        switch (o) {
            case TournamentStartOrigin.MainMenu:
                origin = "Main menu";
                break;
            case TournamentStartOrigin.TournamentWin:
                origin = "Tournament won";
                break;
            case TournamentStartOrigin.TournamentCooldownAfterLoss:
                origin = "Tournament lost";
                break;
            case TournamentStartOrigin.TournamentCooldown:
                origin = "Cooldown";
                break;
            case TournamentStartOrigin.AfterPractice:
                origin = "Practice";
                break;
            case TournamentStartOrigin.TournamentWithoutCooldown:
                origin = "Tournament without cooldown";
                break;
            case TournamentStartOrigin.GPGQuest:
                origin = "Quests modal";
                break;
            default:
                Debug.LogError(o + " not implemented in GetTournamentOriginAction");
                break;
        }

        return origin;
    }

    /// <summary>
    /// Label of the network state at tournament start; unknown values log an error and return an
    /// empty string.
    /// </summary>
    protected string GetNetworkConnectionTypeLabel(DeviceUtils.NetworkConnectionType n) {
        string label = string.Empty;

        switch (n) {
            case DeviceUtils.NetworkConnectionType.no_internet:
                label = "No internet";
                break;
            case DeviceUtils.NetworkConnectionType.mobile_internet:
                label = "Mobile internet";
                break;
            case DeviceUtils.NetworkConnectionType.wifi:
                label = "Wifi";
                break;
            default:
                Debug.LogError(n + " not implemented in GetNetworkConnectionTypeLabel");
                break;
        }

        return label;
    }

    /// <summary>
    /// Embeds the AI's chance value in the action, e.g. 30 gives "AI magic 30".
    /// </summary>
    protected string GetAiMagicTrackingAction(int chance) {
        return string.Format("AI magic {0}", chance);
    }

    /// <summary>
    /// A negative difference means magic was spent. Spending caused by clearing a cooldown is
    /// labelled "Cooldown"; other spending is logged with the tournament label, with an extra
    /// tutorial event in FTUE games, and marks the current round as using magic. A zero or positive
    /// difference is logged as "Magic in" with the difference as the value.
    /// </summary>
    protected virtual void AtMagicQuantityUpdate(CurrenciesChannel.CurrencyQuantityHasBeenUpdated<Currency.Magic> e) {
		bool isFreeMagicCooldown = e.source == CurrencyUpdateSource.ClearCooldown;

        if (e.GetDifference() < 0) {
            if (isFreeMagicCooldown) {
                LogEvent("Magic", "Magic", "Cooldown");
            } else {
                // ftueManager is dereferenced without a null check on this path, so the FTUE
                // provider event must have arrived before magic is spent in a game.
                if (ftueManager.IsFTUEGame()) {
                    string gameNumberLabel = GetFTUEGameNumberLabel();
                    LogEvent("Ftue", "Magic", gameNumberLabel);
                }
                LogEvent("Magic", "Magic", GetTournamentTrackingLabel());
            }

            // GetLastRound is called only when a tournament record exists; the flag feeds the "Win
            // magic round" quest condition at round end.
            if (tournamentTracking != null) {
                tournamentTracking.GetLastRound().usedMagic = true;
            }
        } else {
            LogEvent("Magic", "Magic in", string.Empty, e.GetDifference());
        }

        // Checks the balance after the update rather than the difference, so any update that
        // leaves 0 magic fires this, including a zero-difference update.
        if (magicManager != null && magicManager.GetAvailableMagic() == 0) {
            if (isFreeMagicCooldown) {
                LogEvent("Magic", "Reach 0 magic", "Cooldown");
            } else {
                LogEvent("Magic", "Reach 0 magic", GetTournamentTrackingLabel());
            }  
        }
    }

	/// <summary>
	/// The action embeds the AI's probability to use magic, and the label shows practice or round.
	/// </summary>
	protected void AtMagicAtChanceActionEvent(BoardChannel.MagicAtChanceActionEvent e) {
		LogEvent("Game", GetAiMagicTrackingAction(e.probabilityToUseMagic), GetTournamentTrackingLabel());
	}

    protected void AtAutoHintActionEventValid(BoardChannel.AutoHintActionEvent e) {
        LogEvent("Game", "Auto-hint", GetTournamentTrackingLabel());
    }

    /// <summary>
    /// In tutorial games a hint produces two events: one under "Ftue" with the game number and one
    /// under "Game" with the round label.
    /// </summary>
    protected void AtHintActionEventValid(BoardChannel.HintActionEventValid e) {
		if (ftueManager != null && ftueManager.IsFTUEGame()) {
			string gameNumberLabel = GetFTUEGameNumberLabel();
			LogEvent("Ftue", "Hint", gameNumberLabel);
		}

		LogEvent("Game", "Hint", GetTournamentTrackingLabel());
    }

    /// <summary>
    /// Registered in AtStartGame for tutorial games only. It unsubscribes on the first move onto a
    /// Foundation pile, so at most one "Send to foundation" event is logged per game; moves to
    /// other piles keep it listening.
    /// </summary>
    protected void AtAfterCardsReachedDestination(BoardChannel.AfterCardsReachedDestination e) {
        if (e.pileTo.pileType == CardPileType.Foundation) {
            if (ftueManager != null && ftueManager.IsFTUEGame()) {
                string gameNumberLabel = GetFTUEGameNumberLabel();
                LogEvent("Ftue", "Send to foundation", gameNumberLabel);
            }
            solitaireBoardBus.RemoveListener<BoardChannel.AfterCardsReachedDestination>(this, AtAfterCardsReachedDestination);
        }
    }

	protected virtual void AtUndoActionEventValid(BoardChannel.UndoActionEventValid e) {
		if (ftueManager != null && ftueManager.IsFTUEGame()) {
			string gameNumberLabel = GetFTUEGameNumberLabel();
			LogEvent("Ftue", "Undo", gameNumberLabel);
		}

		LogEvent("Game", "Undo", GetTournamentTrackingLabel());
		
		// The usedUndo flag makes the quest condition fire once per round; later undos still log
		// the "Game" event.
		if (tournamentTracking != null && !tournamentTracking.GetLastRound().usedUndo) {
			tournamentTracking.GetLastRound().usedUndo = true;
			LogEvent("Quest", "Condition", "First undo in round");
		}
    }

	/// <summary>
	/// The buses must be stored before AddBoardListeners, which returns without subscribing to a
	/// null bus. The tutorial-only foundation listener is added separately, so it exists only in
	/// tutorial games.
	/// </summary>
	protected virtual void AtStartGame(GameChannel.StartGame e) {
        isGameRunning = true;
        solitaireBoardBus = e.boardBus;
        endGameBus = e.endGameBus;
        if (ftueManager != null && ftueManager.IsFTUEGame()) {
            string gameNumberLabel = GetFTUEGameNumberLabel();
            LogEvent("Ftue", "Play", gameNumberLabel);
            if (solitaireBoardBus != null) {
                solitaireBoardBus.AddListener<BoardChannel.AfterCardsReachedDestination>(this, AtAfterCardsReachedDestination);
            }
        }

        LogEvent("Game", "Play", GetTournamentTrackingLabel());

        AddBoardListeners();
    }

    /// <summary>
    /// The listeners are removed before the buses are nulled; in the reverse order
    /// RemoveBoardListeners would see null buses and leave the handlers attached. Exceptions are
    /// logged so StopGame handling cannot fail.
    /// </summary>
    protected void AtStopGame(GameChannel.StopGame e) {
        try {
            isGameRunning = false;
            RemoveBoardListeners();
            solitaireBoardBus = null;
            endGameBus = null;
        } catch (Exception ex) {
            Debug.LogException(ex);
        }       
    }

    /// <summary>
    /// Opens a new round entry in the tournament record; without a record, round starts are not
    /// tracked.
    /// </summary>
    protected void AtTournamentRoundStart(NavigationChannelTournament.TournamentRoundStart e) {
        if (tournamentTracking != null) {
            tournamentTracking.RoundStarted();
        }
    }

	/// <summary>
	/// Logs the narrow-loss, tutorial and game result events, then evaluates quest conditions
	/// against the tournament record. Each quest group has its own try block so a failure in one
	/// does not skip the next, and the last group discards the record once the practice or
	/// tournament is over.
	/// </summary>
	protected virtual void AtTournamentRoundEnd(NavigationChannelTournament.TournamentRoundEnd e) {
        Logger.Info("tournament round ended!");

        ResultType gameResult = e.gameResult.GetResult();
        int roundNumber = e.lastPlayedRoundNumber;

        string gameResultAction = GetGameResultAction(gameResult);
        // Passes the round number carried by the event; if it is 0 the label falls back to the
        // manager's current round.
        string tournamentRoundLabel = GetTournamentTrackingLabel(roundNumber);

        EndGameResult endGame = e.gameResult as EndGameResult;
        if (endGame != null) {
            if (gameResult == ResultType.Lost4K || gameResult == ResultType.Lost) {
                int pointsDifference = endGame.GetLossPointDifference();
                // Only losses by 1 to 5 points count as narrow, e.g. a 3-point loss logs "3
                // points"; 0 or 6 logs nothing.
                if (pointsDifference > 0 && pointsDifference <= 5) {
                    LogEvent("Game", "Narrow loss", pointsDifference + " points");
                }
            }
        }

        if (ftueManager != null && ftueManager.IsFTUEGame()) {
            string gameNumberLabel = GetFTUEGameNumberLabel();
            LogEvent("Ftue", gameResultAction, gameNumberLabel);
        }
        LogEvent("Game", gameResultAction, tournamentRoundLabel);

        if (tournamentTracking != null && endGame != null) {
            Logger.Info("Logging quest events");
            // The end result must be stored on the last round before IsHighScore and IsMaxScore
            // are read below.
            tournamentTracking.GetLastRound().SetEndGameResult(endGame);

			try {
	            if (e.gameResult.IsAnyWin() && tournamentTracking.GetLastRound().IsHighScore()) {
	                LogEvent("Quest", "Condition", "150p");
	                if (tournamentTracking.GetLastRound().IsMaxScore()) {
	                    LogEvent("Quest", "Condition", "154p");
	                }

	                // Round 3 gets its own variants of the score conditions in addition to the
	                // general ones.
	                if (roundNumber == 3) {
	                    LogEvent("Quest", "Condition", "150p r3");
	                    if (tournamentTracking.GetLastRound().IsMaxScore()) {
	                        LogEvent("Quest", "Condition", "154p r3");
	                    }
	                }
	            }
			} catch (Exception ex) {
				Debug.LogException(ex);
			}

            try {
                if (e.gameResult.IsAnyWin() && tournamentTracking.GetLastRound().usedMagic) {
                    LogEvent("Quest", "Condition", "Win magic round");
                }

                if (tournamentTracking.WonRematch()) {
                    LogEvent("Quest", "Condition", "Draw win");
                }

                // Logged after every round with a record, using the local player's count of cards
                // sent as the value.
                LogEvent("Quest", "Condition", "Foundation cards", e.gameResult.GetLocalUserCardsSent());
            } catch (Exception ex) {
				Debug.LogException(ex);
			}

            try {
                // Requires a non-practice tournament that finished with its finale, plus the
                // record's check across all rounds.
                if (!e.WasPractice() && e.tournament.IsFinishedWithFinalePlayed() && tournamentTracking.FourKingAllRounds()) {
                    LogEvent("Quest", "Condition", "4k all rounds");
                }

                // After this the record is null, so quest logic is skipped for any further rounds
                // until the next TournamentStarted creates a new record.
                if (e.WasPractice() || e.tournament.IsFinishedWithFinalePlayed()) {
                    tournamentTracking.Reset();
                    tournamentTracking = null;
                }
            } catch (Exception ex) {
				Debug.LogException(ex);
			}
        }
    }
    
    /// <summary>
    /// The label tells whether the local player or the AI triggered the new game after getting
    /// stuck.
    /// </summary>
    protected void AtUserGotStuck(BoardChannel.UserGotStuck e) {
        if (e.user.isLocalPlayer) {
            LogEvent("Game", "Stuck", "user press new game");
        } else {
            LogEvent("Game", "Stuck", "AI press new game");
        }
    }
    
    /// <summary>
    /// Logs whether the first session started with a Facebook connection, then unsubscribes so
    /// later session starts are ignored.
    /// </summary>
    protected void AtSessionStart(FacebookChannel.SessionStart e) {
        if (e.connected) {
            LogEvent("Session", "Start", "FB Connect");
        } else {
            LogEvent("Session", "Start", "No FB Connect");
        }
        EventBus.Instance.RemoveListener<FacebookChannel.SessionStart>(this, AtSessionStart);
    }

    /// <summary>
    /// Sale cross-promo events reuse the shop categories and paying-status label. A VIEW also
    /// records the missout flag for the next purchase, while a CLOSE always uses the sale shop
    /// type. Non-sale events go to "XPromo" with extras keyed by Extras. Event types not handled
    /// here log nothing.
    /// </summary>
    protected void AtXpromoLogEvent(XPromoChannel.LogEvent e) {
        CurrencyName currency = SoomlaCurrencyAssets.Instance.GetDefaultCurrencyFromThisBuild();
        CrossPromo.EventType eventType = e.eventType;

        if (e.isSale) {
            if (eventType == CrossPromo.EventType.VIEW) {
                isWithMissout = e.isMissOut;
                string category = GetShopCategory(shopManager.GetLastOpenedShopType(), currency, e.isMissOut);
                string label = GetUserPayingStatus();
                LogEvent(category, "Open", label);
            } else if (eventType == CrossPromo.EventType.CLOSE) {
                string category = GetShopCategory(ShopType.sale, currency, e.isMissOut);
                string label = GetUserPayingStatus();
                LogEvent(category, "Close", label);
            }
        } else {
            // Each branch adds each key once, so Dictionary.Add cannot hit a duplicate key here.
            Dictionary<TrackingManager.Extras, string> extras = new Dictionary<Extras, string>();
            if (eventType == CrossPromo.EventType.VIEW) {
                extras.Add(Extras.SOURCE_APP, ConfigManager.ConfigMain.Bundle_identifier.ToString());
                extras.Add(Extras.BANNER, e.banner);
                extras.Add(Extras.BANNER_VERSION, e.version);
                LogEvent("XPromo", "Open", e.placementZone.ToString(), extras);
            } else if (eventType == CrossPromo.EventType.CLOSE) {
                extras.Add(Extras.SOURCE_APP, ConfigManager.ConfigMain.Bundle_identifier.ToString());
                extras.Add(Extras.TARGET_APP, e.target);                
                extras.Add(Extras.BANNER, e.banner);
                extras.Add(Extras.BANNER_VERSION, e.version);
                LogEvent("XPromo", "Close", e.placementZone.ToString(), extras);
            } else if (eventType == CrossPromo.EventType.CLICK) {
                extras.Add(Extras.SOURCE_APP, ConfigManager.ConfigMain.Bundle_identifier.ToString());
                extras.Add(Extras.TARGET_APP, e.target);
                extras.Add(Extras.BANNER, e.banner);
                extras.Add(Extras.BANNER_VERSION, e.version);
                extras.Add(Extras.ZONE, e.zone);
                LogEvent("XPromo", e.zoneTextPressed.ToString(), e.placementZone.ToString(), extras);
            } else if (eventType == CrossPromo.EventType.INSTALL) {
                // Unlike the other branches, an install reports the source app carried by the
                // event instead of this build's bundle identifier.
                extras.Add(Extras.SOURCE_APP, e.source);
                extras.Add(Extras.TARGET_APP, e.target);
                extras.Add(Extras.BANNER, e.banner);
                extras.Add(Extras.BANNER_VERSION, e.version);
                extras.Add(Extras.ZONE, e.zone);                
                LogEvent("XPromo", "Install", e.placementZone.ToString(), extras);
            }
        }
    }

    /// <summary>
    /// Modal types other than likeUs and rateUs are ignored.
    /// </summary>
    protected void AtRateUsTrackingEvent(NavigationChannelTournament.RateUsTracking ev) {
        switch (ev.modalType) {
            case RateHelper.RateModalType.likeUs:
                if (ev.pressedYes) {
                    LogEvent("Ftue", "Like us", "Yes");
                } else {
                    LogEvent("Ftue", "Like us", "No");
                }
                break;
            case RateHelper.RateModalType.rateUs:
                if (ev.pressedYes) {
                    LogEvent("Ftue", "Rate us", "Yes");
                } else {
                    LogEvent("Ftue", "Rate us", "No");
                }
                break;
        }
    }

    /// <summary>
    /// screenShown is zero-based, so 0 is logged as "Slide 1". Slides shown from a game use the
    /// tutorial game label, which throws outside tutorial games.
    /// </summary>
    protected void AtFTUETrackingEvent(NavigationChannelTournament.FTUETracking ev) {
        if (!ev.fromGame) {
            string screenLabel = string.Format("Slide {0}", ev.screenShown + 1);
            LogEvent("Ftue", "Tutorial", screenLabel);
        } else {
            string screenLabel = string.Format("Slide {0}", ev.screenShown + 1);
            LogEvent("Ftue", screenLabel, GetFTUEGameNumberLabel());
        }
    }

    /// <summary>
    /// Stores a referrer preference chosen by a random draw, then logs the registration event.
    /// </summary>
    protected void AtFirstAppOpened(NavigationChannelTournament.FirstAppOpenTracking e) {
        int num = UnityEngine.Random.Range(0, 99);
        if (num < 50) {
            MHPlayerPrefs.SetPref(PrefType.STRING, "referrer", "test_ref_1");
        } else {
            MHPlayerPrefs.SetPref(PrefType.STRING, "referrer", "test_ref_2");
        }
        LogEvent("Ftue", "Register", "new_uuid");
    }
	
	/// <summary>
	/// The category comes from the last opened shop type and the reward package's currency, so
	/// GetShopCategory throws if that pair is not mapped.
	/// </summary>
	protected void AtDailyFreeMagicClaim(CurrenciesChannel.RewardWasClaimed<Rewards.FreeMagicCooldown> ev) {
		string category = GetShopCategory(shopManager.GetLastOpenedShopType(), ev.package.currencyType);
		string label = GetUserPayingStatus();
		LogEvent(category, "Daily free", label);
	}

    protected void AtDailyFreeCoinsClaim(CurrenciesChannel.RewardWasClaimed<Rewards.FreeCoinsCooldown> ev) {
        string category = GetShopCategory(shopManager.GetLastOpenedShopType(), ev.package.currencyType);
        string label = GetUserPayingStatus();
        // The coins label appends the last claimed quantity, e.g. "regular 50".
        label = label + " " + ev.daily.quantityLastClaimed.ToString();
        LogEvent(category, "Daily free", label);
    }

    /// <summary>
    /// Like shop open and close, this uses the build's default currency for the category.
    /// </summary>
    protected void AtShopHelpBubbleOpened(ShopChannel.ShopHelpBubbleOpened e) {
        CurrencyName currency = SoomlaCurrencyAssets.Instance.GetDefaultCurrencyFromThisBuild();

        string category = GetShopCategory(e.shopType, currency);
		LogEvent(category, "Help", "Help bubble");
    }

    protected void AtSoundButtonOpened(VolumeEventChannel.SoundButtonOpened ev) {
        LogEvent("Settings", "Sound", "Open");
    }

    /// <summary>
    /// Every action other than soundOn is logged as "Off".
    /// </summary>
    protected void AtSoundButtonPressed(VolumeEventChannel.SoundButtonPressed ev) {
        if (ev.soundActionType == VolumeEventChannel.SoundButtonAction.soundOn) {
            LogEvent("Settings", "Sound", "On");
        } else {
            LogEvent("Settings", "Sound", "Off");
        }
    }

    /// <summary>
    /// The record is created before the origin check, so rounds are tracked even when the origin is
    /// unknown; only the start event is skipped.
    /// </summary>
    protected void AtTournamentStarted(TournamentChannel.TournamentStarted startedEvent) {
        tournamentTracking = new TournamentTracking();

        if (tournamentStartOrigin == TournamentStartOrigin.Unknown) {
            Logger.Info("Tracking - tournament started from unknown origin!");
            return;
        }

        LogEvent("Tournament start", GetTournamentOriginAction(tournamentStartOrigin), 
            GetNetworkConnectionTypeLabel(DeviceUtils.GetNetworkConnectionType()));
    }

    protected void AtTournamentEnded(TournamentChannel.TournamentEnded endedEvent) {
        
    }

    /// <summary>
    /// Keeps the most recent origin until the next change; it is not reset after a tournament
    /// starts. Example: CooldownAfterLoss followed by TournamentCooldown stays CooldownAfterLoss,
    /// so the next start is logged as "Tournament lost".
    /// </summary>
    protected void AtTournamentOriginChanged(TournamentChannel.TournamentOriginChanged e) {
        // if it's a tournament cooldown we need to check the tournament won/lost result for proper tracking
        if (e.origin == TournamentStartOrigin.TournamentCooldown) {
            if (tournamentStartOrigin == TournamentStartOrigin.TournamentCooldownAfterLoss) {
                // keep tournament lost origin
                tournamentStartOrigin = TournamentStartOrigin.TournamentCooldownAfterLoss;
            } else {
                tournamentStartOrigin = e.origin;
            }
        } else {
            tournamentStartOrigin = e.origin;
        }
    }

    protected void AtAfterPracticeOpen(TournamentChannel.AfterPracticeOpen e) {
        LogEvent("Ftue", "Congratulations", "Open");
    }

    protected void AtAfterPracticeStartTournament(TournamentChannel.AfterPracticeStartTournament e) {
        LogEvent("Ftue", "Congratulations", "Play");
    }
    
    /// <summary>
    /// The loading time is sent as the event's numeric value.
    /// </summary>
    protected void AtSplashScreenFinished(SplashScreenLoaderChannel.SplashScreenLoaderFinished e) {
        LogEvent("Session", "Splash Screen", "Splash Screen", e.loadingTime);
    }
    
    /// <summary>
    /// Forwards breadcrumbs under "Debug", with the time since the previous breadcrumb as the
    /// value.
    /// </summary>
    protected void AtBreadcrumbsEvent(BreadcrumbsChannel.LogEvent e) {
        LogEvent("Debug", e.action, e.label, e.timeSinceLastEvent);
    }

	/// <summary>
	/// Matches by simple type name only, so any screen type named QuestsScreen matches, whatever
	/// its namespace.
	/// </summary>
	protected virtual void AtAutoOpenNode(Jalbelio.Navigation.NavigationChannel.AutoOpen ev) {
        if (ev.screen.GetType().Name == typeof(MHNavigationChannel.QuestsScreen).Name) {
            LogEvent("Quest", "Open", "Modal");
		}
	}

	/// <summary>
	/// Same name-based match as AtAutoOpenNode, but on the sender of the close event.
	/// </summary>
	protected virtual void AtAutoCloseNode(Jalbelio.Navigation.NavigationChannel.AutoClose ev) {
        if (ev.sender.GetType().Name == typeof(MHNavigationChannel.QuestsScreen).Name) {
            LogEvent("Quest", "Close", "Modal");
		}
    }

    /// <summary>
    /// In the tournament tree the label is fixed; otherwise it is the practice or round label,
    /// which throws when no TournamentManager is set.
    /// </summary>
    protected string GetQuitScreenLabel(bool isInTree) {
        if (isInTree) {
            return "Tournament tree";
        }

        return GetTournamentTrackingLabel();
    }

    protected void AtQuitScreenOpened(QuitScreenChannel.QuitScreenOpened e) {
        LogEvent("Game", "Quit modal open", GetQuitScreenLabel(e.isInTree));
    }

    protected void AtQuitScreenClosed(QuitScreenChannel.QuitScreenClosed e) {
        LogEvent("Game", "Quit modal close", GetQuitScreenLabel(e.isInTree));
    }

    protected void AtQuitScreenQuit(QuitScreenChannel.Quit e) {
        LogEvent("Game", "Quit", GetQuitScreenLabel(e.isInTree));
    }

    protected void AtFacebookButton(FacebookChannel.FacebookButtonPressed e) {
        // One handler covers both directions: the isLogout flag picks the action, and the label is
        // always "Main menu".
        string action = e.isLogout ? "Logout FB" : "Login FB";
        LogEvent("Settings", action, "Main menu");
    }
    
    /// <summary>
    /// Background events are logged only during a game, labelled with practice or the round number.
    /// </summary>
    protected void AtApplicationPaused(ApplicationChannel.ApplicationPaused ev) {
        if (isGameRunning) {
            LogEvent("Game", "Send to background", GetTournamentTrackingLabel());
        }
    }
    
    #endregion
    
    #region Extras enum
    
    // NOTE: These Extra values MUST correspond EXACTLY to what the tracking service expects.
    [Serializable]
    public sealed class Extras : EnumBase<Extras, int> {
        /// <summary>
        /// Public parameterless constructor, required for [Serializable] use; the named values
        /// below come from the private constructor.
        /// </summary>
        public Extras() { }
        private Extras(int Value, string Name) : base(Value, Name) {}

        /// <summary>
        /// Each value pairs an int with the key string sent in event extras.
        /// </summary>
        public static readonly Extras REF = new Extras(1, "ref");
        public static readonly Extras SOURCE_APP = new Extras(2, "s_app");
        public static readonly Extras TARGET_APP = new Extras(3, "t_app");
        public static readonly Extras BANNER = new Extras(4, "bn");
        public static readonly Extras BANNER_VERSION = new Extras(5, "bv");
        public static readonly Extras ZONE = new Extras(6, "zo");

        /// <summary>
        /// Exposes the base class's registry of all declared Extras values.
        /// </summary>
        public static IEnumerable<Extras> All {
            get {
                return EnumBase<Extras, int>.All;
            }
        }

        /// <summary>
        /// Lowercases the input and compares it with each declared value through the explicit
        /// string conversion; returns null when nothing matches.
        /// </summary>
        public static Extras GetEnum(string str)
        {
            foreach (Extras e in All)
            {
                if ( e == (Extras)str.ToLower() )
                {
                    return e;
                }
            }
            return null;
        }

        /// <summary>
        /// Delegates to Parse from EnumBase.
        /// </summary>
        public static explicit operator Extras(string str) {
            return Extras.Parse(str);
        }
    }
    
    #endregion
}
