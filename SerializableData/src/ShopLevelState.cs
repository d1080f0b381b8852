/*
 * Lists shop level states numbered from 1; NR_OF_STATES follows the last one.
 */
namespace SerializableData
{
    public enum ShopLevelState
    {
        LOCKEDFIX = 1,
        PURCHASE,
        WAITING,
        RETRIEVEABLE,
        EQUIPPABLE,
        EQUIPPED,
        PURCHASE_REAL_MONEY,
        LOCKED_SPINNER,
        NR_OF_STATES
    }
}
