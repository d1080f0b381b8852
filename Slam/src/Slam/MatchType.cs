namespace Slam
{
    public enum MatchType
    {
        /// <summary>
        /// Explicit 0 fixes TOURNAMENT as the default value; later values follow declaration order.
        /// </summary>
        TOURNAMENT = 0,
        HEAD_TO_HEAD,
        PRACTICE, 
        PRACTICE_FREE,  // When playing as a free user (practice)
        PRACTICE_WARMUPS,
        HEAD_TO_HEAD_FEATURED,
        PRACTICE_RANGE,
        PRACTICE_RELEASE,
        PRACTICE_FOCUS,
        PRACTICE_STAMINA,
    }    
}
