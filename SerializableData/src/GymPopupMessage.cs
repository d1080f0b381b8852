/*
 * Defines the gym exercise set and a protobuf-net popup payload carrying one exercise plus three
 * strings.
 */
using ProtoBuf;

namespace SerializableData
{
    public enum GymExercises
    {
        CONTROL = 0,
        DEXTERITY,
        FOCUS,
        ENDURANCE,
        TRICKS,
        /// <summary>
        /// Value 5, the count of exercises.
        /// </summary>
        NR_OF_GYM_EXERCISES
    }

    [ProtoContract()]
    public class GymPopupMessage
    {
        [ProtoMember(1)]
        public string myPlayMakerPath;
        [ProtoMember(2)]
        public GymExercises myExercise;
        [ProtoMember(3)]
        public string myLocation;
        [ProtoMember(4)]
        public string myItem;
    }   
}
