/*
 * Declares the event delegates and two contracts: IGame for a board driven by cell clicks and flag
 * requests, and IGameComm for sending and receiving raw byte buffers.
 */
namespace gma.Mobile.Mines
{
    public delegate void OnCellChangedEvent(byte x, byte y);
    public delegate void OnGameOverEvent(Player TheWinner);
	public delegate void OnMovePassedEvent(Player aCurrentPalyer);
    public  delegate void OnFlagSetEvent(byte x, byte y);
    /// <summary>
    /// GamePresentation draws and forwards clicks only through this interface.
    /// </summary>
    public interface IGame
    {
        event OnCellChangedEvent OnCellChanged;
        event OnGameOverEvent OnGameOver;
        void Restart();
        void ClickCell(byte x, byte y);
        void SetFlag(byte x, byte y);
        Field GetField();
        bool IsGameOver();
        byte GetLastX();
        byte GetLastY();
        bool IsMultiplayer();
    }

    public interface IGameComm
    {
        void Send(byte[] buffer);
        byte[] Receive();
        void CancelReceive();
    }
}
