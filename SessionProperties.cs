#pragma warning disable 109


namespace Avatar_Showdown {
	/// <summary>
	/// Its only member, PlayMode, has the value 0.
	/// </summary>
	internal enum SessionProperties {
		PlayMode,
	}
}
