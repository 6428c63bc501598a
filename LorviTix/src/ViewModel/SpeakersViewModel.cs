/*
 * Lists speakers with search and alphabetical groups. OnDataUpdated wraps each model item in a
 * SpeakerDetailViewModel and resets the search. It then rebuilds the filtered list and the
 * categories: an all-speakers category selected by default, followed by A–F, G–M and N–Z groups by
 * last name. Selecting an item pushes its detail page.
 */
using System;
using LorviTix.Model;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;

using Xamarin.Forms;
using System.Windows.Input;

namespace LorviTix.ViewModel {
	public class SpeakersViewModel : SearchPageViewModelBase<SpeakerDetailViewModel, SpeakersModel>, IListViewModel {

		public SpeakersViewModel() : base(false) {
		}

		protected override async Task OnDataUpdated() {
			FullList.Clear();
			foreach (var speaker in Model.Items) {
				SpeakerDetailViewModel speakerModel = new SpeakerDetailViewModel();
				// Parent is set before Init so that the detail view model sees the linked model.
				speaker.Parent = Model;
				speakerModel.Init(speaker);
				FullList.Add(speakerModel);
			}
			// The filter is cleared so that the filtered list starts again from every speaker.
			_searchFilter = string.Empty;
			CreateFilteredList(FullList, true);
			CreateCategorizedLists();
			RaisePropertyChanged(nameof(ShowBackgroundImage));
			RaisePropertyChanged(nameof(BackgroundImage));
			await Task.Delay(0);
		}

		public ICommand ItemSelectedCommand {
			get {
				return _itemSelectedCommand ?? (_itemSelectedCommand = new Command(async item => await PushPage<SpeakerDetailViewModel>(item)));
			}
		}
		private ICommand _itemSelectedCommand;

		private void CreateCategorizedLists() {
			CategorizedList.Clear();
			CategoryViewModel<SpeakerDetailViewModel> fullCategory = new CategoryViewModel<SpeakerDetailViewModel>();
			fullCategory.CategoryIcon = new FontIconViewModel(Model.PageIcon);
			fullCategory.AddItems(FullList);
			fullCategory.IsSelected = true;
			fullCategory.OnSelected += OnCategorySelected;
			CategorizedList.Add(fullCategory);
			CurrentCategoryViewModel = fullCategory;
			AddCategory('A', 'F');
			AddCategory('G', 'M');
			AddCategory('N', 'Z');
		}

		/// <summary>
		/// Uses the upper-cased first character of the last name, compared by char code. For
		/// example, "de Vries" gives 'D' and lands in A–F. Names starting with digits or letters
		/// outside A–Z appear only in the full category, and empty groups are not added.
		/// </summary>
		private void AddCategory(char firstLetter, char lastLetter) {
			CategoryViewModel<SpeakerDetailViewModel> letterCategory = new CategoryViewModel<SpeakerDetailViewModel>();
			letterCategory.Items = new ObservableCollection<SpeakerDetailViewModel>();
			letterCategory.Label = firstLetter.ToString() + "-" + lastLetter.ToString();
			letterCategory.AddItems(FullList.Where(p => !string.IsNullOrWhiteSpace(p.LastName) && p.LastName.ToUpper()[0] >= firstLetter && p.LastName.ToUpper()[0] <= lastLetter));
			if (letterCategory.Items.Count > 0) {
				letterCategory.OnSelected += OnCategorySelected;
				CategorizedList.Add(letterCategory);
			}
		}
	}
}
