/*
 * Round-trips the save-data types through protobuf-net and checks what comes back. Popup messages
 * serialized through their base type return as their generic subtype. Ball and exercise levels
 * keep the values that were set, while unset ones come back with the defaults a new object has.
 */
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using SerializableData;
using Xunit;

public class DataLibraryTests
{
    static T RoundTrip<T>(T value)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            // Serializing leaves the stream's position at the end; without rewinding,
            // deserializing would start there and read no fields.
            Serializer.Serialize(stream, value);
            stream.Position = 0;
            return Serializer.Deserialize<T>(stream);
        }
    }

    [Fact]
    public void PopupMessagesComeBackAsTheirOwnSubtypeThroughTheBaseType()
    {
        // The type argument is the base PopupMessage, so the stream itself must say which subtype
        // to rebuild.
        PopupMessage gym = RoundTrip<PopupMessage>(new PopupMessage<GymPopupMessage>
        {
            Value = new GymPopupMessage { myPlayMakerPath = "Gym/Popup", myExercise = GymExercises.TRICKS, myLocation = "Gym", myItem = "Tricks" }
        });
        PopupMessage ball = RoundTrip<PopupMessage>(new PopupMessage<BallPopupMessage>
        {
            Value = new BallPopupMessage { myPlayMakerPath = "Shop/Popup", myBallBrand = BallBrands.NBA, myBallIndex = 2, myLocation = "Shop", myItem = "Ball" }
        });

        // IsType needs the exact generic subtype, not just something assignable to PopupMessage.
        GymPopupMessage g = Assert.IsType<PopupMessage<GymPopupMessage>>(gym).Value;
        BallPopupMessage b = Assert.IsType<PopupMessage<BallPopupMessage>>(ball).Value;
        Assert.Equal(new object[] { "Gym/Popup", GymExercises.TRICKS, "Gym", "Tricks" }, new object[] { g.myPlayMakerPath, g.myExercise, g.myLocation, g.myItem });
        Assert.Equal(new object[] { "Shop/Popup", BallBrands.NBA, 2, "Shop", "Ball" }, new object[] { b.myPlayMakerPath, b.myBallBrand, b.myBallIndex, b.myLocation, b.myItem });
    }

    [Fact]
    public void BallLevelsKeepTheirValuesAndAnUnlockedLevelStaysUnlocked()
    {
        CurrentBallLevelList list = RoundTrip(new CurrentBallLevelList
        {
            myList = new List<CurrentBallLevel>
            {
                new CurrentBallLevel { myCurrentIndex = 3, myOnTimer = true, myReadyToBeRetrieved = true, myIsLocked = false, myState = ShopLevelState.WAITING },
                new CurrentBallLevel()
            }
        });

        CurrentBallLevel set = list.myList[0], fresh = list.myList[1];
        Assert.Equal(2, list.myList.Count);
        // A fresh level has myIsLocked true and state NR_OF_STATES, so the set level's false and
        // WAITING show that values differing from a new object's defaults survive the trip.
        Assert.Equal(new object[] { 3, true, true, false, ShopLevelState.WAITING }, new object[] { set.myCurrentIndex, set.myOnTimer, set.myReadyToBeRetrieved, set.myIsLocked, set.myState });
        Assert.Equal(new object[] { 0, false, false, true, ShopLevelState.NR_OF_STATES }, new object[] { fresh.myCurrentIndex, fresh.myOnTimer, fresh.myReadyToBeRetrieved, fresh.myIsLocked, fresh.myState });
    }

    [Fact]
    public void ExerciseLevelsKeepTheirValuesAndAnEmptyListComesBackNull()
    {
        ExerciseList list = RoundTrip(new ExerciseList
        {
            myList = new List<CurrentExerciseLevel>
            {
                new CurrentExerciseLevel { myCurrentIndex = 4, myOnTimer = true, myReadyToBeRetrieved = true, myState = ShopLevelState.LOCKEDFIX },
                new CurrentExerciseLevel()
            }
        });

        CurrentExerciseLevel set = list.myList[0], fresh = list.myList[1];
        Assert.Equal(new object[] { 4, true, true, ShopLevelState.LOCKEDFIX }, new object[] { set.myCurrentIndex, set.myOnTimer, set.myReadyToBeRetrieved, set.myState });
        Assert.Equal(new object[] { 0, false, false, ShopLevelState.NR_OF_STATES }, new object[] { fresh.myCurrentIndex, fresh.myOnTimer, fresh.myReadyToBeRetrieved, fresh.myState });
        // protobuf writes no entries for an empty list, so reading creates no list and myList is
        // left null.
        Assert.Null(RoundTrip(new ExerciseList { myList = new List<CurrentExerciseLevel>() }).myList);
    }
}
