/*
 * Drives the navigation Manager only through the event bus, on RulesFlow, a flow whose nodes
 * append "attach", "detach" and "resume" lines to one shared static log. Each test first calls
 * Setup, which clears the log and every bus listener, loads the bundle, names RulesFlow as the
 * configured screen flow and sets the Manager up again. Tests then publish Open, Close, Continue
 * or ResetStack events and compare the log with the exact order of node calls they expect.
 */
using System.Collections.Generic;
using Jalbelio.Events;
using Jalbelio.Navigation;
using Xunit;

/// <summary>
/// The Manager's flow rules, on a flow of recording nodes: Root; MetaA = [S1, MetaB, S4];
/// MetaB = [Invalid, S2].
/// </summary>
public class NavigationTests
{
    /// <summary>
    /// Static so that nodes created inside RulesFlow, which hold no reference to a test instance,
    /// can write to it. Nothing else clears it, so every test has to begin with Setup.
    /// </summary>
    public static List<string> log = new List<string>();

    class Root : RootScreen { public Root() : base(false) { } }
    class MetaA : MHScreen { public MetaA() : base(true) { } }
    class MetaB : MHScreen { public MetaB() : base(true) { } }
    class S1 : MHScreen { public S1() : base(false) { } }
    class S2 : MHScreen { public S2() : base(false) { } }
    class S3 : MHScreen { public S3() : base(false) { } }
    class S4 : MHScreen { public S4() : base(false) { } }
    class Invalid : MHScreen { public Invalid() : base(false) { } }

    /// <summary>
    /// Validity is fixed when the node is built, and every lifecycle call only writes to the log.
    /// Resume logs the type name of its argument, or "null" when there is none, so a test can tell
    /// which screen a resumed node was handed.
    /// </summary>
    class RecordingNode : Node
    {
        readonly string name;
        readonly bool valid;

        public RecordingNode(string name, bool valid = true)
        {
            this.name = name;
            this.valid = valid;
        }

        public override bool IsValid(object args) { return valid; }
        public override void Attach(MHScreen screen, object args) { log.Add("attach " + name); }
        public override void Deattach(MHScreen screen, object args) { log.Add("detach " + name); }
        public override void Resume(object args) { log.Add("resume " + (args == null ? "null" : args.GetType().Name)); }
        public override string GetFeatureSlug() { return name; }
    }

    public class RulesFlow : IScreenFlow
    {
        public void Setup(Manager nav, IEventBus bus)
        {
            bus.Publish(new StickyChannel.RegisterNode("Root", new RecordingNode("Root")));
            // The meta screens register null nodes: the tests expect nothing to be logged for
            // MetaA or MetaB themselves, and opening MetaA logs only "attach S1" from its first
            // child.
            bus.Publish(new StickyChannel.RegisterNode("MetaA", null));
            bus.Publish(new StickyChannel.RegisterNode("MetaB", null));
            foreach (string name in new[] { "S1", "S2", "S3", "S4" })
                bus.Publish(new StickyChannel.RegisterNode(name, new RecordingNode(name)));
            // Registered as not valid. Inside MetaB it is passed over, which is why closing S1
            // logs "attach S2" straight after "detach S1".
            bus.Publish(new StickyChannel.RegisterNode("Invalid", new RecordingNode("Invalid", false)));
        }

        /// <summary>
        /// MetaB is nested inside MetaA, so the walk runs S1, then into MetaB (Invalid skipped,
        /// S2), then S4. S3 belongs to no meta and is only ever opened on its own.
        /// </summary>
        public Dictionary<string, MHScreen[]> GetScreens()
        {
            return new Dictionary<string, MHScreen[]>
            {
                { "MetaA", new MHScreen[] { new S1(), new MetaB(), new S4() } },
                { "MetaB", new MHScreen[] { new Invalid(), new S2() } }
            };
        }
    }

    /// <summary>
    /// The flow type name is written to the config before Manager.Instance.Setup runs; every log
    /// assertion depends on RulesFlow's nodes being the ones registered.
    /// </summary>
    static IEventBus Setup()
    {
        log.Clear();
        EventBus.Instance.ClearAllEventListeners();
        LorroVelBundle.Load(null);
        ConfigManager.ConfigMain.Screen_flow = typeof(RulesFlow).AssemblyQualifiedName;
        Manager.Instance.Setup();
        return EventBus.Instance;
    }

    [Fact]
    public void AMetaOpensItsScreensInOrderEachWhenTheOneBeforeCloses()
    {
        IEventBus bus = Setup();
        MHScreen opened = null;
        // Holds the screen most recently auto-opened, so each Close(opened) closes whichever child
        // of the meta is currently on top.
        bus.AddListener<NavigationChannel.AutoOpen>(this, e => opened = e.screen);

        bus.Publish(new NavigationChannel.Open(new MetaA()));
        Assert.Equal(new[] { "attach S1" }, log);

        bus.Publish(new NavigationChannel.Close(opened));
        Assert.Equal(new[] { "attach S1", "detach S1", "attach S2" }, log);
        // Closing S2 opens S4, and closing S4 ends MetaA with nothing more attached, so the log
        // stops at "detach S4".
        bus.Publish(new NavigationChannel.Close(opened));
        bus.Publish(new NavigationChannel.Close(opened));
        Assert.Equal(new[] { "attach S1", "detach S1", "attach S2", "detach S2", "attach S4", "detach S4" }, log);
    }

    [Fact]
    public void TheCallerIsToldAtOnceWhetherTheScreenOpened()
    {
        IEventBus bus = Setup();
        List<bool> told = new List<bool>();

        // The third argument is a callback. It reports false for Invalid, which is never attached,
        // and true for S3. Both answers are already in told as soon as Publish returns.
        bus.Publish(new NavigationChannel.Open(new Invalid(), null, told.Add));
        bus.Publish(new NavigationChannel.Open(new S3(), null, told.Add));

        Assert.Equal(new[] { false, true }, told);
        Assert.Equal(new[] { "attach S3" }, log);
    }

    [Fact]
    public void AContinuedScreenOpensBeforeTheRestOfTheFlow()
    {
        IEventBus bus = Setup();
        S3 continued = new S3();
        MHScreen first = null;
        // The ?? keeps only the first auto-opened screen, S1; screens opened later do not replace
        // it.
        bus.AddListener<NavigationChannel.AutoOpen>(this, e => first = first ?? e.screen);
        bus.Publish(new NavigationChannel.Open(new MetaA()));

        // Continue is published while S1 is still open. Once S1 closes, S3 is attached ahead of
        // the rest of MetaA, and S2 appears only after S3 is closed.
        bus.Publish(new NavigationChannel.Continue(continued));
        bus.Publish(new NavigationChannel.Close(first));
        Assert.Equal(new[] { "attach S1", "detach S1", "attach S3" }, log);

        bus.Publish(new NavigationChannel.Close(continued));
        Assert.Equal("attach S2", log[log.Count - 1]);
    }

    [Fact]
    public void ResetStackClosesAllAboveTheRootAndResumesIt()
    {
        IEventBus bus = Setup();
        List<string> closed = new List<string>();
        bus.AddListener<NavigationChannel.AutoClose>(this, e => closed.Add(e.sender.GetType().Name));
        bus.Publish(new NavigationChannel.Open(new Root()));
        bus.Publish(new NavigationChannel.Open(new MetaA()));
        S3 top = new S3();
        bus.Publish(new NavigationChannel.Open(top));

        // ResetStack closes the screens above Root from the top down (S3, then S1) and resumes
        // Root with the S4 screen as its argument. The S4 child of MetaA is never attached.
        bus.Publish(new NavigationChannel.ResetStack(new S4()));
        Assert.Equal(new[] { "attach Root", "attach S1", "attach S3", "detach S3", "detach S1", "resume S4" }, log);
        Assert.Equal(new[] { "S3", "S1" }, closed);

        log.Clear();
        // After the reset, a screen opened and closed on top of Root resumes it with null
        // arguments.
        bus.Publish(new NavigationChannel.Open(top));
        bus.Publish(new NavigationChannel.Close(top));
        Assert.Equal(new[] { "attach S3", "detach S3", "resume null" }, log);
    }
}
