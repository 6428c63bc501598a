/*
 * Keeps one SignalR connection to the chat server, sends register, send and acknowledge calls over
 * it, and turns incoming "NewMessage" payloads into OnNewMessage events. Init builds the
 * connection from the configured URL and hooks the Closed and NewMessage handlers. Every outgoing
 * call first runs CheckConnection, which rebuilds the connection when the configured URL has
 * changed and starts it when it is not connected. Once a start succeeds, ConnectAsync registers
 * the user. After a drop, the Closed handler retries five seconds later unless DisconnectAsync has
 * cleared the connection field.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LorviTix
{
	public class ChatHub : IChatHub
	{
		/// <summary>
		/// Null before Init and after DisconnectAsync; the Closed handler, CheckConnection and
		/// ConnectAsync all test it to decide whether to rebuild, reconnect or skip.
		/// </summary>
		private HubConnection _chatHubConnection;
		private string _chatHubServerUrl;

		public void Init()
		{
			// Save URL for Comparison to Config
			var url = Localizer.Instance?.ConfigChatServerUrl;
			if (!string.IsNullOrWhiteSpace(url))
			{
				_chatHubServerUrl = "https://" + url;
				App.AppConfig.ChatConnectionUrl = _chatHubServerUrl;
			}
			else
			{
				_chatHubServerUrl = App.AppConfig.ChatConnectionUrl;
			}

			// Create Connection
			_chatHubConnection = new HubConnectionBuilder().WithUrl(_chatHubServerUrl).Build();

			// Closed
			_chatHubConnection.Closed += async (error) =>
			{
				// Report Closed
				if (_chatHubConnection != null)
				{
					// Notify Subscribers
					OnConnectionClosed?.Invoke(this, null);

					// Delay 5 sec
					await Task.Delay(5000);

					// Try To Implicitly Restart
					try
					{
						// Checked again after the delay because DisconnectAsync may have cleared
						// the field meanwhile, which cancels the automatic restart.
						if (_chatHubConnection != null)
						{
							if (!IsConnected)
								await ConnectAsync();
						}
					}
					catch (Exception ex)
					{
						App.ReportError(ex, false, "ChatHub.Closed()", "(UNEXPECTED EXCEPTION)");
					}
				}
			};

			// NewMessage
			_chatHubConnection.On<string>("NewMessage", (userMessageJson) =>
			{
				try
				{
					// A payload that fails to parse, or parses to null, raises no event; the user
					// list is passed as null, so ChatEventArgs.User is null for these events.
					var chatMessage = Newtonsoft.Json.JsonConvert.DeserializeObject<Model.ChatMessageModel>(userMessageJson);
					if (chatMessage != null)
						OnNewMessage?.Invoke(this, new ChatEventArgs(chatMessage, null));
				}
				catch (Exception)
				{
				}
			});
		}

		public bool IsUrlChanged
		{
			get
			{
				// True only when both the localizer host and the stored URL are non-blank and they
				// differ; a blank localizer value never forces a rebuild.
				if (!string.IsNullOrWhiteSpace(Localizer.Instance?.ConfigChatServerUrl) && !string.IsNullOrWhiteSpace(_chatHubServerUrl))
					return _chatHubServerUrl != "https://" + Localizer.Instance?.ConfigChatServerUrl;
				else
					return false;
			}
		}

		public bool IsInitialized
		{
			get { return _chatHubConnection != null; }
		}

		public bool IsConnected
		{
			get { return _chatHubConnection != null && _chatHubConnection.State == HubConnectionState.Connected; }
		}

		public bool IsIncludeInUserList { get; set; }

		/// <summary>
		///  Registers the user with the chat server.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="deviceId"></param>
		public async Task RegisterUser(string userId, string deviceId)
		{
			try
			{
				if (await CheckConnection())
					await _chatHubConnection.SendAsync("RegisterUser", userId, deviceId);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "ChatHub.RegisterUser()", $"UserID: {userId},DeviceId: {deviceId}");
			}
		}

		/// <summary>
		/// Sends a new user message
		/// </summary>
		/// <param name="userMessageJson"></param>
		public async Task SendMessage(string userMessageJson)
		{
			try
			{
				if (await CheckConnection())
					await _chatHubConnection.SendAsync("SendMessage", userMessageJson);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "ChatHub.SendMessage()", "");
			}
		}

		/// <summary>
		/// Acknowledges a received message
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="deviceId"></param>
		/// <param name="messageId"></param>
		public async Task AckMessage(string userId, string deviceId, string messageId)
		{
			try
			{
				if (await CheckConnection())
					await _chatHubConnection.SendAsync("AckMessage", userId, deviceId, messageId);
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "ChatHub.AckMessage()", $"UserId: {userId}, DeviceId: {deviceId}");
			}
		}

		/// <summary>
		/// Returns true at once when connected. Otherwise it creates the connection if none exists,
		/// attempts a start and returns the resulting state; on false the calling method skips its
		/// SendAsync. A changed URL first disposes the old connection so Init picks up the new
		/// address.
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
				if (_chatHubConnection == null)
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
		/// Static, so it is shared by every ChatHub instance; a second ConnectAsync during an
		/// attempt returns at once without waiting for the first.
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

				// Returning here still runs the finally block, so the flag is reset.
				if (_chatHubConnection == null)
					return;

				if (!IsConnected)
					await _chatHubConnection.StartAsync();

				// RegisterUser runs while the flag is still set, so if its own CheckConnection has
				// to reconnect, the nested ConnectAsync returns immediately.
				if (IsConnected)
				{
					// Register User
					await RegisterUser(LorviTix.ViewModel.EventViewModel.Current.ConfirmationNumber, "LorviTix");
				}
			}
			catch (TaskCanceledException) { return; }
			catch (OperationCanceledException) { return; }
			catch (HttpRequestException)
			{
				// Attempted to connect before final server address configured due to async wrapper startup delays
				Device.BeginInvokeOnMainThread(() =>
					Application.Current.MainPage.DisplayAlert(Localizer.Instance.PopupNetworkNoChatConnectionTitle, Localizer.Instance.PopupNetworkNoConnectionMessage, Localizer.Instance.ButtonLabelOk)
				);
			}
			catch (Exception ex)
			{
				// Don't bother user - will retry in 5 seconds implicitly

				App.ReportError(ex, false, "ChatHub.ConnectAsync()", $"Chat Service URL: {App.AppConfig.ChatConnectionUrl}");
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
				if (_chatHubConnection == null)
					return;

				// The field is cleared before disposal so that the Closed handler, which checks
				// it, neither notifies subscribers nor schedules a reconnect.
				var hubConnection = _chatHubConnection;
				_chatHubConnection = null;

				// will immediately notify closed event handler
				await hubConnection.DisposeAsync();
			}
			catch (Exception ex)
			{
				App.ReportError(ex, false, "ChatHub.DisconnectAsync()", $"Chat Service URL: {App.AppConfig.ChatConnectionUrl}");
			}
		}

		public event EventHandler OnConnectionClosed;

		public event EventHandler<ChatEventArgs> OnNewMessage;
	}

	public class ChatEventArgs : EventArgs
	{
		public ChatEventArgs(Model.ChatMessageModel message, List<Model.ChatUserModel> users)
		{
			Message = message;
			Users = users;
		}

		public Model.ChatMessageModel Message { get; }

		public List<Model.ChatUserModel> Users { get; }

		public Model.ChatUserModel User
		{
			// Null when Users is null or empty, otherwise the first user.
			get { return (Users != null && Users.Count > 0) ? Users[0] : null; }
		}
	}
}
