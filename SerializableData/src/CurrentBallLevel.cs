using System.Collections.Generic;
using ProtoBuf;

namespace SerializableData
{
    public enum BallBrands
    {
        APEX = 0,
        AVIAN = 1,
        CLASSICA = 2,
        GAZELLE = 3,
        OLYMP = 4,
        NBA = 5,
        /// <summary>
        /// Count sentinel, not a brand; adding a brand before it shifts its value, so append new
        /// brands above it.
        /// </summary>
        NR_OF_BALL_BRANDS
    }
    [ProtoContract()]
    public class CurrentBallLevel
    {
        [ProtoMember(1)]
        public int myCurrentIndex = 0;
        [ProtoMember(2)]
        public bool myOnTimer = false;
        [ProtoMember(3)]
        public bool myReadyToBeRetrieved = false;
        /// <summary>
        /// New levels start locked. Written even when false, since protobuf-net skips a false and
        /// the reader would keep this true.
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public bool myIsLocked = true;
        /// <summary>
        /// Defaults to the count sentinel, which is not a real state, until a state is assigned.
        /// </summary>
        [ProtoMember(5)]
        public ShopLevelState myState = ShopLevelState.NR_OF_STATES;
    }

    [ProtoContract()]
    public class CurrentBallLevelList
    {
        [ProtoMember(1)]
        public List<CurrentBallLevel> myList;
    }
}
