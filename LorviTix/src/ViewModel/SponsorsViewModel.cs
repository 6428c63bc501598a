/*
 * Lists sponsors with search and alphabetical groups by company name. Each data update wraps every
 * model item in a SponsorDetailViewModel linked to its parent model, clears the search and
 * rebuilds the filtered list. It then creates a default-selected category holding every sponsor,
 * plus A–F, G–M and N–Z groups. Selecting a sponsor pushes its detail page.
 */
using System;
using LorviTix.Model;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;

using Xamarin.Forms;
using System.Windows.Input;

namespace LorviTix.ViewModel {
	public class SponsorsViewModel : SearchPageViewModelBase<SponsorDetailViewModel, SponsorsModel>, IListViewModel {

		public SponsorsViewModel() : base(false) {
		}

		protected override async Task OnDataUpdated() {
			FullList.Clear();
			foreach (var item in Model.Items) {
                SponsorDetailViewModel sponsorDetailViewModel = new SponsorDetailViewModel();
				item.Parent = Model;
				sponsorDetailViewModel.Init(item);
				FullList.Add(sponsorDetailViewModel);
			}
			// The search text is reset because the filtered list is rebuilt from the full list.
			_searchFilter = string.Empty;
			CreateFilteredList(FullList, true);
			CreateCategorizedLists();
			RaisePropertyChanged(nameof(ShowBackgroundImage));
			RaisePropertyChanged(nameof(BackgroundImage));
			await Task.Delay(0);
		}

		public ICommand ItemSelectedCommand {
			get {
				return _itemSelectedCommand ?? (_itemSelectedCommand = new Command(async item => await PushPage<SponsorDetailViewModel>(item)));
			}
		}
		private ICommand _itemSelectedCommand;

		/// <summary>
		/// The full category is added first and made current, so the letter groups follow it and
		/// start unselected.
		/// </summary>
		private void CreateCategorizedLists() {
			CategorizedList.Clear();
			CategoryViewModel<SponsorDetailViewModel> fullCategory = new CategoryViewModel<SponsorDetailViewModel>();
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
		/// The company name's upper-cased first character must fall between the bounds by char
		/// code. For example, "acme" gives 'A' and goes to A–F. Blank names, or names starting with
		/// a digit, stay only in the full category. A group with no matches is dropped.
		/// </summary>
		private void AddCategory(char firstLetter, char lastLetter) {
			CategoryViewModel<SponsorDetailViewModel> letterCategory = new CategoryViewModel<SponsorDetailViewModel>();
			letterCategory.Items = new ObservableCollection<SponsorDetailViewModel>();
			letterCategory.Label = firstLetter.ToString() + "-" + lastLetter.ToString();
			letterCategory.AddItems(FullList.Where(p => !string.IsNullOrWhiteSpace(p.CompanyName) && p.CompanyName.ToUpper()[0] >= firstLetter && p.CompanyName.ToUpper()[0] <= lastLetter));
			if (letterCategory.Items.Count > 0) {
				letterCategory.OnSelected += OnCategorySelected;
				CategorizedList.Add(letterCategory);
			}
		}
	}
}
