/*
 * Enumerates the two player kinds, Gamer and Computer; Gamer has the underlying value 0.
 */
#pragma warning disable 109


namespace Avatar_Showdown {
	public enum PlayerType {
		Gamer,
		
		Computer,
	}
}
