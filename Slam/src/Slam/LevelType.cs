namespace Slam
{
    public enum LevelType
    {
        LT_1_ON_1 = 0,
        LT_TOURNAMENT,
        LT_CHALLENGE_FRIEND,
        LT_RECIVED_CHALLENGE,
        LT_GUMBLER_CHALLENGE,
        LT_PRACTICE,
        LT_PRACTICE_FREE, // When playing as a free user (practice)
        LT_PRACTICE_WARMUPS,
        /// <summary>
        /// Count of level types; keep it last so it equals the number of values above.
        /// </summary>
        LT_COUNT,
    };
}
