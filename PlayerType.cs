#pragma warning disable 109


namespace Avatar_Showdown {
	/// <summary>
	/// Gamer is 0, which is the default for an unset field.
	/// </summary>
	public enum PlayerType {
		Gamer,
		
		Computer,
	}
}
