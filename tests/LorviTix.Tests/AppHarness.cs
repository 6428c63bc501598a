using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Headless;
using LorviTix.ViewModel;
using LorviTixApp.Droid;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR.Client;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorviTix.Tests
{
    /// <summary>
    /// The app as MainActivity starts it on the phone stand-in, against the server stand-in on a
    /// loopback port, each with fresh data. Tests work as a user would: they set what a page binds,
    /// run its commands, answer its alerts, and read what the phone shows.
    /// </summary>
    public sealed class AppHarness : IDisposable
    {
        static readonly string ServerUrl = $"http://127.0.0.1:{FreePort()}/";
        readonly WebApplication _server;

        static AppHarness()
        {
            Environment.SetEnvironmentVariable("LORVITIX_SERVER", ServerUrl);
        }

        public AppHarness(string dataFolder = null)
        {
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "lorvitix-test-" + Guid.NewGuid().ToString("N"));
            Driver.Out = null;
            lock (Driver.Shown)
                Driver.Shown.Clear();
            Driver.Answers.Clear();
            Driver.Photos.Clear();
            Driver.Scans.Clear();
            lock (Driver.DeniedPermissions)
                Driver.DeniedPermissions.Clear();
            Driver.ClickNextNotification = false;
            lock (Phone.Crashes)
                Phone.Crashes.Clear();
            _server = EventServer.Program.Build(new[] { "--urls", ServerUrl.TrimEnd('/'), "--data", Path.Combine(AppContext.BaseDirectory, "data.json") });
            _server.StartAsync().Wait();
            Phone.DataFolder = DataFolder;
            Phone.Start<MainActivity>();
        }

        public string DataFolder { get; }

        public EventServer.ChatState Chat => (EventServer.ChatState)_server.Services.GetService(typeof(EventServer.ChatState));

        public EventServer.FeedState Feed => (EventServer.FeedState)_server.Services.GetService(typeof(EventServer.FeedState));

        public EventServer.Store Store => (EventServer.Store)_server.Services.GetService(typeof(EventServer.Store));

        /// <summary>What the server sends to the social feed's clients.</summary>
        public Microsoft.AspNetCore.SignalR.IHubContext<EventServer.SocialHub> SocialHub => (Microsoft.AspNetCore.SignalR.IHubContext<EventServer.SocialHub>)_server.Services.GetService(typeof(Microsoft.AspNetCore.SignalR.IHubContext<EventServer.SocialHub>));

        /// <summary>Waits until the page the user sees has a view model of this type, and gives it.</summary>
        public T WaitFor<T>(double seconds = 20) where T : class
        {
            T viewModel = null;
            Assert.True(Phone.WaitUntil(() => (viewModel = Phone.CurrentPage?.BindingContext as T) != null, seconds), $"{typeof(T).Name} not shown; shown: {string.Join(" / ", Shown.TakeLast(5))}");
            return viewModel;
        }

        /// <summary>Finds the event by its code, as the user does on the first page.</summary>
        public EventLoginViewModel FindEvent(string code)
        {
            var select = WaitFor<EventSelectViewModel>();
            Assert.True(Phone.WaitUntil(() => !select.IsBusy && select.Localizer.IsAppLanguagesLoaded));
            Run(() =>
            {
                select.EventCode = code;
                select.EventSelectCommand.Execute(null);
            });
            return WaitFor<EventLoginViewModel>();
        }

        /// <summary>Logs in and waits until the event's data is loaded and its home page shows.</summary>
        public EventMenuViewModel LogIn(string code = "DEMO24", string credential1 = "ABC12345", string credential2 = null)
        {
            var login = FindEvent(code);
            Run(() =>
            {
                login.Credential1 = credential1;
                login.Credential2 = credential2;
                login.LoginCommand.Execute(null);
            });
            Assert.True(Phone.WaitUntil(() => Phone.CurrentPage?.BindingContext is var page && !(page is EventLoginViewModel) && !(page is EventDataUpdateViewModel), 30),
                $"no home page; shown: {string.Join(" / ", Shown.TakeLast(5))}");
            return EventMenuViewModel.Current;
        }

        /// <summary>Logs in as the attendee and confirms the profile, which opens the home page.</summary>
        public void LogInAndConfirm(string code = "DEMO24", string credential1 = "ABC12345", string credential2 = null)
        {
            LogIn(code, credential1, credential2);
            var profile = WaitFor<MyProfileViewModel>();
            Run(() => profile.UpdateProfileCommand.Execute(null));
            Assert.True(Phone.WaitUntil(() => !(Phone.CurrentPage?.BindingContext is MyProfileViewModel)), "the profile was not confirmed");
        }

        /// <summary>Logs in as the event's organizer and waits for the home page.</summary>
        public void LogInAsOrganizer(string code = "DEMO24")
        {
            var login = FindEvent(code);
            Run(() => login.AdminLoginCommand.Execute(null));
            var admin = WaitFor<EventAdminLoginViewModel>();
            Run(() =>
            {
                admin.Username = "organizer";
                admin.Password = "org-pass";
                admin.LoginCommand.Execute(null);
            });
            WaitFor<ConferenceFeedViewModel>(30);
        }

        /// <summary>Answers the next alert or action sheet with this button.</summary>
        public void Answer(string button) => Driver.Answers.Enqueue(button);

        /// <summary>Opens a page from the event's menu and gives its view model.</summary>
        public T Open<T>(string pageName) where T : class
        {
            Run(() => EventMenuViewModel.Current.ItemSelectedCommand.Execute(EventViewModel.Current.EventPages.First(p => p.PageName == pageName)));
            return WaitFor<T>();
        }

        /// <summary>Another user's client of the server's hub ("socialHub" or "chatHub"), connected.</summary>
        public HubConnection ConnectOtherUser(string hub)
        {
            var connection = new HubConnectionBuilder().WithUrl(ServerUrl + hub).Build();
            connection.StartAsync().Wait();
            _others.Add(connection);
            return connection;
        }

        readonly System.Collections.Generic.List<HubConnection> _others = new System.Collections.Generic.List<HubConnection>();

        /// <summary>The element of this name on the page the user sees.</summary>
        public T Find<T>(string name) where T : Element => Run(() => (T)((ContentPage)Phone.CurrentPage).FindByName(name));

        /// <summary>Taps the view, as its tap gesture recognizer hears it.</summary>
        public void Tap(Xamarin.Forms.View view) => Run(() => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view));

        public void Run(Action action) => Phone.Run(action);

        public T Run<T>(Func<T> function) => Phone.Run(function);

        /// <summary>Waits until the phone has shown a line containing the text.</summary>
        public void WaitShown(string text, double seconds = 20) =>
            Assert.True(Phone.WaitUntil(() => Shown.Any(l => l.Contains(text)), seconds), $"not shown: {text}; shown: {string.Join(" / ", Shown.TakeLast(8))}");

        public string[] Shown
        {
            get { lock (Driver.Shown) return Driver.Shown.ToArray(); }
        }

        public void Dispose()
        {
            foreach (var other in _others)
                other.DisposeAsync().AsTask().Wait();
            Phone.Run(() => EventViewModel.Current.DisconnectFromSignalR());
            Phone.Stop();
            _server.StopAsync().Wait();
            ((IDisposable)_server).Dispose();
            // An exception no code caught would end the app on a phone.
            lock (Phone.Crashes)
                Assert.Empty(Phone.Crashes);
        }

        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
