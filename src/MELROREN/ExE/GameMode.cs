namespace MELROREN.ExE
{
	/// <summary>
	/// The low 16 bits of the gameMode that the server passes; the bonus rate is in the high bits.
	/// </summary>
	public enum GameMode
	{
		EMode_Rookie = 1,
		EMode_Battle = 3,
		EMode_Endless = 4,
		EMode_Tutorial = 5,
	}
}
