/*
 * Exercises the library from the caller's side within one process. It creates the message window
 * for a caption and subscribes a printer to each of the handler's four events. It then finds that
 * window again by its caption and sends it a number, a text, the shutdown query and the session
 * end, and prints the restart settings those messages led to. Disposing the handler at the end of
 * the using block frees the caption for a new handler.
 */
namespace RestartableProcessLib.Example
{
    using System;
    using Lannetra.Components.RestartableProcessLib;
    using Lannetra.Components.RestartableProcessLib.native;

    /// <summary>
    /// Plays the calling program: gets the handler for a caption, sends its window a number, a text
    /// and the two shutdown messages as the system would, and prints what arrives.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.WriteLine("usage: Example.exe CAPTION NUMBER TEXT");
                return 1;
            }

            var caption = args[0];
            // A NUMBER that is not an integer throws here, before any window is created.
            var number = int.Parse(args[1]);
            var text = args[2];
            var helper = new MessageHelper();
            using (var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance(caption))
            {
                handler.UserIntMessage += (sender, e) => Console.WriteLine("UserIntMessage: " + e.Message);
                handler.UserStringMessage += (sender, e) => Console.WriteLine("UserStringMessage: " + e.Message);
                handler.QueryEndSessionRequest += (sender, e) => Console.WriteLine("QueryEndSessionRequest");
                handler.ExitRequest += (sender, e) => Console.WriteLine("ExitRequest");

                var id = helper.GetWindowId(null, caption);
                Console.WriteLine("Window '" + caption + "': " + id);
                helper.SendWindowsMessage(id, MessageHelper.WM_USER, number, 0);
                helper.SendWindowsStringMessage(id, 0, text);
                helper.SendWindowsMessage(id, MessageHelper.WM_QUERYENDSESSION, 0, 0);
                // The wParam of 1 marks the session as really ending; with 0 no ExitRequest is
                // raised, as the tests show.
                helper.SendWindowsMessage(id, MessageHelper.WM_ENDSESSION, 1, 0);

                var settings = handler.GetRestartSettings();
                Console.WriteLine("Restart settings: command line '" + settings.Item1 + "', length " + settings.Item2 + ", flags " + settings.Item3);
            }

            return 0;
        }
    }
}
