using Jalbelio.Events;
using Jalbelio.Modals;
using Jalbelio.Navigation;
using UnityEngine;
using UnityEngine.UI;

namespace Jalbelio.Framework.FTUE
{
    /// <summary>
    /// The tutorial's modal (TutorialModal/FTUE): its slides one after another, each told as a page
    /// change and tracked; the next button (or a close) goes on. In the main FTUE each step reached
    /// is told and the last slide finishes it; opened from a game, it holds the end of the game
    /// back until it closes.
    /// </summary>
    public class FtueModal : ModalListener
    {
        public GameObject[] slides;
        public Button nextButton;

        IFtueStorage ftue;
        bool fromGame;
        int page;

        public override void AtModalAttach(ModalChannel.AtModalAttach e)
        {
            base.AtModalAttach(e);
            eventBus.AddListener<StickyChannel.ProviderRequestAsync<IFtueStorage>>(this, ev => ftue = ev.instance);
            fromGame = ((FTUENode)myModalView.node).WasOpenedFromGame();
            nextButton.onClick.AddListener(Next);
            if (fromGame)
            {
                eventBus.Publish(new FTUENavigationChannel.FtueOverGameOpened());
            }
            ShowPage(0);
        }

        public override void AtModalClickClose(ModalChannel.AtModalTouchClose e)
        {
            Next();
        }

        void ShowPage(int toPage)
        {
            eventBus.Publish(new FTUENavigationChannel.FTUEPageChangeStarted(page, toPage));
            page = toPage;
            for (int i = 0; i < slides.Length; i++)
            {
                slides[i].SetActive(i == page);
            }
            eventBus.Publish(new NavigationChannelTournament.FTUETracking { fromGame = fromGame, screenShown = page });
        }

        void Next()
        {
            int step = page + 1;
            if (!fromGame)
            {
                if (step == slides.Length)
                {
                    ftue.Finish("main", step);
                }
                eventBus.Publish(new FtueChannel.FtueStepUpdated(step));
            }
            if (step < slides.Length)
            {
                ShowPage(step);
                return;
            }
            if (fromGame)
            {
                eventBus.Publish(new FTUENavigationChannel.FtueOverGameFinished());
            }
            myModalView.Finish();
        }
    }
}
