namespace RestartableProcessLib.Tests
{
    using Lannetra.Components.RestartableProcessLib;
    using Lannetra.Components.RestartableProcessLib.native;
    using Xunit;

    public class MessageWindowsHandlerTests
    {
        [Fact]
        public void OneHandlerPerCaptionUntilDisposed()
        {
            var handler = MessageWindowFactory.GetMessageWindowsHandlerInstance("OnePerCaption");
            Assert.Same(handler, MessageWindowFactory.GetMessageWindowsHandlerInstance("OnePerCaption"));
            handler.Dispose();
            var fresh = MessageWindowFactory.GetMessageWindowsHandlerInstance("OnePerCaption");
            Assert.NotSame(handler, fresh);
            fresh.Dispose();

            var byDefault = MessageWindowFactory.GetMessageWindowsHandlerInstance(null);
            Assert.Same(byDefault, MessageWindowFactory.GetMessageWindowsHandlerInstance(string.Empty));
            Assert.Same(byDefault, MessageWindowFactory.GetMessageWindowsHandlerInstance(MessageHelper.DefaultFormTitle));
            byDefault.Dispose();
        }
    }
}
