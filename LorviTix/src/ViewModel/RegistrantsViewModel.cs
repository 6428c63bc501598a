/*
 * Shows the event's registrants as a list of RegistrantDetailViewModel items and opens the detail
 * page for a tapped one. Init rebuilds the list from the model, giving each registrant the model's
 * event and passing this view model as its busy indicator. The item opened last is remembered so
 * that its check-in visuals can be refreshed when the list page appears again.
 */
using Xamarin.Forms;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using LorviTix.Api;
using LorviTix.Model;

namespace LorviTix.ViewModel
{
    public class RegistrantsViewModel : PageViewModelBase<RegistrantsModel>, IListViewModel, IBusyIndicatorViewModel
    {
        private IMobileApi _mobileApi;
        private RegistrantDetailViewModel _lastViewedSession = null;

        public RegistrantsViewModel(IMobileApi mobileApi)
        {
            _mobileApi = mobileApi;
        }

        /// <summary>
        /// Init clears and refills this collection in place, so any view bound to it receives
        /// collection-change events.
        /// </summary>
        public ObservableCollection<RegistrantDetailViewModel> RegistrantList = new ObservableCollection<RegistrantDetailViewModel>();

        #region Event Handlers
        public override void Init(object initData)
        {
            base.Init(initData);

            if (Model != null)
            {
                RegistrantList.Clear();
                foreach (var registrantModel in Model.RegistrantList)
                {
                    // The event must be set before the detail view model's Init, because that Init
                    // starts the image load, which reads Model.Event.ApiSettings.
                    registrantModel.Event = Model.Event;
                    // Passing this makes each detail view model's busy state show on the list page
                    // as well.
                    var registrantViewModel = new RegistrantDetailViewModel(_mobileApi, this);
                    registrantViewModel.Init(registrantModel);
                    RegistrantList.Add(registrantViewModel);
                }
            }

            RaisePropertyChanged(nameof(RegistrantList));
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            // Make sure that the registrants ViewModel checkin status is still valid ones returning to this page.
            if (_lastViewedSession != null)
            {
                // Check-in may have changed on the detail page, so the last opened row re-notifies
                // its status icon and list colours, which re-read IsCheckedIn from its model.
                _lastViewedSession.UpdateRegistrationStatusIcon();
            }
        }
        #endregion

        #region Standard Bindable Properties
        public override string PageName 
        {
            get { return Localizer.PageNameRegistrantList; }
        }
        #endregion

        #region IBusyIndicatorViewModel Interface
        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set 
            {
                if (_isBusy == value)
                {
                    return;
                }
                _isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        private string _message;
        public string BusyMessage
        {
            get { return _message; }
            set
            {
                if (string.Equals(_message, value))
                {
                    return;
                }

                _message = value;
                RaisePropertyChanged(nameof(BusyMessage));
            }
        }
        #endregion

        #region Icommand Bindable Properties
        ICommand _itemSelectedCommand;
        public ICommand ItemSelectedCommand => 
            _itemSelectedCommand ?? (_itemSelectedCommand = new Command((item) =>
            {
                // If the selected item is of another type, _lastViewedSession becomes null and the
                // detail page is pushed with null init data.
                _lastViewedSession = item as RegistrantDetailViewModel;
                CoreMethods.PushPageModel<RegistrantDetailViewModel>(_lastViewedSession?.GetModel());
            }));
        #endregion
    }
}
