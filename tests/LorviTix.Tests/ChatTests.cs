/*
 * End-to-end chat tests drive the app's view models through AppHarness, while a second hub
 * connection acts as the other attendee, Grace. Messages therefore cross the chat hub in both
 * directions. ConnectGrace has to run before anything goes to Grace, because her NewMessage
 * handler and her RegisterUser call are what let her receive anything; GraceWrites then sends
 * messages as her. StartChatWithGrace walks from the attendee list through her detail page into a
 * new conversation, and it is the route every test takes when it needs an open chat. Each test
 * builds and disposes its own AppHarness, so no conversation carries over between tests.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Headless;
using LorviTix.ViewModel;
using Microsoft.AspNetCore.SignalR.Client;
using Xunit;

namespace LorviTix.Tests
{
    /// <summary>
    /// Conversations, starting one with chosen participants, sending, deleting and
    /// receiving messages, Grace Hopper (DEF67890) writing from a client of her own.
    /// </summary>
    public class ChatTests
    {
        /// <summary>
        /// Confirmation numbers of the logged-in user and of the second user. GraceWrites lists
        /// both as participants, and the hub's pending queue is checked under Ada after each
        /// delivery.
        /// </summary>
        const string Ada = "ABC12345", Grace = "DEF67890";

        /// <summary>Grace's chat client, registered on the hub, with the messages she receives.</summary>
        static (HubConnection Hub, ConcurrentQueue<string> Received) ConnectGrace(AppHarness app)
        {
            // The handler is attached before RegisterUser, so anything the hub sends once Grace is
            // registered already has somewhere to go. The queue is a concurrent one because
            // SignalR invokes handlers off the test thread, while the tests read it from their own
            // thread.
            var hub = app.ConnectOtherUser("chatHub");
            var received = new ConcurrentQueue<string>();
            hub.On<string>("NewMessage", received.Enqueue);
            hub.InvokeAsync("RegisterUser", Grace, "test").Wait();
            return (hub, received);
        }

        /// <summary>
        /// The message JSON is built by plain concatenation, so text is inserted unescaped and
        /// callers pass only words without quotes or backslashes. Each call gets a fresh Guid as
        /// its message id and a round-trip UTC timestamp, and listing both users as participants
        /// places the message in the one-to-one conversation with Ada.
        /// </summary>
        static void GraceWrites(HubConnection hub, string text) =>
            hub.InvokeAsync("SendMessage", "{\"MessageId\":\"" + Guid.NewGuid() + "\",\"SenderId\":\"" + Grace + "\",\"MessageText\":\"" + text +
                "\",\"ParticipantIds\":[\"" + Grace + "\",\"" + Ada + "\"],\"TimeStamp\":\"" + DateTime.UtcNow.ToString("o") + "\"}").Wait();

        static ChatDetailViewModel StartChatWithGrace(AppHarness app)
        {
            var attendees = app.Open<AttendeesViewModel>("Attendees");
            // The list must hold all five visible attendees before one is picked by name, because
            // First throws if the matching entry has not loaded yet.
            Assert.True(Phone.WaitUntil(() => attendees.FullList.Count == 5));
            app.Run(() => attendees.ItemSelectedCommand.Execute(attendees.FullList.First(p => p.FullName == "Grace Hopper")));
            var grace = app.WaitFor<AttendeeDetailViewModel>();
            // The detail page has to offer chat before StartChatCommand is used; otherwise the
            // WaitFor below would fail with a less clear message.
            Assert.True(app.Run(() => grace.IsChatEnabled));
            app.Run(() => grace.StartChatCommand.Execute(null));
            return app.WaitFor<ChatDetailViewModel>();
        }

        [Fact]
        public void AChatStartedFromAPersonsPageReachesThemAndIsListed()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var (_, received) = ConnectGrace(app);
            var chat = StartChatWithGrace(app);
            // A conversation started from a person's page is named after that person.
            Assert.Equal("Grace Hopper", app.Run(() => chat.ChatName));
            app.Run(() =>
            {
                chat.NewMessage = "See you at the keynote?";
                chat.SendMessageCommand.Execute(null);
            });
            // One send must show up in the app's own message list and also reach Grace's client
            // through the hub.
            Assert.True(Phone.WaitUntil(() => chat.Messages.Any(m => m.Message == "See you at the keynote?")));
            Assert.True(Phone.WaitUntil(() => received.Any(m => m.Contains("See you at the keynote?"))));
            // The app acknowledged its own copy, so the hub keeps nothing for Ada.
            Assert.True(Phone.WaitUntil(() => app.Chat.PendingFor(Ada).IsEmpty));

            // The back key, as the Android platform hands it to the app.
            app.Run(() => Xamarin.Forms.Application.Current.MainPage.SendBackButtonPressed());
            // The hardware back key returns to the chat list. Single then fails if sending created
            // a duplicate conversation.
            var list = app.WaitFor<ChatViewModel>();
            Assert.Equal("Grace Hopper", app.Run(() => list.FilteredList.Single().ChatName));
            // The conversation is sorted into the G-M letter group because its name starts with G.
            Assert.Contains(app.Run(() => list.CategorizedList.Select(c => c.Label).ToList()), l => l == "G-M");
        }

        [Fact]
        public void ParticipantsAreChosenOnANewChatAndNothingIsSentWithoutThem()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var list = app.Open<ChatViewModel>("Chat");
            app.Run(() => list.AddChatCommand.Execute(null));
            var chat = app.WaitFor<ChatDetailViewModel>();
            // A chat opened from the list's add button starts with no participants and in
            // add-participant mode.
            Assert.True(app.Run(() => chat.NoParticipants && chat.IsAddParticipant));
            app.Run(() =>
            {
                chat.NewMessage = "Hello?";
                chat.SendMessageCommand.Execute(null);
            });
            // Every pending queue on the hub is still empty, so a message with no participant to
            // go to was never sent.
            Assert.All(app.Chat.Pending.Values, p => Assert.Empty(p));

            // A lowercase fragment of the surname is enough to find the user, and Single requires
            // the filter to match exactly one.
            app.Run(() => chat.SearchFilter = "hop");
            var grace = app.Run(() => chat.FilteredUserList.Single());
            app.Run(() => grace.SelectedCommand.Execute(null));
            // Once a participant is chosen, the chat takes that participant's name.
            Assert.Equal("Grace Hopper", app.Run(() => chat.ChatName));
            // Selecting the chosen participant shows the participant view, and removing the
            // participant brings the chat back to having none.
            app.Run(() => chat.Participants.Single().SelectedCommand.Execute(null));
            Assert.True(app.Run(() => chat.IsShowParticipant));
            app.Run(() => chat.RemoveParticipantCommand.Execute(null));
            Assert.True(app.Run(() => chat.NoParticipants));
        }

        [Fact]
        public void AMessageFromAnotherUserArrivesWithAToastUnlessItsChatIsOpen()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var (grace, _) = ConnectGrace(app);
            var list = app.Open<ChatViewModel>("Chat");
            GraceWrites(grace, "Coffee?");
            // With the chat list open but no conversation open, Grace's first message creates
            // exactly one conversation and raises a notification.
            Assert.True(Phone.WaitUntil(() => list.FullList.Count == 1));
            app.WaitShown("[notification] Chat: Chat new messages");
            // The app acknowledges the delivery, so the hub is left holding nothing for Ada.
            Assert.True(Phone.WaitUntil(() => app.Chat.PendingFor(Ada).IsEmpty));

            app.Run(() => list.ItemSelectedCommand.Execute(list.FullList[0]));
            var chat = app.WaitFor<ChatDetailViewModel>();
            Assert.Equal("Coffee?", app.Run(() => chat.LastMessage.Message));
            // Notifications are counted before the second message so the test can prove that none
            // is added while the conversation is open on screen.
            var toasts = app.Shown.Count(l => l.StartsWith("[notification]"));
            GraceWrites(grace, "At the booth");
            Assert.True(Phone.WaitUntil(() => chat.LastMessage?.Message == "At the booth"));
            // The test waits until the app is idle, so any late notification would already be
            // recorded before the count is compared.
            Phone.WaitIdle();
            Assert.Equal(toasts, app.Shown.Count(l => l.StartsWith("[notification]")));
        }

        [Fact]
        public void AMessageAndAConversationAreDeletedOnlyOnceConfirmed()
        {
            using var app = new AppHarness();
            app.LogInAndConfirm();
            var (grace, _) = ConnectGrace(app);
            var list = app.Open<ChatViewModel>("Chat");
            GraceWrites(grace, "Spam");
            Assert.True(Phone.WaitUntil(() => list.FullList.Count == 1));
            app.Run(() => list.ItemSelectedCommand.Execute(list.FullList[0]));
            var chat = app.WaitFor<ChatDetailViewModel>();
            var message = app.Run(() => chat.LastMessage);

            // Answer sets the reply to the next confirmation prompt. A denied prompt must leave
            // the message where it was.
            app.Answer("Deny");
            app.Run(() => message.DeleteMessageCommand.Execute(null));
            app.WaitShown("[alert] Chat Delete Message");
            Assert.Equal("Spam", app.Run(() => chat.LastMessage?.Message));
            app.Answer("Confirm");
            app.Run(() => message.DeleteMessageCommand.Execute(null));
            // With the prompt confirmed, the same message is removed from the conversation.
            Assert.True(Phone.WaitUntil(() => chat.LastMessage?.Message != "Spam"));

            app.Answer("Deny");
            app.Run(() => chat.DeleteConversationCommand.Execute(null));
            app.WaitShown("[alert] Chat Delete Conversation");
            // After the denied prompt has settled, the conversation page must still be the page on
            // top.
            Phone.WaitIdle();
            Assert.Same(chat, app.Run(() => Phone.CurrentPage.BindingContext));
            app.Answer("Confirm");
            app.Run(() => chat.DeleteConversationCommand.Execute(null));
            // A confirmed delete returns to the chat list, and the only conversation disappears
            // from it.
            app.WaitFor<ChatViewModel>();
            Assert.True(Phone.WaitUntil(() => list.FullList.Count == 0));
        }
    }
}
