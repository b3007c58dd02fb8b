#pragma warning disable 109


namespace Avatar_Showdown {
	/// <summary>
	/// Parameterless callback. Timer's Fire event uses its own nested NotifyHandler type.
	/// </summary>
	public delegate void NotifyHandler();
}
