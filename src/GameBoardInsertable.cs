/// <summary>
/// The power-ups a board connects to its bus (SolitaireChannel.ConnectPowerUpToBoardBus).
/// </summary>
public class GameBoardInsertable
{
    public class UseUndo { }
    public class AutoEnd { }
}
