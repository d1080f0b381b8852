/*
 * Exercises the shared helper library: the generic state machine in its plain and component forms,
 * StateStack, StackList, Timer, MathHelper, the list and GameObject extensions, Singleton and
 * DebugUtils.Assert. The nested Step state writes every Start, Stop and Update call to a shared
 * log. Each state-machine test then compares that log with the exact order of calls the machine
 * must make. The other tests pin down edge cases such as empty input, out-of-range indexes,
 * parallel lines and zero divisors.
 */
using System;
using System.Collections.Generic;
using FSM;
using UnityEngine;
using Xunit;

public class LibraryTests : TestWorld
{
    /// <summary>A state that logs its calls and asks for Next from Update.</summary>
    public class Step<M> : State<M, Step<M>>
    {
        public string Name;
        public Step<M> Next;
        public List<string> Log;

        public Step(string name, List<string> log) { Name = name; Log = log; }
        /// <summary>
        /// Names a state, or "-" for null, so log lines show a missing previous or next state.
        /// </summary>
        public static string N(Step<M> s) { return s == null ? "-" : s.Name; }
        public override void Start(M machine, Step<M> prev) { Log.Add(Name + " start " + N(prev)); }
        public override void Stop(M machine, Step<M> next) { Log.Add(Name + " stop " + N(next)); }
        /// <summary>
        /// Returning Next asks the machine to switch, and null keeps the current state.
        /// </summary>
        public override Step<M> Update(M machine) { Log.Add(Name + " update"); return Next; }
    }

    public class Fsm : Machine<Fsm, Step<Fsm>>
    {
        public Fsm() { }
        public Fsm(Step<Fsm> first) : base(first) { }
        /// <summary>
        /// Logs after the new state has started, which is why "changed" follows the start line in
        /// the expected logs.
        /// </summary>
        public override void OnStateChanged(Step<Fsm> last, Step<Fsm> next) { next.Log.Add("changed " + Step<Fsm>.N(last) + ">" + next.Name); }
    }

    public class Walker : MachineMonoBehaviour<Walker, Step<Walker>> { }

    public class Solo : Singleton<Solo>
    {
        /// <summary>
        /// Clears the stored instance so the test can see what GetInstance does once it is gone.
        /// </summary>
        public static void Drop() { _instance = null; }
    }

    [Fact]
    public void MachineStartsInItsFirstStateMovesOnTheUpdateAfterAskingAndResumesAfterStop()
    {
        List<string> log = new List<string>();
        Step<Fsm> a = new Step<Fsm>("a", log), b = new Step<Fsm>("b", log);
        a.Next = b;
        Fsm fsm = new Fsm(a);
        // The first update runs a, which asks for b, yet a stays current until the next update.
        fsm.UpdateFSM();
        Assert.Same(a, fsm.State);
        // The second update stops a, starts b, reports the change and updates b in the same call,
        // and the third only updates b.
        fsm.UpdateFSM();
        fsm.UpdateFSM();
        fsm.StopFSM();
        Assert.False(fsm.Running);
        // A stopped machine ignores updates, and StartFSM restarts the current state with no
        // previous state.
        fsm.UpdateFSM();
        fsm.StartFSM();

        Assert.Equal(new[] { "a start -", "a update", "a stop b", "b start a", "changed a>b", "b update", "b update", "b stop -", "b start -" }, log);
        Assert.Same(b, fsm.State);
    }

    [Fact]
    public void EmptyMachineTakesANextStateOnUpdateAndSettingTheSameStateRestartsIt()
    {
        List<string> log = new List<string>();
        Step<Fsm> a = new Step<Fsm>("a", log);
        Fsm fsm = new Fsm();
        // With no state set, StartFSM leaves the machine stopped.
        fsm.StartFSM();
        Assert.False(fsm.Running);
        // NextState is taken on the next update, which starts a, reports a change from nothing and
        // then updates a.
        fsm.NextState = a;
        fsm.UpdateFSM();
        // Setting State to the current state still stops and restarts it and reports a change from
        // a to a.
        fsm.State = a;

        Assert.True(fsm.Running);
        Assert.Equal(new[] { "a start -", "changed ->a", "a update", "a stop a", "a start a", "changed a>a" }, log);
    }

    [Fact]
    public void MachineMonoBehaviourRunsItsStatesOnTheFramesAndStopsWhenDestroyed()
    {
        List<string> log = new List<string>();
        GameObject go = new GameObject("walker");
        Walker walker = go.AddComponent<Walker>();
        Step<Walker> a = new Step<Walker>("a", log), b = new Step<Walker>("b", log);
        a.Next = b;
        walker.NextState = a;

        // Frame one starts and updates a, and frame two moves to b and updates it. No "changed"
        // lines appear because Walker adds no change handler.
        Frames(2);
        Assert.True(walker.Running);
        // Destroying the object stops the current state, logged as "b stop -".
        UnityEngine.Object.Destroy(go);

        Assert.Equal(new[] { "a start -", "a update", "a stop b", "b start a", "b update", "b stop -" }, log);
        Assert.False(walker.Running);
    }

    [Fact]
    public void StateStackReportsEachChangeOfItsTop()
    {
        StateStack stack = new StateStack();
        List<string> log = new List<string>();
        // Reads the string a stack item holds, or "-" for none.
        Func<StateStack.StateStackBase, string> data = s => s == null ? "-" : ((StateStack.StateStackItem<string>)s).Data;
        stack.OnChanged = (o, n) => log.Add(data(o) + ">" + data(n));
        StateStack.StateStackBase a = stack.Push("a"), b = stack.Push("b"), c = stack.Push("c");
        // Popping b from the middle leaves c on top, so no change is reported.
        stack.Pop(b);
        stack.Pop(c);
        stack.Pop(a);
        // Popping a a second time finds nothing and reports nothing.
        stack.Pop(a);

        Assert.Equal(new[] { "->a", "a>b", "b>c", "c>a", "a>-" }, log);
        // Handles grow with each push.
        Assert.True(a.Handle < b.Handle && b.Handle < c.Handle);
    }

    [Fact]
    public void StackListTakesFromTheTopAndGivesDefaultsWhenEmptyOrOutOfRange()
    {
        StackList<string> stack = new StackList<string>();
        stack.AddItemToTop("a");
        stack.AddItemToTop("b");
        stack.AddItemToTop("c");
        // This removes the matching item, and SetFullList(null) then leaves the list as it was, as
        // the assertions below show.
        stack.RemoveItemByType("b");
        stack.SetFullList(null);

        Assert.True(stack.CheckIfExists("a") && !stack.CheckIfExists("b"));
        // Only two items remain, so index 2 is out of range and gives the default.
        Assert.Null(stack.GetItemAtLocation(2));
        // GetFirstItem takes the most recently added item and removes it: c, then a, then null
        // once the list is empty.
        Assert.Equal("c", stack.GetFirstItem());
        Assert.Equal("a", stack.GetFirstItem());
        Assert.Null(stack.GetFirstItem());
        Assert.Equal(0, stack.GetTotalElements());
    }

    [Fact]
    public void TimerFinishesOnceOnTheFramesAndRestartKeepsItsCadence()
    {
        Timer timer = new Timer();
        timer.Start(1f);
        EngineHost.RunFrame(0.5f);
        // Half of the one-second duration has passed.
        Assert.False(timer.IsDone || timer.JustFinished);
        Assert.Equal(0.5f, timer.Elapsed);
        // A one-second frame takes elapsed to 1.5. JustFinished is true on the first read and
        // false on the next.
        EngineHost.RunFrame(1f);
        Assert.True(timer.IsDone && timer.JustFinished);
        Assert.False(timer.JustFinished);

        // The assertions expect Restart to keep the overshoot: 1.5 minus 1 leaves 0.5, so one more
        // 0.5 s frame reaches 1 and finishes again.
        timer.Restart();
        Assert.False(timer.IsDone);
        EngineHost.RunFrame(0.5f);
        Assert.True(timer.JustFinished);

        timer.Start(5f);
        // End finishes the timer at once and leaves it dormant without raising JustFinished.
        timer.End();
        Assert.True(timer.IsDone && timer.Dormant);
        Assert.False(timer.JustFinished);
    }

    [Fact]
    public void MathHelperParsesAndMeasures()
    {
        Assert.Equal(2.5f, MathHelper.ToFloat(2.5f.ToString()));
        // Unparsable text and null both give 0.
        Assert.Equal(0f, MathHelper.ToFloat("x") + MathHelper.ToFloat(null));
        Assert.Equal(-7, MathHelper.ToInt32("-7"));
        // ToInt32 rejects a decimal point, giving 0 for "7.5" as it does for empty text.
        Assert.Equal(0, MathHelper.ToInt32("7.5") + MathHelper.ToInt32(""));
        // LargestAxis compares signed values, so -5 loses to 1.
        Assert.Equal(1f, MathHelper.LargestAxis(new Vector2(-5f, 1f)));
        Assert.Equal(3f, MathHelper.LargestAxis(new Vector3(1f, 3f, 2f)));
        Assert.Equal(4f, MathHelper.LargestAxis(new Vector4(1f, 3f, 2f, 4f)));
        // The divisor is positive even with a negative argument, and it is 0 only when both
        // arguments are 0.
        Assert.Equal(6, MathHelper.GreatestCommonDivisor(-12, 18));
        Assert.Equal(5, MathHelper.GreatestCommonDivisor(0, 5));
        Assert.Equal(0, MathHelper.GreatestCommonDivisor(0, 0));
    }

    [Fact]
    public void MathHelperAnglesAreSignedByTheTurnAndTheUpAxis()
    {
        Vector2 x = new Vector2(1f, 0f), y = new Vector2(0f, 2f);
        // Turning from x to y counter-clockwise gives +π/2 whatever the length of y.
        Assert.Equal(Mathf.PI / 2f, MathHelper.Vector2Angle(x, y), 5);
        Assert.Equal(-Mathf.PI / 2f, MathHelper.Vector2Angle(x, new Vector2(0f, -1f)), 5);
        // The flag maps the clockwise quarter turn into 0 to 2π: -π/2 + 2π = 3π/2.
        Assert.Equal(3f * Mathf.PI / 2f, MathHelper.Vector2Angle(x, new Vector2(0f, -1f), true), 5);
        // SignedAngle ignores length and gives +90 from forward to right about the default axis,
        // and passing down as the axis flips the sign.
        Assert.Equal(90f, MathHelper.SignedAngle(Vector3.forward * 3f, Vector3.right), 3);
        Assert.Equal(-90f, MathHelper.SignedAngle(Vector3.forward, Vector3.left), 3);
        Assert.Equal(-90f, MathHelper.SignedAngle(Vector3.forward, Vector3.right, Vector3.down), 3);
    }

    [Fact]
    public void LinePlaneIntersectionMeetsTheLineBeyondItsPointsButNotWhenParallel()
    {
        Plane floor = new Plane(Vector3.up, new Vector3(0f, 2f, 0f));
        Vector3 hit;
        // The line through (1,0,0) and (1,1,1) has direction (0,1,1). Reaching y = 2 takes two
        // steps, giving (1,2,2), which lies past both points.
        Assert.True(MathHelper.LinePlaneIntersection(new Vector3(1f, 0f, 0f), new Vector3(1f, 1f, 1f), floor, out hit));
        Assert.True(hit == new Vector3(1f, 2f, 2f));
        // A line along x stays at y = 0, parallel to the plane, so the call fails and leaves hit
        // at zero.
        Assert.False(MathHelper.LinePlaneIntersection(Vector3.zero, Vector3.right, floor, out hit));
        Assert.True(hit == Vector3.zero);
    }

    [Fact]
    public void ShuffleReordersWithoutLosingItemsAndRandomItemReachesEveryItem()
    {
        List<int> list = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        bool moved = false;
        // Twenty shuffles make it near certain that 0 or 9 leaves its end at least once.
        for (int i = 0; i < 20; i++)
        {
            list.Shuffle();
            moved |= list[0] != 0 || list[9] != 9;
        }
        Assert.True(moved);
        // Sorting back to 0 through 9 shows nothing was lost or duplicated.
        list.Sort();
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 }, list);

        HashSet<string> seen = new HashSet<string>();
        string[] items = { "a", "b", "c" };
        // Two hundred draws from three items make missing one vanishingly unlikely.
        for (int i = 0; i < 200; i++)
        {
            seen.Add(items.RandomItem());
        }
        Assert.Equal(3, seen.Count);
        // An empty list gives an index out of range rather than a default.
        Assert.Throws<IndexOutOfRangeException>(() => new List<int>().RandomItem());
    }

    [Fact]
    public void GameObjectExtensionsAddOnlyMissingComponentsAndPlaceTransforms()
    {
        GameObject parent = new GameObject("parent"), go = new GameObject("child"), other = new GameObject("other");
        // The second call returns the first Renderer instead of adding another.
        Renderer r = go.AddMissingComponent<Renderer>();
        Assert.Same(r, go.AddMissingComponent<Renderer>());
        Assert.Single(go.GetComponents<Renderer>());

        parent.transform.position = new Vector3(1f, 2f, 3f);
        parent.transform.rotation = Quaternion.LookRotation(Vector3.right, Vector3.up);
        go.transform.parent = parent.transform;
        go.transform.localScale = new Vector3(2f, 2f, 2f);
        // SetToLocalOrigin puts the child on the parent's position and resets its scale to one.
        go.transform.SetToLocalOrigin();
        Assert.True(go.transform.position == parent.transform.position && go.transform.localScale == Vector3.one);
        go.transform.SetToWorldOrigin();
        Assert.True(go.transform.position == Vector3.zero && go.transform.rotation == Quaternion.identity);

        other.transform.position = new Vector3(0f, 0f, 4f);
        // DirectionTo gives a unit vector, so (0,0,4) seen from the origin becomes forward.
        Assert.True(go.transform.DirectionTo(other.transform) == Vector3.forward);
        go.transform.AlignWith(parent.transform);
        Assert.True(go.transform.position == parent.transform.position && go.transform.rotation == parent.transform.rotation);
        // Two transforms in the same place give a zero direction.
        Assert.True(go.transform.DirectionTo(parent.transform) == Vector3.zero);
    }

    [Fact]
    public void SingletonGivesOneInstanceAndNoNewOneAfterItIsDropped()
    {
        List<string> errors = new List<string>();
        // Errors are counted so the complaint from the dropped singleton can be checked.
        Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
        Solo first = Solo.GetInstance();
        Assert.NotNull(first);
        Assert.Same(first, Solo.Instance);
        Solo.Drop();

        // After Drop, GetInstance makes no new instance: it returns null and logs exactly one
        // error.
        Assert.Null(Solo.GetInstance());
        Assert.Single(errors);
    }

    [Fact]
    public void DebugAssertThrowsItsMessageOnlyWhenTheConditionFails()
    {
        DebugUtils.Assert(true, "never");
        // A failed condition throws a plain Exception carrying the message.
        Assert.Equal("broken", Assert.Throws<Exception>(() => DebugUtils.Assert(false, "broken")).Message);
    }
}
