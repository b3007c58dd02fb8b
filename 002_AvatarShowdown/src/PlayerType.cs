namespace Avatar_Showdown
{
    /// <summary>
    /// The int base type makes Gamer 0 and Computer 1.
    /// </summary>
    public enum PlayerType : int
    {
        Gamer,
        Computer
    }
}
