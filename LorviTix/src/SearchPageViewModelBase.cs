/*
 * Base view model for searchable pages that filters and sorts items into either a grouped
 * collection or a flat list. When a nonzero result limit is set, the flat list is filled one page
 * at a time, with a load-more flag on its last item. Changing SearchFilter runs SearchCommand,
 * which waits 250 ms to drop superseded queries and then rebuilds from the selected category's
 * items or from FullList. OnCategorySelected switches the category and rebuilds directly. Each
 * rebuild ends with NotifyDataUpdated.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using LorviTix.ViewModel;
using Xamarin.Forms;

namespace LorviTix
{
	public class SearchPageViewModelBase<TViewModel, TModel> : DataUpdatePageViewModelBase<TModel>
		where TViewModel : ISearchableViewModel, ISortableViewModel, IGroupableViewModel
		where TModel : DataUpdatePageModelBase
	{
		/// <summary>
		/// A maxSearchResults of 0 means no limit; the limit is not used when groupItems is true.
		/// </summary>
		public SearchPageViewModelBase(bool groupItems, int maxSearchResults = 0) : base(true)
		{
			_groupItems = groupItems;
			_maxSearchResults = maxSearchResults;
		}

		private CategoryViewModel<TViewModel> currentCategoryViewModel;

		protected CategoryViewModel<TViewModel> CurrentCategoryViewModel
		{
			get { return currentCategoryViewModel; }
			set
			{
				if (Equals(CurrentCategoryViewModel, value))
					return;

				currentCategoryViewModel = value;
				RaisePropertyChanged(nameof(CurrentCategoryViewModel));
			}
		}

		/// <summary>
		/// Acts on a sender that is a CategoryViewModel of the same item type; any other sender is
		/// ignored. Exactly that category is marked selected and the list is rebuilt from its items
		/// at once, without the search delay.
		/// </summary>
		protected void OnCategorySelected(object sender, EventArgs e)
		{
			if (sender is CategoryViewModel<TViewModel> collectionCategory)
			{
				CurrentCategoryViewModel = collectionCategory;

				// Set IsSelected attribute
				foreach (CategoryViewModel<TViewModel> category in CategorizedList)
				{
					category.IsSelected = (category == collectionCategory);
				}

				// Filter List
				CreateFilteredList(collectionCategory.Items.Where(p => p.IsSearchMatch(SearchFilter)));
			}
		}


		private ObservableCollection<TViewModel> fullList = new ObservableCollection<TViewModel>();

		public ObservableCollection<TViewModel> FullList
		{
			get { return fullList; }
			set
			{
				if (Equals(FullList, value))
					return;

				fullList = value;
				RaisePropertyChanged(nameof(FullList));
			}
		}


		private ObservableCollection<CategoryViewModel<TViewModel>> categorizedList = new ObservableCollection<CategoryViewModel<TViewModel>>();

		public ObservableCollection<CategoryViewModel<TViewModel>> CategorizedList
		{
			get { return categorizedList; }
			set
			{
				if (Equals(CategorizedList, value))
					return;

				categorizedList = value;
				RaisePropertyChanged(nameof(CategorizedList));
			}
		}


		private ObservableCollection<GroupViewModel<TViewModel>> filteredGroupedList = new ObservableCollection<GroupViewModel<TViewModel>>();

		public ObservableCollection<GroupViewModel<TViewModel>> FilteredGroupedList
		{
			get { return filteredGroupedList; }
			set
			{
				if (Equals(FilteredGroupedList, value))
					return;

				filteredGroupedList = value;
				RaisePropertyChanged(nameof(FilteredGroupedList));
			}
		}


		private ObservableCollection<TViewModel> filteredList = new ObservableCollection<TViewModel>();

		public ObservableCollection<TViewModel> FilteredList
		{
			get { return filteredList; }
			set
			{
				if (Equals(FilteredList, value))
					return;

				filteredList = value;
				RaisePropertyChanged(nameof(FilteredList));
			}
		}


		protected string _searchFilter;

		public string SearchFilter
		{
			get { return _searchFilter; }
			set
			{
				// Ordinal comparison, so assigning the same text does not rerun the search, while
				// a change in letter case does.
				if (string.Equals(_searchFilter, value, StringComparison.Ordinal))
					return;

				_searchFilter = value;
				RaisePropertyChanged(nameof(SearchFilter));

				SearchCommand.Execute(null);
			}
		}


		private bool exceedsMaxSearchResults;

		protected bool ExceedsMaxSearchResults
		{
			get { return exceedsMaxSearchResults; }
			set
			{
				if (exceedsMaxSearchResults == value)
					return;

				exceedsMaxSearchResults = value;
				RaisePropertyChanged(nameof(ExceedsMaxSearchResults));
			}
		}


		private bool _groupItems;

		private int _maxSearchResults;

		public bool UsingGroups
		{
			get { return _groupItems; }
		}


		private ICommand _searchCommand;

		public ICommand SearchCommand => _searchCommand ?? (_searchCommand = new Command(async () => await ExecuteSearchAsync()));

		/// <summary>
		/// A non-blank query is kept only if SearchFilter still holds it after 250 ms. Typing "a"
		/// then "ab" within that time makes the first run return early, leaving only the "ab"
		/// search. A blank filter rebuilds immediately.
		/// </summary>
		private async Task ExecuteSearchAsync()
		{
			if (!string.IsNullOrWhiteSpace(SearchFilter))
			{
				var query = SearchFilter;
				await Task.Delay(250);

				if (query != SearchFilter)
					return;
			}

			CreateFilteredList(CurrentCategoryViewModel != null ? CurrentCategoryViewModel.Items : FullList);
		}

		/// <summary>
		/// initialList matters only in limited flat mode: true starts over, false appends the next
		/// page to FilteredList.
		/// </summary>
		protected void CreateFilteredList(IEnumerable<TViewModel> list, bool initialList = true)
		{
			if (_groupItems)
			{
				FilteredGroupedList.Clear();

				foreach (TViewModel item in list.Where(p => p.IsSearchMatch(SearchFilter)).OrderBy(p => p.SortKey))
				{
					GroupViewModel<TViewModel>.AddItem(filteredGroupedList, item);
				}
			}
			else
			{
				if (_maxSearchResults == 0)
				{
					// List, Unlimited
					FilteredList.Clear();

					foreach (TViewModel item in list.Where(p => p.IsSearchMatch(SearchFilter)).OrderBy(p => p.SortKey))
					{
						FilteredList.Add(item);
					}
				}
				else
				{
					try
					{
						// List Limited
						if (initialList)
							FilteredList.Clear();

						// Matches are recomputed and re-sorted on each call, so an appended page
						// continues the previous one only if the matches and their order have not
						// changed in between.
						var items = list.Where(p => p.IsSearchMatch(SearchFilter)).OrderBy(p => p.SortKey).ToList();
						// With no matches, leaves FilteredList cleared (initial call) or unchanged,
						// with nothing more to load, and reports the change.
						if (items.Count == 0)
						{
							ExceedsMaxSearchResults = false;
							NotifyDataUpdated();
							return;
						}

						// Example with a limit of 20 and 45 matches: the first call adds indexes 0
						// to 19 and flags item 19; the next, with initialList false, clears that
						// flag, adds 20 to 39 and flags 39; the third caps maxIndex at 45, adds 40
						// to 44 and leaves the last item unflagged.
						var minIndex = FilteredList.Count; // Start at the end
						var maxIndex = minIndex + _maxSearchResults; // Add MaxSearchResults

						// Check for More Items to Load
						if (maxIndex < items.Count)
						{
							ExceedsMaxSearchResults = true;
						}
						else // All Items, No More to Load
						{
							maxIndex = items.Count;
							ExceedsMaxSearchResults = false;
						}

						// Clear Last Item LoadMoreFlag
						TViewModel item;
						if (minIndex > 0)
						{
							item = FilteredList[minIndex - 1];
							item.IsLoadMoreButton = false;
						}

						// Copy More Items into List
						for (int i = minIndex; i < maxIndex; i++)
						{
							FilteredList.Add(items[i]);
						}

						// Set Last Item Load More Button Flag
						if (FilteredList.Count > 0)
						{
							if (ExceedsMaxSearchResults)
							{
								item = FilteredList[FilteredList.Count() - 1];
								item.IsLoadMoreButton = true;
							}
							else
							{
								item = FilteredList[FilteredList.Count() - 1];
								item.IsLoadMoreButton = false;
							}
						}
					}
					catch (Exception ex)
					{
						// After an error the method still falls through to NotifyDataUpdated.
						App.ReportError(ex, false, "SearchPageViewModelBase.CreateFilteredList()", "");
					}
				}
			}

			// Report Changed Filtered List
			NotifyDataUpdated();
		}
	}
}
