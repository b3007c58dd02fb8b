namespace Avatar_Showdown
{
    /// <summary>
    /// The only entry, so PlayMode has the value 0.
    /// </summary>
    enum SessionProperties
    {
        PlayMode,
    }
}
