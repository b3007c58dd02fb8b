namespace Avatar_Showdown
{
    public enum ExpressionType
    {
        Normal = 0,
        f1,
        f2,
        f3,
        Dead,
        Ready,
        Angry,
        Sad,
        Dazed,
        Tired,
        Random,
        Happy,
        /// <summary>
        /// Must stay last so that its value equals the count of values above it.
        /// </summary>
        NUM_TYPES, //Number of above types
    }
}
