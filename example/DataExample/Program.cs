// The data library's example: round-trips two popup messages, one of each ProtoInclude subtype, and
// a ball level list through protobuf-net, and prints what came back.
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using SerializableData;

/// <summary>
/// Main builds each value, passes it through RoundTrip and prints what came back. The two popups
/// are sent and read as the base PopupMessage, so casting them back to the generic subtype works
/// only if protobuf-net rebuilds that subtype from the ProtoInclude data.
/// </summary>
public static class Program
{
    /// <summary>
    /// Serializes into memory and reads back a new object of type T, so the printout shows only
    /// what survived protobuf-net.
    /// </summary>
    private static T RoundTrip<T>(T value)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            Serializer.Serialize(stream, value);
            // Rewinds after writing; left at the end, Deserialize would find no data to read.
            stream.Position = 0;
            return Serializer.Deserialize<T>(stream);
        }
    }

    public static void Main()
    {
        PopupMessage gym = RoundTrip<PopupMessage>(new PopupMessage<GymPopupMessage>
        {
            Value = new GymPopupMessage { myPlayMakerPath = "Gym/Popup", myExercise = GymExercises.FOCUS, myLocation = "Gym", myItem = "Focus" }
        });
        GymPopupMessage gymValue = ((PopupMessage<GymPopupMessage>)gym).Value;
        Console.WriteLine("Gym popup: " + gymValue.myPlayMakerPath + ", " + gymValue.myExercise + ", " + gymValue.myLocation + ", " + gymValue.myItem);

        PopupMessage ball = RoundTrip<PopupMessage>(new PopupMessage<BallPopupMessage>
        {
            Value = new BallPopupMessage { myPlayMakerPath = "Shop/Popup", myBallBrand = BallBrands.GAZELLE, myBallIndex = 2, myLocation = "Shop", myItem = "Ball" }
        });
        BallPopupMessage ballValue = ((PopupMessage<BallPopupMessage>)ball).Value;
        Console.WriteLine("Ball popup: " + ballValue.myPlayMakerPath + ", " + ballValue.myBallBrand + ", " + ballValue.myBallIndex + ", " + ballValue.myLocation + ", " + ballValue.myItem);

        // T is inferred as CurrentBallLevelList here, so no cast is needed.
        CurrentBallLevelList levels = RoundTrip(new CurrentBallLevelList
        {
            myList = new List<CurrentBallLevel>
            {
                new CurrentBallLevel { myCurrentIndex = 1, myIsLocked = false, myState = ShopLevelState.EQUIPPED },
                new CurrentBallLevel { myCurrentIndex = 2, myOnTimer = true, myState = ShopLevelState.WAITING },
            }
        });
        foreach (CurrentBallLevel level in levels.myList)
        {
            Console.WriteLine("Ball level: index " + level.myCurrentIndex + ", locked " + level.myIsLocked + ", on timer " + level.myOnTimer + ", " + level.myState);
        }
    }
}
