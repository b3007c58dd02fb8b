namespace Avatar_Showdown
{
    /// <summary>
    /// Values are implicit from zero, so inserting entries renumbers later ones.
    /// </summary>
    public enum AnimationType
    {
        Shocked,
        Angry,
        Confused,
        Sad,
        Yawn,
        Crying,
        Celebrate,
        Laugh,
        Idle4,
        Punch,
        Faint,
        Test,
        Kick,
        Stance,
        Chair,
        Massage,
        Bed
    }
}
