/*
 * Handles the local user's magic on a board. It asks the currency system before using magic,
 * charges one magic once a magic move has landed, and publishes a disabled button state when no
 * card can be moved.
 */
using Jalbelio.Events;

using Jalbelio.Currencies;

namespace AlraVex
{
  public class UserBoardMagicManager : BoardMagicManager
  {
    public override void AttachListeners()
    {
      base.AttachListeners();

      board.myBus.AddListener<BoardChannel.AfterCardsReachedDestination>(this, AtAfterCardReachedDestination);
    }

    private void AtAfterCardReachedDestination(BoardChannel.AfterCardsReachedDestination e)
    {
      CheckMagicButtonState();
      // Charging happens only after the move completes and only for the local player, so a move
      // from another source or another player costs nothing.
      if (board.player!=null && board.player.isLocalPlayer &&  e.moveCardSource == BoardChannel.MoveCardSource.MAGIC)
      {
        EventBus.Instance.Publish(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>(-1, CurrencyUpdateSource.InGame));
      }
    }

    public override void AtMagicAction(BoardChannel.MagicActionEvent actionEv)
    {
      if(board.player!=null && board.player.isLocalPlayer && CanUseMagic())
      {
        CurrenciesChannel.UserHasCurrency hasCurrency = (hasMagic) =>
        {
          if (hasMagic)
          {
            if (board.moveWithAnimations)
            {
              EventBus.Instance.Publish(new BoardChannel.AnimateMagicButton());
            }
            UseMagic();
          }
          else
          {
            Logger.Warn("AtMagicAction did nothing. (2)");
          }
        };
        // The magic is used inside the callback, and only when the currency system reports magic
        // available.
        EventBus.Instance.Publish(new CurrenciesChannel.CheckAvailableCurrency<Currency.Magic>(hasCurrency));
      }
      else
      {
        Logger.Warn("AtMagicAction did nothing.");
      }
    }

    private void CheckMagicButtonState()
    {
      Card bestNextCardForMagic = GetNextCardForMagic();
      // Only the disabled state is published from here.
      if (bestNextCardForMagic == null)
      {
        board.myBus.Publish(new BoardChannel.MagicStateEvent(MagicPowerUp.MagicState.Disabled));
      }
    }
  }
}
