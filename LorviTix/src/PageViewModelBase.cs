/*
 * Base classes for page view models. The non-generic class tracks navigation state and keeps the
 * untyped page model passed to Init. The generic class adds a typed Model and PushPage, which
 * marks the tapped item as navigating, waits briefly and pushes the new page with that item's page
 * model. When this page appears again, ViewIsAppearing completes the item's navigation.
 */
using System;
using System.Threading.Tasks;
using FreshMvvm;
using Xamarin.Forms;
using LorviTix.ViewModel;

namespace LorviTix
{
    public abstract class PageViewModelBase : ViewModelBase, INavigationItem
    {
        public PageViewModelBase() {}

        public override void Init(object initData)
        {
            base.Init(initData);
            // A non-matching initData leaves this null.
            PageModelBase = initData as PageModelBase;
        }

        /// <summary>Get/set to notify that navigation to this view model is in progress.</summary>
        public bool IsNavigating { get => _isNavigating; set => SetProperty(ref _isNavigating, value); }
        bool _isNavigating;
        
        /// <summary>Sets IsNavigating to true.</summary>
        public virtual void StartNavigation()
        {
            IsNavigating = true;
        }

        /// <summary>Sets IsNavigating to false.</summary>
        public virtual void NavigationComplete()
        {
            IsNavigating = false;
        }

        public abstract string PageName { get; }

        /// <summary>
        /// Getter-only auto-property, so it stays false unless overridden.
        /// </summary>
        public virtual bool IsPageHidden { get; }

        public virtual bool ShowNavigationBar => true;

        public virtual bool ShowNavigationMenuIcon => true;

        public ImageSource NavigationIconSource => EventViewModel.Current.NavigationIconImage;

        public PageModelBase PageModelBase { get => _pageModelBase; private set => SetProperty(ref _pageModelBase, value); }
        PageModelBase _pageModelBase;
    }

    public abstract class PageViewModelBase<T> : PageViewModelBase where T : PageModelBase
    {
        private INavigationItem _lastNavigationItem;

        public PageViewModelBase() {}

        public override void Init(object initData)
        {
            base.Init(initData);
            Model = initData as T;
            // A non-null initData of the wrong type exits the event; a null one just leaves Model
            // null.
            if (initData != null && Model == null)
                App.ExitEvent();
        }

        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Cleared after completing so the same item is not completed twice.
            if (_lastNavigationItem != null)
            {
                _lastNavigationItem.NavigationComplete();
                _lastNavigationItem = null;
            }
        }

        protected T Model
        {
            get => _model;
            set
            {
                // PageName and IsPageHidden derive from Model, so both are re-raised with it.
                if (Equals(_model, value))
                    return;
                _model = value;
                RaisePropertyChanged(nameof(PageName));
                RaisePropertyChanged(nameof(IsPageHidden));
                RaisePropertyChanged(nameof(Model));
            }
        }
        T _model;
        
        public override string PageName => Localizer.GetLocalizedString(Model?.PageName);

        public override bool IsPageHidden => Model?.IsPageHidden ?? false;

        /// <summary>
        /// Public access to the protected Model.
        /// </summary>
        public T GetModel()
        {
            return (T)Model;
        }

        protected async Task PushPage<TNewPage>(object item, IPageModelCoreMethods coreMethods = null) where TNewPage : PageViewModelBase
        {
            try
            {
                // A push is ignored while the previous item is still navigating, so repeated taps
                // don't push twice.
                if (_lastNavigationItem != null && _lastNavigationItem.IsNavigating)
                    return;
                // Only PageViewModelBase items navigate; any other item is ignored. The new page
                // receives the item's PageModelBase as its init data.
                PageViewModelBase newPage = item as PageViewModelBase;
                if (newPage != null)
                {
                    _lastNavigationItem = item as INavigationItem;
                    _lastNavigationItem?.StartNavigation();
                    // wait until view finishes disappearing to navigate to new view model
                    await Task.Delay(100);
                    // A caller can pass another navigation context's core methods; otherwise this
                    // page's own are used.
                    if (coreMethods != null)
                        await coreMethods.PushPageModel<TNewPage>(newPage.PageModelBase);
                    else
                        await CoreMethods.PushPageModel<TNewPage>(newPage.PageModelBase);
                }
            }
            catch (Exception ex)
            {
                // A push that failed leaves this page shown, so its item is no longer navigating.
                _lastNavigationItem?.NavigationComplete();
                App.ReportError(ex, false, $"{nameof(PageViewModelBase)}.{nameof(PushPage)}()", item.ToString());
            }
        }
    }
}
