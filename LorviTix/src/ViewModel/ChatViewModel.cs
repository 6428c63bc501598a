/*
 * Shows the stored chat history as a searchable list, grouped into an "all" category and three
 * letter ranges by chat name, and opens conversations from it. While the page is visible it
 * listens for new chat messages and rebuilds the list on the main thread for each one. On
 * appearing it saves the history when the model asks for it. If an inbound chat is waiting in
 * EventViewModel.Current.ActiveChat, it then navigates to that chat. New chats are opened by
 * pushing a fresh ChatDetailModel, with IsNavigatingToNewChat raised for the view.
 */
using LorviTix.Data;
using LorviTix.Model;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    public class ChatViewModel : SearchPageViewModelBase<ChatDetailViewModel, ChatModel>, IListViewModel
    {
        #region Fields

        private ILocalStorage _localStorage;
        /// <summary>
        /// Set by AddChatAsync and cleared each time the page appears again; the setter raises a
        /// notification only when the value changes.
        /// </summary>
        private bool _isNavigatingToNewChat;
        private ICommand _itemSelectedCommand;
        public ICommand _addChatCommand;

        #endregion

        #region Constructor / Destructor

        public ChatViewModel(ILocalStorage localStorage)
            : base(false)
        {
            _localStorage = localStorage;
        }

        #endregion

        #region Properties

        public bool IsNavigatingToNewChat
        {
            get
            {
                return _isNavigatingToNewChat;
            }
            set
            {
                if (_isNavigatingToNewChat == value)
                {
                    return;
                }

                _isNavigatingToNewChat = value;
                RaisePropertyChanged("IsNavigatingToNewChat");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The message handler attached here is paired with the removal in ViewIsDisappearing, so
        /// one handler is attached between an appear and the next disappear. Busy is cleared only
        /// after the list is rebuilt. The pending-chat check comes last, so the navigation searches
        /// the FullList rebuilt by UpdateViewModels.
        /// </summary>
        protected override async void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);

            //  Setup new message event handler.
            EventViewModel.Current.OnNewChatMessage += OnNewMessage;

            //  Reset the navigating to chat flag (to address restoring from page push after app returns).
            IsNavigatingToNewChat = false;

            //  Update the view models.
            UpdateViewModels();

            //  Reset busy state (since when navigating it gets set).
            IsBusy = false;

            if (Model.IsSaveRequired)
            {
                // Writes Model.History under Model.HistoryFileName; IsSaveRequired is not reset
                // here.
                _localStorage.SaveObject<ChatStorageModel>(Model.HistoryFileName, Model.History);
            }

            //  Check for inbound chat while logged in but not in chat.
            if (EventViewModel.Current.ActiveChat != null)
            {
                // The navigation is posted to the main thread and not awaited, so appearing
                // completes without waiting for the page push.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigateToConversation();
                });
            }

            await Task.Delay(0);
        }

        /// <summary>
        /// The pending chat is taken out of ActiveChat and cleared before navigating, so it is
        /// handled once even if the page appears again. If FullList already holds a chat with the
        /// same ChatId, that view model is pushed. Otherwise the model is marked IsNewChat, busy is
        /// set, and a page model is pushed for the raw model.
        /// </summary>
        private async Task NavigateToConversation()
        {
            if (EventViewModel.Current.ActiveChat != null)
            {
                ChatDetailModel chatModel = EventViewModel.Current.ActiveChat;

                EventViewModel.Current.ActiveChat = null;
                chatModel.Parent = Model;

                //  Traverse the full list of chats and find it.
                ChatDetailViewModel chatViewModel = FullList.FirstOrDefault(p => p.ChatId == chatModel.ChatId);

                if (chatViewModel != null)
                {
                    chatViewModel.StartNavigationToChat();
                    await PushPage<ChatDetailViewModel>(chatViewModel);
                }
                else
                {
                    IsBusy = true;
                    chatModel.IsNewChat = true;
                    await CoreMethods.PushPageModel<ChatDetailViewModel>(chatModel, false, true);
                }
            }
        }

        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            // Detaching here stops message-driven list rebuilds while the page is hidden.
            base.ViewIsDisappearing(sender, e);

            //  Remove new message event handler.
            EventViewModel.Current.OnNewChatMessage -= OnNewMessage;
        }

        protected override async Task OnDataUpdated()
        {
            UpdateViewModels();

            //  Raise change in background image.
            RaisePropertyChanged("ShowBackgroundImage");
            RaisePropertyChanged("BackgroundImage");

            //  Return complete.
            await Task.Delay(0);
        }

        /// <summary>
        /// Shared by appearing, data updates and new-message events. Each call rebuilds FullList,
        /// the filtered list and the categories from Model.History.Items.
        /// </summary>
        private void UpdateViewModels()
        {
            //  Clear out the current list of items.
            FullList.Clear();

            //  Create view models for current list.
            foreach (ChatDetailModel item in Model.History.Items)
            {
                ChatDetailViewModel viewModel = new ChatDetailViewModel(null);

                item.Parent = Model;
                viewModel.Init(item);
                FullList.Add(viewModel);
            }

            // Resetting the search text here means any active search is dropped whenever a message
            // arrives.
            _searchFilter = String.Empty;
            CreateFilteredList(FullList, true);
            CreateCategorizedLists();
        }

        public ICommand ItemSelectedCommand
        {
            get
            {
                if (_itemSelectedCommand != null)
                {
                    return _itemSelectedCommand;
                }

                // Chat entries get StartNavigationToChat before the push. Other items skip it
                // through the null-conditional call but are still passed to PushPage.
                _itemSelectedCommand = new Command(async (object item) =>
                {
                    (item as ChatDetailViewModel)?.StartNavigationToChat();
                    await PushPage<ChatDetailViewModel>(item);
                });

                return _itemSelectedCommand;
            }
        }

        public ICommand AddChatCommand
        {
            get
            {
                if (_addChatCommand != null)
                {
                    return _addChatCommand;
                }

                _addChatCommand = new Command(async () =>
                {
                    await AddChatAsync();
                });

                return _addChatCommand;
            }
        }

        private void OnNewMessage(object sender, ChatEventArgs e)
        {
            // The rebuild is marshalled to the main thread, whatever thread raised the event.
            Device.BeginInvokeOnMainThread(() =>
            {
                UpdateViewModels();
            });
        }

        private void CreateCategorizedLists()
        {
            //  Clear out the categorized list.
            CategorizedList.Clear();

            //  Create the category for all items.
            CategoryViewModel<ChatDetailViewModel> categoryAll = new CategoryViewModel<ChatDetailViewModel>()
            {
                CategoryIcon = new FontIconViewModel(Model.PageIcon),
            };
            categoryAll.AddItems(FullList);
            categoryAll.IsSelected = true;
            categoryAll.OnSelected += OnCategorySelected;
            CategorizedList.Add(categoryAll);

            CurrentCategoryViewModel = categoryAll;

            //  Create categories for each letter.
            AddCategory('A', 'F');
            AddCategory('G', 'M');
            AddCategory('N', 'Z');
        }

        /// <summary>
        /// Membership uses the upper-cased first character of ChatName. For example, "mia" gives
        /// 'M' and lands in G-M. A blank name, or a first character outside A-Z, leaves the chat
        /// only in the all category, and empty ranges are not added.
        /// </summary>
        private void AddCategory(char firstLetter, char lastLetter)
        {
            CategoryViewModel<ChatDetailViewModel> category = new CategoryViewModel<ChatDetailViewModel>()
            {
                Items = new ObservableCollection<ChatDetailViewModel>(),
                Label = firstLetter.ToString() + "-" + lastLetter.ToString()
            };
            category.AddItems(FullList.Where(p => !String.IsNullOrWhiteSpace(p.ChatName) && p.ChatName.ToUpper()[0] >= firstLetter && p.ChatName.ToUpper()[0] <= lastLetter));

            if (category.Items.Count > 0)
            {
                category.OnSelected += OnCategorySelected;
                CategorizedList.Add(category);
            }
        }

        /// <summary>
        /// The new model carries only its parent, and the push uses the same arguments as the
        /// new-chat branch of NavigateToConversation.
        /// </summary>
        private async Task AddChatAsync()
        {
            IsNavigatingToNewChat = true;

            ChatDetailModel chatModel = new ChatDetailModel()
            {
                Parent = Model
            };

            await CoreMethods.PushPageModel<ChatDetailViewModel>(chatModel, false, true);
        }

        #endregion
    }
}
