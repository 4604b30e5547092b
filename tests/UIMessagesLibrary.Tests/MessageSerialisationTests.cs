/*
 * Round-trips UI request, response and event messages through BinaryFormatter and checks that
 * panel ids and payload fields come back. RoundTrip serialises a message to a memory stream,
 * rewinds it and deserialises it. Messages are passed typed as their base class, so the concrete
 * runtime type must survive the trip. Each test then casts back to the concrete type and reads its
 * fields.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace UIMessagesLibrary.Tests
{
    // Messages cross the UI/business boundary binary serialised.
    public class MessageSerialisationTests
    {
        private static T RoundTrip<T>(T message)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, message);
                // The stream must be rewound, or Deserialize would start at the end of what was
                // just written.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void RegisterViewRequestAndResponseKeepPanelIdAndData()
        {
            UiRequestMessage request = RoundTrip<UiRequestMessage>(new RegisterViewRqst("panel1", 7));
            Assert.Equal("panel1", request.PanelId);
            Assert.Equal(7, ((RegisterViewRqst)request).FunctionId);

            // RegisterViewRsp writes its own common data without the base's.
            var sent = new RegisterViewRsp("panel1") { ViewId = "view1", AssemblyPath = "Panels.dll", IsEnabled = true, IsDialogBox = true };
            // The message goes in as UiResponseMessage and comes out castable to RegisterViewRsp,
            // so its concrete type survives.
            var response = (RegisterViewRsp)RoundTrip<UiResponseMessage>(sent);
            Assert.Equal("panel1", response.PanelId);
            Assert.Equal("view1", response.ViewId);
            Assert.Equal("Panels.dll", response.AssemblyPath);
            Assert.True(response.IsEnabled);
            Assert.True(response.IsDialogBox);
            // Visible was never set, so it comes back false.
            Assert.False(response.Visible);
        }

        [Fact]
        public void AsyncResponseEventCarriesItsResponses()
        {
            var responses = new UiResponseMessage[] { new GetShowHelpRsp("panel2") { ShowHelp = true }, new SetDialogResultRsp(null) };
            // Responses of two concrete types, one with a null panel id, travel inside the event's
            // array.
            var received = (UIDtmAsyncResponseEvent)RoundTrip<UiEventMessage>(new UIDtmAsyncResponseEvent("NotUse", "id1", responses));

            Assert.Equal("id1", received.AsyncResponseId);
            Assert.Equal("panel2", received.Responses[0].PanelId);
            Assert.True(((GetShowHelpRsp)received.Responses[0]).ShowHelp);
            // A null panel id comes back as null.
            Assert.Null(received.Responses[1].PanelId);
        }
    }
}
