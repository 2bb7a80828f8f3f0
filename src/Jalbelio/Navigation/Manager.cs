using System;
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.MHResources;

namespace Jalbelio.Navigation
{
    /// <summary>
    /// The navigation stack. An opened meta screen is replaced by its flow's screens in order; a
    /// screen whose node is not valid is skipped (its callback told false); the next one opens only
    /// when the open one closes, after any screen queued by Continue. When the stack unwinds to the
    /// root, the root node is resumed. The flow is the IScreenFlow class named by the build's module
    /// bundle, else by the setting Screen_flow (the MH_SCREEN_FLOW Navflow).
    /// </summary>
    public class Manager : MHModel
    {
        public enum ScreenType
        {
            Screen,
            Modal,
            Popup
        }

        class Step
        {
            public MHScreen screen;
            public object args;
            public Action<bool> callback;
        }

        class Entry
        {
            public MHScreen screen;
            public Node node;
            public object args;
            public List<Step> next;
        }

        static Manager instance;

        readonly Dictionary<string, Node> nodes = new Dictionary<string, Node>();
        readonly List<Entry> stack = new List<Entry>();
        readonly List<Step> continued = new List<Step>();
        Dictionary<string, MHScreen[]> flows = new Dictionary<string, MHScreen[]>();

        public static Manager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Manager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Builds the flow and its nodes afresh and listens to the navigation events.
        /// </summary>
        public void Setup()
        {
            eventBus.RemoveAllListeners(this);
            stack.Clear();
            continued.Clear();
            string flowName = LorroVelBundle.GetBuildBundle().Screen_flow ?? ConfigManager.ConfigMain.Screen_flow;
            Type flowType = Type.GetType(flowName);
            if (flowType == null)
            {
                Logger.Error("Navigation: no screen flow " + flowName);
                return;
            }
            IScreenFlow flow = (IScreenFlow)Activator.CreateInstance(flowType);
            eventBus.AddListener<StickyChannel.RegisterNode>(this, e => nodes[e.name] = e.node);
            // A registration remembered from an earlier Setup is not this flow's.
            nodes.Clear();
            flow.Setup(this, eventBus);
            flows = flow.GetScreens();

            eventBus.AddListener<NavigationChannel.Open>(this, e => Run(new List<Step> { new Step { screen = e.screen, args = e.args, callback = e.callback } }));
            eventBus.AddListener<NavigationChannel.Continue>(this, e => continued.Add(new Step { screen = e.screen }));
            eventBus.AddListener<NavigationChannel.Close>(this, e => Close(e.screen));
            eventBus.AddListener<NavigationChannel.ResetStack>(this, e => ResetStack(e.screen));
        }

        /// <summary>
        /// Opens the first step a node takes, leaving the rest for when it closes.
        /// </summary>
        void Run(List<Step> steps)
        {
            while (steps.Count > 0)
            {
                Step step = steps[0];
                steps.RemoveAt(0);
                string name = step.screen.GetType().Name;
                object args = step.args ?? step.screen.args;
                Node node;
                nodes.TryGetValue(name, out node);
                MHScreen[] flow;
                flows.TryGetValue(name, out flow);

                if (step.screen.isMeta)
                {
                    if (node != null)
                    {
                        if (!node.IsValid(args))
                        {
                            Report(step, false);
                            continue;
                        }
                        node.screen = step.screen;
                        node.Attach(step.screen, args);
                    }
                    if (flow == null)
                    {
                        Logger.Warn("Navigation: no flow for " + name);
                        flow = new MHScreen[0];
                    }
                    steps.InsertRange(0, Array.ConvertAll(flow, s => new Step { screen = s }));
                    Report(step, true);
                    continue;
                }
                // A concrete screen listed under its own name takes the flow's screen type.
                if (flow != null && flow.Length > 0)
                {
                    step.screen = flow[0];
                }
                if (node == null)
                {
                    Logger.Error("Navigation: no node for " + name);
                    Report(step, false);
                    continue;
                }
                if (!node.IsValid(args))
                {
                    Log("skipped " + name);
                    Report(step, false);
                    continue;
                }
                stack.Add(new Entry { screen = step.screen, node = node, args = args, next = steps });
                Preload(node.GetResourcePaths());
                node.screen = step.screen;
                node.Attach(step.screen, args);
                Report(step, true);
                eventBus.Publish(new NavigationChannel.AutoOpen(step.screen));
                return;
            }
        }

        void Report(Step step, bool opened)
        {
            if (step.callback != null)
            {
                step.callback(opened);
            }
        }

        void Preload(NodeResources resources)
        {
            if (resources == null)
            {
                return;
            }
            foreach (ResourceOptions option in resources.resources)
            {
                UnityEngine.GameObject prefab = ResourceLoader.GetSkinAsset<UnityEngine.GameObject>(option.slugs);
                if (prefab != null && option.type == ResourceType.Pooled)
                {
                    PoolManager.WarmPool(prefab, option.count);
                }
            }
        }

        void Close(MHScreen screen)
        {
            int index = stack.FindLastIndex(e => e.screen == screen);
            if (index < 0)
            {
                Log("nothing open to close for " + screen.GetType().Name);
                return;
            }
            Entry closed = stack[index];
            DetachFrom(index);
            List<Step> steps = new List<Step>(continued);
            continued.Clear();
            steps.AddRange(closed.next);
            Run(steps);
            if (stack.Count == 1 && stack[0].screen is RootScreen)
            {
                stack[0].node.Resume(null);
            }
        }

        void ResetStack(MHScreen screen)
        {
            continued.Clear();
            int root = stack.FindIndex(e => e.screen is RootScreen);
            DetachFrom(root + 1);
            if (root >= 0)
            {
                stack[root].node.Resume(screen);
            }
            else if (screen != null)
            {
                Run(new List<Step> { new Step { screen = screen } });
            }
        }

        /// <summary>
        /// Closes the entries from that index up, the top one first, and tells who is now on top.
        /// </summary>
        void DetachFrom(int index)
        {
            while (stack.Count > index)
            {
                Entry entry = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                entry.node.DismissModal(entry.screen);
                entry.node.Deattach(entry.screen, entry.args);
                eventBus.Publish(new NavigationChannel.AutoClose(entry.screen));
            }
            ModalViewModel top = null;
            for (int i = stack.Count - 1; i >= 0 && top == null; i--)
            {
                top = stack[i].node.GetModal(stack[i].screen);
            }
            eventBus.Publish(new SlotChannel.CurrentModalChanged(top));
        }
    }
}
