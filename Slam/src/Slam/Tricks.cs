namespace Slam
{
    public enum Tricks
    {
        CLEAN_SHOT = 0,
        HANG_TIME,
        WALL_BOUNCE,
        BOARD_BOUNCE,
        GROUND_BOUNCE,
        BALL_BOUNCE,
        QUICK_SHOT,
        LAST_CHANCE,
        BUZZER_BEATER,
        SHOT_STREAK,

        /// <summary>
        /// Ability entries continue the numbering after SHOT_STREAK, so inserting above shifts
        /// them.
        /// </summary>
        ABILITY_SHOT_BLOCKED,
        ABILITY_SLAMDUNK,
        ABILITY_MONEYBALL,
        ABILITY_STOLEN,
        ABILITY_PUTBACK,
        ABILITY_CLUTCH,
        ABILITY_STREAKY,
        ABILITY_BLOCK,
        ABILITY_STEAL,
        ABILITY_OPPONENT,

        /// <summary>
        /// Count of real tricks; every scorable trick must sit above it.
        /// </summary>
        NUM_OF_TRICKS,

        /// <summary>
        /// Values past NUM_OF_TRICKS index display slots only and must stay after it.
        /// </summary>
        FREE, //So we can get an index of entries displayed free out of the NUM_OF_TRICKS. They are not real tricks.
        LOCKED,
    }

}
