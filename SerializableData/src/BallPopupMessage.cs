/*
 * Protobuf-net payload for a ball popup: a path string, brand, ball index, location and item,
 * tagged 1 to 5.
 */
using ProtoBuf;
namespace SerializableData
{
    [ProtoContract()]
    public class BallPopupMessage
    {
        [ProtoMember(1)]
        public string myPlayMakerPath;
        [ProtoMember(2)]
        public BallBrands myBallBrand;
        [ProtoMember(3)]
        public int myBallIndex;
        [ProtoMember(4)]
        public string myLocation;
        [ProtoMember(5)]
        public string myItem;
    }
}
