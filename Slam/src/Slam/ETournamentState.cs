/*
 * Lists three tournament tiers, then a member that counts them.
 */
namespace Slam
{
    public enum ETournamentState
    {
        TIER_1,
        TIER_2,
        TIER_3,
        /// <summary>
        /// Equals 3, since the tiers take the values 0 to 2.
        /// </summary>
        NUM_OF_STATES,
    }
}
