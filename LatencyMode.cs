#pragma warning disable 109


namespace Avatar_Showdown {
	/// <summary>
	/// Values follow declaration order, starting at None = 0.
	/// </summary>
	internal enum LatencyMode {
		None,
		
		Low,
		
		High,
	}
}
