/*
 * Keeps one SignalR connection to the social feed server for the current event, sending post,
 * like, flag and comment calls and turning incoming "UpdatePost" messages into OnUpdatePost
 * events. Init builds the connection from the localizer or saved URL. Each hub call first runs
 * CheckConnection to rebuild or restart the connection. After a drop, the Closed handler retries
 * five seconds later unless DisconnectAsync has cleared the field. Once a start succeeds,
 * ConnectAsync joins the feed by sending the current event ID and the last update time.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LorviTix
{
	public class SocialHub : ISocialHub
	{
		/// <summary>
		/// Null before Init and after DisconnectAsync; CheckConnection, ConnectAsync and the Closed
		/// handler test it.
		/// </summary>
		private HubConnection _socialHubConnection;
		private string _socialHubServerUrl;

		public void Init()
		{
			// Save Feed URL
			string url = Localizer.Instance?.ConfigSocialFeedServerUrl;
			if (!string.IsNullOrWhiteSpace(url))
			{
				_socialHubServerUrl = "https://" + url;
				App.AppConfig.SocialFeedConnectionUrl = _socialHubServerUrl;
			}
			else
			{
				_socialHubServerUrl = App.AppConfig.SocialFeedConnectionUrl;
			}

			// Create Connection
			_socialHubConnection = new HubConnectionBuilder().WithUrl(_socialHubServerUrl).Build();

			// Closed
			_socialHubConnection.Closed += async (error) =>
			{
				// Report Closed
				if (_socialHubConnection != null)
				{
					// Notify Subscribers
					OnConnectionClosed?.Invoke(this, null);

					// Delay 5 sec
					await Task.Delay(5000);

					// Try To Implicitly Restart
					try
					{
						// Checked again after the five-second wait so that a DisconnectAsync
						// during it stops the restart.
						if (_socialHubConnection != null)
						{
							if (!IsConnected)
								await ConnectAsync();
						}
					}
					catch (Exception ex)
					{
						App.ReportError(ex, false, "SocialHub.Closed()", "(UNEXPECTED EXCEPTION)");
					}
				}
			};

			// UpdatePost
			_socialHubConnection.On<int, string>("UpdatePost", (eventId, postJson) =>
			{
				try
				{
					var post = JsonConvert.DeserializeObject<Model.SocialPostModel>(postJson);
					if (post != null)
					{
						// Posts tagged with another event's ID are not raised but reported, with
						// both IDs, through App.ReportError.
						if (eventId == LorviTix.ViewModel.EventViewModel.Current.EventId)
							OnUpdatePost?.Invoke(this, new UpdatePostEventArgs(post));
						else
							App.ReportError(new Exception("Cross-Talk Social Feed Post"), false, "SocialHub.UpdatePost()", $"This Event ID: {LorviTix.ViewModel.EventViewModel.Current.EventId}, Post Event ID: {eventId}");
					}
				}
				catch (Exception ex)
				{
					App.ReportError(ex, false, "SocialHub.UpdatePost()", "(UNEXPECTED EXCEPTION)");
				}
			});
		}

		public bool IsUrlChanged
		{
			get
			{
				// True only when both values are non-blank and differ; a blank localizer setting
				// keeps the current connection.
				if (!string.IsNullOrWhiteSpace(Localizer.Instance?.ConfigSocialFeedServerUrl) && !string.IsNullOrWhiteSpace(_socialHubServerUrl))
					return _socialHubServerUrl != "https://" + Localizer.Instance?.ConfigSocialFeedServerUrl;
				else
					return false;
			}
		}

		public bool IsInitialized
		{
			get { return _socialHubConnection != null; }
		}

		public bool IsConnected
		{
			get { return _socialHubConnection != null && _socialHubConnection.State == HubConnectionState.Connected; }
		}

		/// <summary>
		/// updateTimeStamp is sent as given; ConnectAsync supplies it as JSON text.
		/// </summary>
		public async Task ConnectToFeed(int eventId, string updateTimeStamp)
		{
			try
			{
				if (await CheckConnection())
					await _socialHubConnection.SendAsync("ConnectToFeed", eventId, updateTimeStamp);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "SocialHub.ConnectToFeed()", $"EventID: {eventId}");
			}
		}

		public async Task NewPost(int eventId, string postJson)
		{
			try
			{
				if (await CheckConnection())
					await _socialHubConnection.SendAsync("NewPost", eventId, postJson);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "SocialHub.NewPost()", $"EventID: {eventId}");
			}
		}

		public async Task DeletePost(int eventId, string postId)
		{
			try
			{
				if (await CheckConnection())
					await _socialHubConnection.SendAsync("DeletePost", eventId, postId);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "SocialHub.DeletePost()", $"EventID: {eventId}");
			}
		}

		public async Task LikePost(int eventId, string postId, string confirmationNumber)
		{
			try
			{
				if (await CheckConnection())
					await _socialHubConnection.SendAsync("LikePost", eventId, postId, confirmationNumber);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "SocialHub.LikePost()", $"EventID: {eventId}");
			}
		}

		public async Task UnlikePost(int eventId, string postId, string confirmationNumber)
		{
			try
			{
				if (await CheckConnection())
					await _socialHubConnection.SendAsync("UnlikePost", eventId, postId, confirmationNumber);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "SocialHub.UnlikePost()", $"EventID: {eventId}");
			}
		}

		public async Task FlagPost(int eventId, string postId, string confirmationNumber)
		{
			try
			{
				if (await CheckConnection())
					await _socialHubConnection.SendAsync("FlagPost", eventId, postId, confirmationNumber);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "SocialHub.FlagPost()", $"EventID: {eventId}");
			}
		}

		public async Task UnflagPost(int eventId, string postId, string confirmationNumber)
		{
			try
			{
				if (await CheckConnection())
					await _socialHubConnection.SendAsync("UnflagPost", eventId, postId, confirmationNumber);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "SocialHub.UnflagPost()", $"EventID: {eventId}");
			}
		}

		public async Task AddComment(int eventId, string postId, string postCommentJson)
		{
			try
			{
				if (await CheckConnection())
					await _socialHubConnection.SendAsync("AddComment", eventId, postId, postCommentJson);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "SocialHub.AddComment()", $"EventID: {eventId}");
			}
		}

		public async Task RemoveComment(int eventId, string postId, string commentId)
		{
			try
			{
				if (await CheckConnection())
					await _socialHubConnection.SendAsync("RemoveComment", eventId, postId, commentId);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "SocialHub.RemoveComment()", $"EventID: {eventId}");
			}
		}

		/// <summary>
		/// Returns true at once when connected. Otherwise it disposes a connection whose URL no
		/// longer matches, recreates a missing one, attempts a start and returns the resulting
		/// state. Each hub-call method skips its SendAsync when this is false.
		/// </summary>
		public async Task<bool> CheckConnection()
		{
			// Check if URL Changed
			if (IsUrlChanged)
				await DisconnectAsync();

			// Check for Stale Connection
			if (!IsConnected)
			{
				// Create Connection if Lost
				if (_socialHubConnection == null)
					Init();

				// Reconnect
				await ConnectAsync();

				// Return Connection Status
				return IsConnected;
			}
			else
				return true;
		}

		/// <summary>
		/// Static and declared on SocialHub, so it is shared by all SocialHub instances but
		/// separate from the ChatHub flag.
		/// </summary>
		private static bool _isConnecting;

		public async Task ConnectAsync()
		{
			// Only allow one connection attempt at a time
			if (_isConnecting)
				return;

			try
			{
				_isConnecting = true;

				if (_socialHubConnection == null)
					return;

				// If the start throws, cancellations end the attempt silently, an
				// HttpRequestException shows an alert on the main thread, and any other exception
				// is only reported.
				if (!IsConnected)
					await _socialHubConnection.StartAsync();

				// ConnectToFeed runs while the flag is still set, so if its CheckConnection has to
				// reconnect, the nested ConnectAsync returns at once.
				if (IsConnected)
				{
					// Join Social Feed Update Group
					var settings = new JsonSerializerSettings
					{
						ContractResolver = new CamelCasePropertyNamesContractResolver()
					};
					// The last update time is serialized to JSON text using camel-case property
					// names before being passed with the current event ID.
					await ConnectToFeed(LorviTix.ViewModel.EventViewModel.Current.EventId, JsonConvert.SerializeObject(LorviTix.ViewModel.EventViewModel.Current.LastSocialFeedUpdateTime, settings));
				}
			}
			catch (TaskCanceledException) { return; }
			catch (OperationCanceledException) { return; }
			catch (HttpRequestException)
			{
				// Attempted to connect before final server address configured due to async wrapper startup delays

				Device.BeginInvokeOnMainThread(() =>
					Application.Current.MainPage.DisplayAlert(Localizer.Instance.PopupNetworkNoSocialFeedConnectionTitle, Localizer.Instance.PopupNetworkNoConnectionMessage, Localizer.Instance.ButtonLabelOk)
				);
			}
			catch (Exception ex)
			{
				// Don't bother user - will retry in 5 seconds implicitly

				App.ReportError(ex, false, "SocialHub.ConnectAsync()", $"Social Feed Service URL: {App.AppConfig.SocialFeedConnectionUrl}");
			}
			finally
			{
				_isConnecting = false;
			}
		}

		public async Task DisconnectAsync()
		{
			try
			{
				if (_socialHubConnection == null)
					return;

				// Clearing the field first makes the Closed handler skip both the notification and
				// the reconnect.
				var hubConnection = _socialHubConnection;
				_socialHubConnection = null;

				// will immediately notify closed event handler
				await hubConnection.DisposeAsync();
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "SocialHub.DisconnectAsync()", $"Social Feed Service URL: {App.AppConfig.SocialFeedConnectionUrl}");
			}
		}

		public event EventHandler OnConnectionClosed;

		public event EventHandler<UpdatePostEventArgs> OnUpdatePost;
	}

	public class UpdatePostEventArgs : EventArgs
	{
		public UpdatePostEventArgs(Model.SocialPostModel post)
		{
			Post = post;
		}

		public Model.SocialPostModel Post { get; }
	}
}
