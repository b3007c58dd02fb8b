namespace Avatar_Showdown
{
    /// <summary>
    /// Lifecycle of a screen: transitioning on, active, transitioning off, hidden.
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
