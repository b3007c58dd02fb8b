#pragma warning disable 109


namespace Avatar_Showdown {
	/// <summary>
	/// LoadingScreen starts loading only after reaching Active.
	/// </summary>
	public enum ScreenState {
		TransitionOn,
		
		Active,
		
		TransitionOff,
		
		Hidden,
	}
}
