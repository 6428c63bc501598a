/*
 * Keeps the chat page's message list scrolled to the relevant message. It tracks the bound
 * ChatDetailViewModel across binding-context changes, scrolls to its LastMessage shortly after the
 * page appears, and scrolls to any message the view model announces through OnScrollToMessage.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using LorviTix.ViewModel;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatDetailView : EventPageViewBase
    {
        ChatDetailViewModel _viewModel;

        public ChatDetailView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Skips scrolling when no view model is bound yet or there is no last message.
            if (_viewModel != null && _viewModel.LastMessage != null)
            {
                ScrollToLastMessage(100);
            }
        }

        public void ScrollToLastMessage(int milliseconds)
        {
            // The scroll runs on the UI thread once the delay passes, for example 100 ms when
            // called from OnAppearing.
            Device.StartTimer(TimeSpan.FromMilliseconds(milliseconds), () =>
            {
                return ScrollToMessage();
            });
        }

        public bool ScrollToMessage()
        {
            chatCollection.ScrollTo(_viewModel.LastMessage, position: ScrollToPosition.MakeVisible, animate: true);
            // Returning false stops the timer, so the scroll happens only once.
            return false;
        }
        
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // unsubscribe
            if (_viewModel != null)
            {
                // Detaching from the previous view model stops it from scrolling this page after
                // it is replaced.
                _viewModel.OnScrollToMessage -= ViewModel_OnScrollToMessage;
            }

            if (!(BindingContext is ChatDetailViewModel viewModel))
                return;

            _viewModel = viewModel;

            // subscribe
            _viewModel.OnScrollToMessage += ViewModel_OnScrollToMessage;
        }

        private void ViewModel_OnScrollToMessage(object sender, EventArgs e)
        {
            // Only a sender of type ChatMessageViewModel triggers a scroll, and the event
            // arguments are ignored.
            if (sender is ChatMessageViewModel message)
            {
                chatCollection.ScrollTo(message, position: ScrollToPosition.MakeVisible, animate: true);
            }
        }
    }
}
