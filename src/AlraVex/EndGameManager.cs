/*
 * Decides when a multi-player solitaire match ends. Board events (finishing, getting stuck,
 * timers) arrive on a private bus that the constructor gives each board; pause, shop, cross-promo
 * and tutorial events come from the global bus. While any of those hold the end back, a requested
 * end is only recorded in gameFinished and is replayed by FindTheWinner once they release it.
 * FindTheWinner pauses with a result, offers the narrow-loss shop, and otherwise stops the game
 * after a 1.5 s delay; the resulting TheGameHasFinished makes this manager drop all its listeners.
 */
using System.Collections.Generic;
using Jalbelio.Base;
using UnityEngine;
using Jalbelio.Events;
using Jalbelio.Navigation;

namespace AlraVex {

    public class EndGameManager : MHModel {

        public List<Player> allPlayers;

        public IEventBus bus;

        // The boards given at the start; a later round may hand the same players new game data.
        private readonly List<SolitaireBoardModel> boards = new List<SolitaireBoardModel>();

        /// <summary>
        /// Incremented on every counted UserGotStuck event, including repeat events for the same
        /// player, and compared with the total player count.
        /// </summary>
        private int numberOfstuckPlayers;

        private bool timerAlreadyStarted = false;
        /// <summary>
        /// Set once the local player is stuck, so the 20-second and foundation listeners are added
        /// only once.
        /// </summary>
        private bool twentySecsTimerAlreadyStarted = false;

        /// <summary>
        /// shouldBePostponed holds back FindTheWinner and is set by pauses and modal openings.
        /// modalIsOpened is set only by modal openings and makes ResumeGame ignored until a modal
        /// closes. gameFinished records an end requested while held back.
        /// </summary>
        bool shouldBePostponed = false;
        bool modalIsOpened = false;
        bool gameFinished = false;
        /// <summary>
        /// After the narrow-loss purchase, stuck events, the 20-second timer and opponents'
        /// foundation moves no longer end the match. Only the end-game timer and a finished game
        /// still do.
        /// </summary>
        private bool userBoughtNarrowLossTime = false;

        public EndGameManager(List<Player> players)
        {
            allPlayers = players;
            bus = EventBus.BusFactory();
            bus.SetNameForDebug("EndGameManager");
            // Boards receive this bus as endGameManagerBus and are kept in boards, so
            // RemoveListeners can later detach from their own buses.
            AttachPlayersBoardToMyBus();
            AttachListeners();
            numberOfstuckPlayers = 0;

            // Cleared for every player, so no one starts the match marked stuck.
            foreach (Player player in players)
            {
                player.gameData.SetStuck(false);
            }
        }

        private void AttachPlayersBoardToMyBus(){
            foreach (Player p in allPlayers){
                p.gameData.board.endGameManagerBus = bus;
                boards.Add(p.gameData.board);
            }
        }

        private void AttachListeners()
        {
            bus.AddListener<BoardChannel.UserFinishedGame>(this, OnFinishedGame);
            bus.AddListener<BoardChannel.UserGotStuck>(this, OnUserGotStuck);
            bus.AddListener<BoardChannel.ElapsedEndGameTimer>(this, OnEndGameTimerFinished);
            EventBus.Instance.AddListener<ShopChannel.ShopModalOpened>(this, AtModalOpened);
            EventBus.Instance.AddListener<ShopChannel.ShopModalFinished>(this, AtModalFinished);

            EventBus.Instance.AddListener<XPromoChannel.XPromoOpened>(this, AtXPromoOpened);
            EventBus.Instance.AddListener<XPromoChannel.XPromoClosed>(this, AtXPromoClosed);

            EventBus.Instance.AddListener<FTUENavigationChannel.FtueOverGameOpened>(this, AtFtueOpened);
            EventBus.Instance.AddListener<FTUENavigationChannel.FtueOverGameFinished>(this, AtFtueClosed);

            EventBus.Instance.AddListener<GameChannel.PauseGame>(this, AtPauseGame);
            EventBus.Instance.AddListener<GameChannel.ResumeGame>(this, AtResumeGame);
            EventBus.Instance.AddListener<GameChannel.TheGameHasFinished>(this, AtTheGameHasFinished);
        }

        /// <summary>
        /// Covers all three kinds of bus. The board buses hold the AfterCardsReachedDestination
        /// listeners added in OnUserGotStuck.
        /// </summary>
        private void RemoveListeners(){
            bus.RemoveAllListeners(this);
            EventBus.Instance.RemoveAllListeners(this);
            foreach (SolitaireBoardModel board in boards){
                board.myBus.RemoveAllListeners(this);
            }
        }

        private void AtTheGameHasFinished(GameChannel.TheGameHasFinished e){
            // Removes listeners from its own bus, the global one and the boards' so this manager
            // stops reacting once the match is over.
            RemoveListeners();
        }

        /// <summary>
        /// True sets both flags. False clears both, even if a PauseGame also set shouldBePostponed,
        /// and runs the deferred FindTheWinner when gameFinished is set.
        /// </summary>
        private void HandleGameEndPostponing(bool enabled)
        {
            if (enabled)
            {
                shouldBePostponed = true;
                modalIsOpened = true;
            }
            else
            {
                shouldBePostponed = false;
                modalIsOpened = false;
                if (gameFinished)
                {
                    FindTheWinner();
                }
            }
        }

        private void AtFtueOpened(FTUENavigationChannel.FtueOverGameOpened e)
        {
            HandleGameEndPostponing(true);
        }

        private void AtFtueClosed(FTUENavigationChannel.FtueOverGameFinished e)
        {
            HandleGameEndPostponing(false);
        }

        private void AtXPromoOpened(XPromoChannel.XPromoOpened e)
        {
            HandleGameEndPostponing(true);
        }

        private void AtXPromoClosed(XPromoChannel.XPromoClosed e)
        {
            HandleGameEndPostponing(false);
        }

        private void AtModalOpened(ShopChannel.ShopModalOpened e)
        {
            HandleGameEndPostponing(true);
        }

        private void AtModalFinished(ShopChannel.ShopModalFinished e)
        {
            if(e.shopType == MHIAP.ShopType.narrowLoss)
            {
                // A purchase clears gameFinished before releasing postponement, so no end is
                // replayed. It then resumes the game, unsticks the local player and sets
                // userBoughtNarrowLossTime.
                if(e.userPurchased)
                {
                    gameFinished = false;
                    HandleGameEndPostponing(false);
                    EventBus.Instance.Publish(new GameChannel.ResumeGame());
                    GetLocalPlayer().gameData.SetStuck(false);
                    userBoughtNarrowLossTime = true;
                }
                else
                {
                    // Declining sets gameFinished first, so HandleGameEndPostponing(false) runs
                    // FindTheWinner at once.
                    gameFinished = true;
                    HandleGameEndPostponing(false);
                }
            }
            else if (CrossPromo.MHCrossPromo.GetInstance().HasAnyValidInterstitials(CrossPromo.MHxPromo.PlacementZone.INTERSTITIAL_AFTER_SHOP_CLOSED))
            {
                // When another shop closes while a cross-promo interstitial is available, the end
                // stays held. A later false call, such as from XPromoClosed, releases it.
                HandleGameEndPostponing(true);
            }
            else
            {
                HandleGameEndPostponing(false);
            }
        }

        public void AtPauseGame(GameChannel.PauseGame e)
        {
            // Only postpones and leaves modalIsOpened untouched, so a plain ResumeGame can release
            // it.
            shouldBePostponed = true;
        }

        public void AtResumeGame(GameChannel.ResumeGame e)
        {
            // While a modal is still open the end stays held; its close goes through
            // HandleGameEndPostponing instead.
            if (modalIsOpened)
                return;

            shouldBePostponed = false;
            if (gameFinished)
            {
                FindTheWinner();
            }
        }

        private Player GetLocalPlayer(){
            foreach (Player p in allPlayers){
                if(p.isLocalPlayer){
                    return p;
                }
            }
            // Callers use the result directly, so allPlayers must contain a local player.
            return null;
        }

        private Player GetFirstNonUserPlayer()
        {
            foreach (Player p in allPlayers)
            {
                if (!p.isLocalPlayer)
                {
                    return p;
                }
            }
            return null;
        }

        private bool CheckIfTheGameShouldEndWhenUserGotStuck(Player user)
        {
            bool gameShouldEnd = false;

            // After the purchase the stuck event is not counted at all.
            if(userBoughtNarrowLossTime)
            {
                return gameShouldEnd;
            }

            numberOfstuckPlayers++;
            // The match ends when every player has a counted stuck event, e.g. the second of two.
            // Otherwise a stuck local player ends it only when strictly last.
            if (numberOfstuckPlayers == allPlayers.Count)
            {
                gameShouldEnd = true;
            }
            else
            {
                if (user.isLocalPlayer)
                {
                    if (CheckLocalPlayerIsOnTheLastPlace())
                    {
                        gameShouldEnd = true;
                    }
                }
            }
            return gameShouldEnd;
        }

        private bool CheckLocalPlayerIsOnTheLastPlace()
        {
            int scoreLocal = GetLocalPlayer().gameData.GetPlayerScore();
            // Seeded with the first opponent, then lowered by Mathf.Min over all opponents. Local
            // 100 against 120 and 150 gives 120 > 100, so true; a tie at 120 gives false.
            int lowestOpponentScore = GetFirstNonUserPlayer().gameData.GetPlayerScore();

            foreach (Player p in allPlayers)
            {
                //we search for the last user
                if (p.isLocalPlayer)
                {
                    continue;
                }
                lowestOpponentScore = Mathf.Min(lowestOpponentScore, p.gameData.GetPlayerScore());
            }
            return lowestOpponentScore > scoreLocal;
        }

        private int GetRankForUser(Player userToCheck)
        {
            List<Player> copyValues = new List<Player>(allPlayers);
            // Sorts a copy in ascending order, so rank 0 is the lowest score. List.Sort is
            // unstable, so tied players may come out in either order.
            copyValues.Sort(delegate (Player p1, Player p2) {
                return p1.gameData.GetPlayerScore().CompareTo(p2.gameData.GetPlayerScore());
            });

            return copyValues.IndexOf(userToCheck);
        }

        private void FindTheWinner(bool fullTimeElapsed = false)
        {
            // While held back, PauseGame is published only for the first deferred request, and
            // gameFinished marks the end to replay on release.
            if (shouldBePostponed)
            {
                if(!gameFinished)
                    EventBus.Instance.Publish(new GameChannel.PauseGame());

                gameFinished = true;
                return;
            }

            // fullTimeElapsed is true only when the end-game timer fired.
            EndGameResult gameResult = new EndGameResult(allPlayers, fullTimeElapsed);
            EventBus.Instance.Publish(new GameChannel.PauseGame(gameResult));

            bool narrowLossShopNodeOpened = false;
            // The callback records whether the narrow-loss shop screen opened. The check below
            // sees it only if navigation invokes the callback before Publish returns.
            Jalbelio.Navigation.NavigationChannel.Open openEvent = new Jalbelio.Navigation.NavigationChannel.Open(
                new MHNavigationChannel.NarrowLossShopScreen(),
                null,
                result =>
                {
                    narrowLossShopNodeOpened = result;
                }
            );
            EventBus.Instance.Publish(openEvent);
            // If the shop opened, the match stays paused and ShopModalFinished decides between
            // resuming and ending.
            if (narrowLossShopNodeOpened)
                return;

            float waitForOpponentToFinishAnimationTime = 1.5f;
            this.Log("BeforeStopGame HAULT- everything should stop say I - wait for more " + waitForOpponentToFinishAnimationTime + "s");
            EventBus.Instance.Publish(new GameChannel.BeforeStopGame());
            // The result is rebuilt after the 1.5 s interval, so it reflects scores as they stand
            // when the game stops.
            DG.Tweening.DOTween.Sequence().AppendInterval(waitForOpponentToFinishAnimationTime).AppendCallback(delegate{
                gameResult = new EndGameResult(allPlayers, fullTimeElapsed);
                StopTheGame(gameResult);
            });
        }

        protected void StopTheGame(EndGameResult gameResult){
            // Clearing gameFinished keeps a later resume or modal close from running FindTheWinner
            // again. TheGameHasFinished then triggers RemoveListeners.
            gameFinished = false;
            EventBus.Instance.Publish(new GameChannel.StopGame());
            EventBus.Instance.Publish(new GameChannel.TheGameHasFinished(gameResult));
        }

        private void PrintUsers(){
            foreach (Player p in allPlayers)
            {
                Logger.Info(" user --   " + p.ToString());
            }
        }

        private void OnUserGotStuck(BoardChannel.UserGotStuck e)
        {
            Logger.Info("EndGameManager OnUserGotStuck user " + e.user.ToString());
            PrintUsers();

            if (CheckIfTheGameShouldEndWhenUserGotStuck(e.user))
            {
                FindTheWinner();
                return;
            }

            if (userBoughtNarrowLossTime)
            {
                return;
            }
            // The end-game timer starts on the local player's board bus at the first counted stuck
            // event, whichever player got stuck.
            if (!timerAlreadyStarted)
            {
                timerAlreadyStarted = true;
                GetLocalPlayer().gameData.board.myBus.Publish(new BoardChannel.StartEndGameTimer(e.user));
            }

            if (!twentySecsTimerAlreadyStarted)
            {
                // Only a stuck local player arms the 20-second listener and watches opponents'
                // boards, whose foundation moves can leave the local player strictly last.
                if (e.user.isLocalPlayer)
                {
                    twentySecsTimerAlreadyStarted = true;
                    bus.AddListener<BoardChannel.Elapsed20SecondsTimer>(this, On20SecondsFinished);
                    foreach (Player p in allPlayers)
                    {
                        if (!p.isLocalPlayer)
                        {
                            p.gameData.board.myBus.AddListener<BoardChannel.AfterCardsReachedDestination>(this, AtAfterCardsReachedDestination);
                        }
                    }
                }
            }
        }

        private void AtAfterCardsReachedDestination(BoardChannel.AfterCardsReachedDestination e)
        {
            if(userBoughtNarrowLossTime)
            {
                return;
            }

            if (e.pileTo.pileType != CardPileType.Foundation)
            {
                return;
            }

            // Reached only for opponents' moves onto a foundation while no narrow-loss time was
            // bought.
            if (CheckLocalPlayerIsOnTheLastPlace())
            {
                FindTheWinner();
            }
        }

        private void On20SecondsFinished(BoardChannel.Elapsed20SecondsTimer e)
        {
            if(userBoughtNarrowLossTime)
            {
                return;
            }
            Logger.Info("EndGameManager 20 seconds timer finished");
            FindTheWinner();
        }

        private void OnEndGameTimerFinished(BoardChannel.ElapsedEndGameTimer e)
        {
            Logger.Info("EndGameManager End game timer finished");
            FindTheWinner(true);
        }

        private void OnFinishedGame(BoardChannel.UserFinishedGame e)
        {
            FindTheWinner();
        }

        /// <summary>
        /// Bypasses postponement, the narrow-loss shop and the 1.5 s delay, stopping at once with a
        /// full-time result marked as forfeit.
        /// </summary>
        public void UserForfeit()
        {
            EndGameResult endGameResult = new EndGameResult(allPlayers, true);
            endGameResult.SetResultForfeit();
            EventBus.Instance.Publish(new GameChannel.BeforeStopGame());
            StopTheGame(endGameResult);
        }
    }
}
