/*
 * Shows alerts on the application's main page; with no main page set it returns a completed task,
 * or false for the two-button form.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LorviTix
{
	public class DialogService : IDialogService
	{
		public Task DisplayAlert(string title, string message, string cancel)
		{
			var page = Application.Current.MainPage;

			return page?.DisplayAlert(title, message, cancel) ?? Task.CompletedTask;
		}

		public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
		{
			var page = Application.Current.MainPage;

			return page?.DisplayAlert(title, message, accept, cancel) ?? Task.FromResult(false);
		}
	}
}
