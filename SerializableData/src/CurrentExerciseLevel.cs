/*
 * Holds per-exercise shop progress for protobuf-net, and ExerciseList serializes a list of these
 * entries.
 */
using System.Collections.Generic;
using ProtoBuf;


namespace SerializableData
{
    [ProtoContract()]
    public class CurrentExerciseLevel
    {
        [ProtoMember(1)]
        public int myCurrentIndex = 0;
        [ProtoMember(2)]
        public bool myOnTimer = false;
        [ProtoMember(3)]
        public bool myReadyToBeRetrieved = false;
        /// <summary>
        /// NR_OF_STATES sits past every real state, so a new entry starts in none of them.
        /// </summary>
        [ProtoMember(4)]
        public ShopLevelState myState = ShopLevelState.NR_OF_STATES;
    }

    [ProtoContract()]
    public class ExerciseList
    {
        [ProtoMember(1)]
        public List<CurrentExerciseLevel> myList;
    }


}
