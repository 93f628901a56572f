/*
 * Three modes, stored as a short: HotSeat, Host and Guest.
 */
namespace gma.Mobile.Mines
{
    public enum GameMode : short
	{
		HotSeat=0,
		Host=1,
		Guest=2
	}
}
