namespace Avatar_Showdown
{
    /// <summary>
    /// MainMenuScreen cycles these by value modulo 3, so a new value needs that changed.
    /// </summary>
    enum LatencyMode
    {
        None,
        Low,
        High
    }
}
