/*
 * Base page that hides the navigation bar and shares handlers: list taps go to a bound list view
 * model, and a web view stays on the view model's page URL while other links open in the system
 * launcher. Navigating to the page URL restarts the stopwatch, and for 15000 ms while loading is
 * flagged, other navigations are cancelled silently, absorbing load-time redirects.
 */
using System;
using System.Diagnostics;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace LorviTix
{
	public class EventPageViewBase : ContentPage
	{
		#region Properties

		/// <summary>
		/// Shared by both web view handlers; it is stopped when a navigation completes or an
		/// outside link is launched.
		/// </summary>
		Stopwatch _InitialContentLoadingTimer = new Stopwatch();

		#endregion

		#region Constructor

		public EventPageViewBase()
		{
			NavigationPage.SetHasNavigationBar(this, false);
		}

		#endregion

		#region Shared event handlers

		//LIST ROW TAPPED EVENT HANDLER

		protected void OnItemTapped(object sender, ItemTappedEventArgs e)
		{
			IListViewModel viewModel = this.BindingContext as IListViewModel;

			// The selection is cleared even without a view model, so the row does not stay
			// highlighted.
			if (viewModel != null)
				viewModel.ItemSelectedCommand.Execute(e.Item);

			(sender as ListView).SelectedItem = null;
		}

		//WEBVIEW NAVIGATION HANDLERS

		protected void OnHtmlNavigating(object sender, WebNavigatingEventArgs e)
		{
			IHtmlContentViewModel viewModel = this.BindingContext as IHtmlContentViewModel;

			if (viewModel != null)
			{
				if (!viewModel.IsUsingHtmlContent)
					return;

				if (e.Url.ToLower().Contains("mailto:"))
				{
					e.Cancel = true;
					Launcher.OpenAsync(new Uri(e.Url));

					return;
				}

				// Stripping the scheme makes http and https forms match; anything else, such as a
				// trailing slash, counts as a different URL.
				if (e.Url.Replace("https://", "").Replace("http://", "") != viewModel.PageUrl.Replace("https://", "").Replace("http://", ""))
				{
					e.Cancel = true;

					//necessary in case HTML page redirects on load and triggers navigation event
					if (viewModel.IsHtmlContentLoading && _InitialContentLoadingTimer.IsRunning && (_InitialContentLoadingTimer.ElapsedMilliseconds < 15000))
						return;
					// Past the load window, or with no load flagged, the link opens externally; an
					// exception from building a malformed Uri is caught here.
					_InitialContentLoadingTimer.Stop();
					viewModel.IsHtmlContentLoading = false;

					try
					{
						Launcher.OpenAsync(new Uri(e.Url));
					}
					catch (Exception)
					{
					}

					return;
				}

				// Navigation to the page URL itself starts the redirect window.
				_InitialContentLoadingTimer.Stop();
				_InitialContentLoadingTimer.Reset();
				_InitialContentLoadingTimer.Start();
				viewModel.IsHtmlContentLoading = true;
			}
		}

		protected void OnHtmlNavigated(object sender, WebNavigatedEventArgs e)
		{
			IHtmlContentViewModel viewModel = this.BindingContext as IHtmlContentViewModel;

			if (viewModel != null)
			{
				if (!viewModel.IsUsingHtmlContent)
					return;

				_InitialContentLoadingTimer.Stop();
				viewModel.IsHtmlContentLoading = false;

				// An invalid URL is reported as an error whatever the navigation result.
				if (viewModel.IsInvalidUrl)
				{
					viewModel.IsHttpError = true;
					return;
				}

				viewModel.IsHttpError = (e.Result != WebNavigationResult.Success);
			}
		}

		#endregion
	}
}
