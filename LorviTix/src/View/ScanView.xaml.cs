/*
 * Copies the scan view model's barcode data into the barcode control whenever the view model
 * reports a completed data update, subscribing to that event on the page's first appearance.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ScanView : EventPageViewBase
	{
        /// <summary>
        /// Stops later appearances from adding the handler again, which would make it run once per
        /// extra subscription.
        /// </summary>
        private bool _registeredForDataUpdate;

		public ScanView()
		{
			InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!_registeredForDataUpdate)
            {
                ((ViewModel.ScanViewModel)BindingContext).OnDataUpdateComplete += ScanViewModel_OnDataUpdateComplete;
                _registeredForDataUpdate = true;
            }
        }

        void ScanViewModel_OnDataUpdateComplete(object sender, EventArgs e)
        {
            ViewModel.ScanViewModel vm = this.BindingContext as ViewModel.ScanViewModel;
            // Skips the copy if the binding context is no longer a ScanViewModel.
            if (vm != null)
            {
                barcode.BarcodeValue = vm.BarcodeData;
            }
        }
    }
}
