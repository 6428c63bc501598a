/*
 * Shows FAQs either as an HTML page at the model's Url or as a searchable list of FAQ items,
 * chosen again on each update. HTML mode needs both IsFaqUrlEnabled and a non-blank Url; otherwise
 * the list is rebuilt, without categories.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class FaqViewModel : SearchPageViewModelBase<FaqItemViewModel, Model.FaqModel>, IHtmlContentViewModel
    {
        #region Fields

        private FaqItemViewModel _selectedItem;

        #endregion

        #region Constructor / Destructor

        public FaqViewModel()
            : base(false)
        {
        }

        #endregion

        #region Methods

        protected override async Task OnDataUpdated()
        {
            // With the flag on but a blank Url, the page falls back to the item list.
            if (Model.IsFaqUrlEnabled && 
                string.IsNullOrWhiteSpace(Model?.Url) == false)
            {
                IsUsingHtmlContent = true;
            }
            else
            {
                IsUsingHtmlContent = false;

                //  Update the FAQ items.
                FullList.Clear();

                foreach (var item in Model.Items)
                {
                    // FAQ items are built straight from each model item, with no parent link or
                    // Init call.
                    FullList.Add(new FaqItemViewModel(item));
                }

                _searchFilter = String.Empty;
                CreateFilteredList(FullList, true);
            }

            RaisePropertyChanged("ShowBackgroundImage");
            RaisePropertyChanged("BackgroundImage");

            //  Return completed task.
            await Task.Delay(0);
        }

        #endregion

        #region Properties

        public FaqItemViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                if (object.Equals(_selectedItem, value))
                {
                    return;
                }

                _selectedItem = value;

                RaisePropertyChanged("SelectedItem");
            }
        }

        public string PageUrl
        {
            get
            {
                // Model?.Url hands null to GetValidUrl while no model is loaded.
                return GetValidUrl(Model?.Url);
            }
        }

        /// <summary>
        /// Reports only the flag, so it can be true while the page shows the list because Url is
        /// blank.
        /// </summary>
        public bool IsUrlEnabled
        {
            get
            {
                return Model.IsFaqUrlEnabled;
            }
        }

        #endregion
    }
}
