/*
 * Lets protobuf-net serialize popups through the abstract base; include tags 1 and 3 pick the
 * generic subclass on read.
 */
using ProtoBuf;

namespace SerializableData
{
    [ProtoInclude(1, typeof(PopupMessage<GymPopupMessage>))]
    [ProtoInclude(3, typeof(PopupMessage<BallPopupMessage>))]
    [ProtoContract()]
    public abstract class PopupMessage
    {
    }

    [ProtoContract()]
    public class PopupMessage<T> : PopupMessage
    {
        [ProtoMember(2)]
        public T Value { get; set; }

    }
}
