/*
 * Drives real message windows through MessageHelper, sending each message to the window of a
 * handler created in the same test and checking its effects as soon as the send returns. The
 * constructor installs an in-memory NLog target that captures log text. AdditionalHandler records
 * which message ids reach handlers added after the built-in ones. Each test uses its own caption,
 * since the factory hands back one live handler per caption until it is disposed. Restart
 * registration outlives a handler, so all of its checks stay in one test.
 */
namespace RestartableProcessLib.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Resources;
    using System.Windows.Forms;
    using global::RestartableProcessLib.Impl;
    using Lannetra.Components.RestartableProcessLib;
    using Lannetra.Components.RestartableProcessLib.impl;
    using Lannetra.Components.RestartableProcessLib.native;
    using NLog.Config;
    using NLog.Targets;
    using Xunit;

    public class MessageWindowsHandlerTests
    {
        /// <summary>
        /// These are the flags expected from GetRestartSettings while RestartOnApplicationCrash is
        /// false; setting that property to true makes the flags 0.
        /// </summary>
        private const uint NoCrashHangOrReboot = 0x1 | 0x2 | 0x8;

        private readonly MessageHelper _helper = new MessageHelper();

        /// <summary>
        /// With a ${message} layout the captured entries hold only the message text, so assertions
        /// can compare whole entries with resource strings or match them with a regex.
        /// </summary>
        private readonly MemoryTarget _log = new MemoryTarget { Layout = "${message}" };

        private readonly List<int> _seenByAdditional = new List<int>();

        /// <summary>
        /// xUnit builds a new instance for each test, so each test replaces the global NLog
        /// configuration with one that sends every level to its own memory target, and starts with
        /// an empty _seenByAdditional.
        /// </summary>
        public MessageWindowsHandlerTests()
        {
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(_log);
            NLog.LogManager.Configuration = config;
        }

        [Fact]
        public void OneHandlerPerCaptionUntilDisposed()
        {
            // The same caption returns the same handler until Dispose; after that the factory
            // creates a new one.
            var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance("OnePerCaption");
            Assert.Same(handler, MessageWindowFactory.GetMessageWindowsHandlerInstance("OnePerCaption"));
            handler.Dispose();
            var fresh = MessageWindowFactory.GetMessageWindowsHandlerInstance("OnePerCaption");
            Assert.NotSame(handler, fresh);
            fresh.Dispose();

            // Null, the empty string and MessageHelper.DefaultFormTitle all resolve to one default
            // handler.
            var byDefault = MessageWindowFactory.GetMessageWindowsHandlerInstance(null);
            Assert.Same(byDefault, MessageWindowFactory.GetMessageWindowsHandlerInstance(string.Empty));
            Assert.Same(byDefault, MessageWindowFactory.GetMessageWindowsHandlerInstance(MessageHelper.DefaultFormTitle));
            byDefault.Dispose();
        }

        [Fact]
        public void FindsTheWindowByItsCaption()
        {
            using (var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance("FindMe"))
            {
                Assert.Equal(handler.WindowHandelId, _helper.GetWindowId(null, "FindMe"));
                // A caption with no window yields 0 rather than an exception.
                Assert.Equal(0, _helper.GetWindowId(null, "NoWindowHasThisCaption"));
            }
        }

        [Fact]
        public void NumberMessageRaisesUserIntMessage()
        {
            using (var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance("Number"))
            {
                var received = new List<int>();
                handler.UserIntMessage += (sender, e) => received.Add(e.Message);

                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_USER, 42, 0);
                // Sending to window 0 returns 0 and reaches no handler, so received holds only 42.
                Assert.Equal(0, _helper.SendWindowsMessage(0, MessageHelper.WM_USER, 7, 0));

                Assert.Equal(new[] { 42 }, received);
            }
        }

        [Fact]
        public void TextMessageRaisesUserStringMessage()
        {
            using (var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance("Text"))
            {
                string received = null;
                handler.UserStringMessage += (sender, e) => received = e.Message;

                // The text arrives as WM_COPYDATA, the message id the failing-subscriber test
                // expects for a string send.
                _helper.SendWindowsStringMessage(handler.WindowHandelId, 0, "hello window");

                Assert.Equal("hello window", received);
            }
        }

        // Every check that registers for restart stays in this test, after the unregistered case:
        // the registration lasts for the whole test process.
        [Fact]
        public void ShutdownQueryRegistersForRestartAndCanBeVetoed()
        {
            using (var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance("Shutdown"))
            {
                // Before any shutdown query the process has no restart registration, so the result
                // is null.
                Assert.Null(handler.GetRestartSettings());
                handler.AddAdditionalMessageHandler(new AdditionalHandler(_seenByAdditional, MessageHandlerReturnValue.Sucess));
                var asked = 0;
                var veto = false;
                handler.QueryEndSessionRequest += (sender, e) =>
                {
                    asked++;
                    e.CancelExit = veto;
                };

                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_QUERYENDSESSION, 0, 0);
                Assert.Equal(1, asked);
                // The length 9 is the 8 characters of "/restart" plus one; "/resume" below gives 8
                // the same way.
                Assert.Equal(Tuple.Create("/restart", 9u, NoCrashHangOrReboot), handler.GetRestartSettings());
                Assert.Contains(MessageHelper.WM_QUERYENDSESSION, _seenByAdditional);

                veto = true;
                _seenByAdditional.Clear();
                // With CancelExit set, the query still reaches the subscriber but not the
                // additional handlers, and the log marks it canceled with result 0, where 17 is
                // the WM_QUERYENDSESSION id.
                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_QUERYENDSESSION, 0, 0);
                Assert.Equal(2, asked);
                Assert.DoesNotContain(MessageHelper.WM_QUERYENDSESSION, _seenByAdditional);
                Assert.Contains("|WndMessage canceled: 17 result: 0", string.Join("\n", _log.Logs));

                handler.RestartOnApplicationCrash = true;
                // veto is still true here, yet the settings change, so registration is expected
                // even when a subscriber cancels; crash restart turns the flags to 0.
                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_QUERYENDSESSION, 0, 0);
                Assert.Equal(Tuple.Create("/restart", 9u, 0u), handler.GetRestartSettings());

                handler.RestartOnApplicationCrash = false;
                // Registers directly with a chosen command line, without a shutdown query, and the
                // flags return to NoCrashHangOrReboot.
                handler.ActivateRestartForCurrentProcess("/resume");
                Assert.Equal(Tuple.Create("/resume", 8u, NoCrashHangOrReboot), handler.GetRestartSettings());
            }
        }

        [Fact]
        public void SessionEndRaisesExitRequestAndCanBeVetoed()
        {
            using (var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance("SessionEnd"))
            {
                handler.AddAdditionalMessageHandler(new AdditionalHandler(_seenByAdditional, MessageHandlerReturnValue.Sucess));
                var exits = 0;
                var veto = false;
                handler.ExitRequest += (sender, e) =>
                {
                    exits++;
                    e.CancelExit = veto;
                };

                // A wParam of 1 raises ExitRequest and then passes the message on to the
                // additional handlers.
                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_ENDSESSION, 1, 0);
                Assert.Equal(1, exits);
                Assert.Contains(MessageHelper.WM_ENDSESSION, _seenByAdditional);

                // A false flag: another program vetoed the shutdown and the session goes on.
                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_ENDSESSION, 0, 0);
                Assert.Equal(1, exits);

                veto = true;
                _seenByAdditional.Clear();
                // A veto stops the message before it reaches the additional handlers.
                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_ENDSESSION, 1, 0);
                Assert.Equal(2, exits);
                Assert.DoesNotContain(MessageHelper.WM_ENDSESSION, _seenByAdditional);
            }
        }

        [Fact]
        public void AdditionalHandlersRunAfterTheBuiltInOnesAndCanStopTheChain()
        {
            using (var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance("Additional"))
            {
                var order = new List<string>();
                handler.UserIntMessage += (sender, e) => order.Add("event");
                // The first additional handler asks to cancel, so the second never sees the
                // message; the built-in event fires before it, giving the order event, first.
                handler.AddAdditionalMessageHandler(new AdditionalHandler(_seenByAdditional, MessageHandlerReturnValue.CancelRequested, () => order.Add("first")));
                var afterCancel = new List<int>();
                handler.AddAdditionalMessageHandler(new AdditionalHandler(afterCancel, MessageHandlerReturnValue.Sucess));

                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_USER, 5, 0);

                Assert.Equal(new[] { "event", "first" }, order);
                Assert.DoesNotContain(MessageHelper.WM_USER, afterCancel);
                var log = string.Join("\n", _log.Logs);
                // A canceled message is logged only with the canceled text, never with the normal
                // WndMessage entry; 1024 is the WM_USER id.
                Assert.Contains("|WndMessage canceled: 1024 result: 0", log);
                Assert.DoesNotContain("|WndMessage: 1024 result:", log);
            }
        }

        [Fact]
        public void BringsTheWindowToFront()
        {
            using (var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance("Front"))
            {
                Assert.True(_helper.BringAppToFront(handler.WindowHandelId));
            }
        }

        [Fact]
        public void FailingSubscriberIsLoggedAndTheWindowGoesOnWorking()
        {
            // Reads the library's own error texts so the assertions need not repeat them.
            var resources = new ResourceManager("RestartableProcessLib.Properties.Resources", typeof(IntMessageEventArgs).Assembly);
            using (var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance("Failing"))
            {
                handler.AddAdditionalMessageHandler(new AdditionalHandler(_seenByAdditional, MessageHandlerReturnValue.Sucess));
                var received = new List<int>();
                handler.UserIntMessage += (sender, e) =>
                {
                    if (e.Message == 1)
                    {
                        throw new InvalidOperationException("number");
                    }

                    received.Add(e.Message);
                };
                handler.UserStringMessage += (sender, e) => throw new InvalidOperationException("text");
                handler.ExitRequest += (sender, e) => throw new InvalidOperationException("exit");

                // The value 1 makes the int subscriber throw while 2 passes, so one send fails and
                // a later one succeeds on the same window.
                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_USER, 1, 0);
                _helper.SendWindowsStringMessage(handler.WindowHandelId, 0, "text");
                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_ENDSESSION, 1, 0);
                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_USER, 2, 0);

                Assert.Contains(resources.GetString("WmUserError"), _log.Logs);
                Assert.Contains(resources.GetString("WmCopyDataError"), _log.Logs);
                Assert.Contains(resources.GetString("ExitError"), _log.Logs);
                // All four messages still reach the additional handler, so a throwing subscriber
                // counts neither as a veto nor as a stop, not even for the exit request.
                Assert.Equal(new[] { MessageHelper.WM_USER, MessageHelper.WM_COPYDATA, MessageHelper.WM_ENDSESSION, MessageHelper.WM_USER }, _seenByAdditional);
                Assert.Equal(new[] { 2 }, received);
            }
        }

        [Fact]
        public void LogEntriesStartWithProcessIdAndMode()
        {
            using (var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance("Logging"))
            {
                _helper.SendWindowsMessage(handler.WindowHandelId, MessageHelper.WM_USER, 3, 0);

                // Each entry is expected to begin with a number and a second field, each followed
                // by a pipe, before the message text.
                Assert.Contains(_log.Logs, line => System.Text.RegularExpressions.Regex.IsMatch(line, @"^\d+\|[^|]*\|WndMessage: 1024$"));
            }
        }

        /// <summary>
        /// Records each message id it receives into a list shared with the test and runs an
        /// optional callback that marks its place in a sequence. It returns a fixed answer that
        /// decides whether later handlers run.
        /// </summary>
        private class AdditionalHandler : IWindowsMessageHandler
        {
            private readonly List<int> _seen;

            private readonly MessageHandlerReturnValue _answer;

            private readonly Action _onMessage;

            public AdditionalHandler(List<int> seen, MessageHandlerReturnValue answer, Action onMessage = null)
            {
                _seen = seen;
                _answer = answer;
                _onMessage = onMessage;
            }

            /// <summary>
            /// The message arrives by ref, and only its Msg id is read.
            /// </summary>
            public MessageHandlerReturnValue HandleMessage(ref Message message)
            {
                _seen.Add(message.Msg);
                _onMessage?.Invoke();
                return _answer;
            }
        }
    }
}
