namespace Lannetra.Components.RestartableProcessLib
{
    using native;
    using System.Collections.Generic;

    /// <summary>
    /// The message window factory.
    /// </summary>
    public class MessageWindowFactory
    {
        private static Dictionary<string, IMessageWindowsHandler> _instances = new Dictionary<string, IMessageWindowsHandler>();

        private static object _syncRoot = new object();

        /// <summary>
        /// Erstellt eine neue Instanz vom <see cref="IMessageWindowsHandler"/> Interface
        /// falls die Instanz zu <paramref name="windowCaption"/> noch nicht angelgt wurde; andERENFALLS wird die aktuelle Instanz wiederverwendet
        /// </summary>
        /// <param name="windowCaption">Titel vom Hidden-Window</param>
        /// <returns>Liefert die MessageWindsowsHandlerInstance</returns>
        public static IMessageWindowsHandler GetMessageWindowsHandlerInstance(string windowCaption)
        {
            string caption = windowCaption;
            if (string.IsNullOrEmpty(caption))
            {
                // A null or empty caption maps to the default title, so every such caller shares
                // one instance.
                caption = MessageHelper.DefaultFormTitle;
            }

            // Every read takes the same lock as Add and Remove, so no thread reads the dictionary
            // while another one changes it, and a caption never gets two handlers.
            lock (_syncRoot)
            {
                if (_instances.ContainsKey(caption))
                {
                    return _instances[caption];
                }
                else
                {
                    // Each caption gets one handler with its own hidden window; the restart
                    // argument is always "/restart" here.
                    _instances.Add(caption, new MessageWindowsHandler(caption, "/restart"));

                    return _instances[caption];
                }
            }
        }

        /// <summary>
        /// lösche die Instanz mit den angebenen Form Text
        /// </summary>
        /// <param name="windowCaption"></param>
        internal static void Remove(string windowCaption)
        {
            // Dispose on the handler calls this with the window text, so a later request for the
            // same caption builds a fresh window.
            lock (_syncRoot)
            {
                if (_instances.ContainsKey(windowCaption))
                {
                    _instances.Remove(windowCaption);
                }
            }
        }
    }
}
