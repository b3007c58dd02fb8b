#pragma warning disable 109


namespace Avatar_Showdown {
	/// <summary>
	/// Values follow declaration order: Solo 0, Local 1, Live 2.
	/// </summary>
	internal enum PlayMode {
		Solo,
		
		Local,
		
		Live,
	}
}
