/*
 * Shows a survey as HTML content from the model's page URL, passed through GetValidUrl. After the
 * initial update, each later update waits 250 ms before announcing PageUrl.
 */
using LorviTix.Api;
using LorviTix.Model;
using System.Threading.Tasks;

namespace LorviTix.ViewModel {
	public class SurveyViewModel : DataUpdatePageViewModelBase<SurveyModel>, IHtmlContentViewModel {
		public SurveyViewModel() : base(true) {
			IsUsingHtmlContent = true;
		}

		public string PageUrl => GetValidUrl(Model?.PageUrl);

		protected override async Task OnDataUpdated() {
			if (IsInitialUpdateComplete) {
				await Task.Delay(250);
				RaisePropertyChanged(nameof(PageUrl));
			}
			await Task.Delay(0);
		}
	}
}
