/*
 * Shows the FAQ by subscribing once to the view model's data-update event on first appearance,
 * then rebuilding the faqList container with one FaqCard per FilteredList item, each card bound to
 * its item.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LorviTix.UI;
using FreshMvvm;
using LorviTix.ViewModel;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FaqView : EventPageViewBase
    {
        #region - Constructors -
        public FaqView()
        {
            InitializeComponent();
        }
        #endregion

        private bool _registeredForDataUpdate;

        #region - View Life Cycle -

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The flag stops repeat appearances from attaching the handler again, which would
            // rebuild the list several times per update.
            if (!_registeredForDataUpdate) {
                ((FaqViewModel)BindingContext).OnDataUpdateComplete += FaqViewModel_OnDataUpdateComplete;
                _registeredForDataUpdate = true;
            }
        }

        #endregion

        #region - Local Helpers -
        private void FaqViewModel_OnDataUpdateComplete(object sender, EventArgs e)
        {
            // If the binding context is null or another type, the list is left unchanged.
            if (BindingContext is FaqViewModel faqViewModel) {

                // Clearing first makes each update replace the cards rather than append to them.
                faqList.Children.Clear();

                foreach (var item in faqViewModel.FilteredList) {
                    var faqCard = new FaqCard();
                    faqCard.BindingContext = item;

                    faqList.Children.Add(faqCard);
                }
            }
        }
        #endregion
    }
}
