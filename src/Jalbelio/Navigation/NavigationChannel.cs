using System;
using Jalbelio.Events;

namespace Jalbelio.Navigation
{
    public class NavigationChannel : GameEvent
    {
        public string channelName = "NavigationChannel";

        /// <summary>
        /// Opens the screen on top of the stack; callback is told at once whether its node took it.
        /// </summary>
        public class Open : NavigationChannel
        {
            public MHScreen screen;
            public object args;
            public Action<bool> callback;

            public Open(MHScreen screen, object args = null, Action<bool> callback = null)
            {
                this.screen = screen;
                this.args = args;
                this.callback = callback;
            }
        }

        /// <summary>
        /// Queues the screen to open when the next screen closes, before what that screen's flow has left.
        /// </summary>
        public class Continue : NavigationChannel
        {
            public MHScreen screen;

            public Continue(MHScreen screen)
            {
                this.screen = screen;
            }
        }

        /// <summary>
        /// Closes the screen and what was opened on top of it, then goes on with the flow.
        /// </summary>
        public class Close : NavigationChannel
        {
            public MHScreen screen;

            public Close(MHScreen screen)
            {
                this.screen = screen;
            }
        }

        /// <summary>
        /// Closes everything above the root and resumes the root node with the screen (or null).
        /// </summary>
        public class ResetStack : NavigationChannel
        {
            public MHScreen screen;

            public ResetStack()
            {
            }

            public ResetStack(MHScreen screen)
            {
                this.screen = screen;
            }
        }

        public class AutoOpen : NavigationChannel
        {
            public MHScreen screen;

            public AutoOpen(MHScreen screen)
            {
                this.screen = screen;
            }
        }

        public class AutoClose : NavigationChannel
        {
            public MHScreen sender;

            public AutoClose(MHScreen sender)
            {
                this.sender = sender;
            }
        }
    }
}
