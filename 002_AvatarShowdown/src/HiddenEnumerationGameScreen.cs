namespace Avatar_Showdown
{
    /// <summary>
    /// Local and Live are passed to the sell and session screens from the main menu.
    /// </summary>
    internal enum PlayMode
    {
        Solo,
        Local,
        Live,
    }

    internal enum bonePose
    {
        massage,
    }
}
