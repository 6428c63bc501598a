/*
 * Holds a titled document link and opens its URL with the platform launcher when its command runs.
 * A missing URL, or any failure while launching, ends in a localized alert instead of an
 * exception.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace LorviTix.ViewModel
{
    public class DocumentLinkViewModel : ViewModelBase
    {
        private string _title;
        public string Title 
        {
            get 
            { 
                return _title; 
            }
            set
            {
                if (string.Equals(_title, value))
                {
                    return;
                }
                
                _title = value;
                RaisePropertyChanged(nameof(Title)); 
            }
        }

        private string _fileUrl;
        public string FileUrl 
        {
            get 
            { 
                return _fileUrl; 
            }
            set
            {
                if (string.Equals(_fileUrl, value))
                {
                    return;
                }
                
                _fileUrl = value;
                RaisePropertyChanged(nameof(FileUrl)); 
            }
        }

        #region Document Link Commands

        ICommand _navigateToDocumentCommand;
        public ICommand NavigateToDocumentCommand => _navigateToDocumentCommand ??
                    (_navigateToDocumentCommand = new Command(async () => await ExecuteNavigateToDocumentAsync()));

        /// <summary>
        /// A blank FileUrl is caught before building a Uri, so the user sees the no-URL message
        /// instead of triggering an error report.
        /// </summary>
        private async System.Threading.Tasks.Task ExecuteNavigateToDocumentAsync()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(FileUrl))
                {
                    await DialogService.DisplayAlert(Localizer.PopupNoUrlTitle, Localizer.PopupNoUrlMessage, Localizer.ButtonLabelOk);
                    return;
                }

                // The URL passes through AppMethods.GetValidUrl before parsing. If the Uri
                // constructor or the launcher throws, the catch reports the error with the address
                // and shows the navigation-failure alert.
                await Launcher.OpenAsync(new Uri(AppMethods.GetValidUrl(FileUrl)));
            }
            catch (Exception e)
            {
                App.ReportError(e, true, "DocumentLinkViewModel.ExecuteNavigateToDocumentAsync()", "Document Address: " + FileUrl);
                await DialogService.DisplayAlert(Localizer.PopupUrlNavigationFailTitle, Localizer.PopupUrlNavigationFailMessage, Localizer.ButtonLabelOk);
            }
        }
        #endregion
    }
}
