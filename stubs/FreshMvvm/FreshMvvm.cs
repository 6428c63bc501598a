// Stand-in for the FreshMvvm library (not served here): only the members the app calls, written
// from its callers. Page models come from the container with constructor injection, pages from the
// page model mapper, and pushes go onto the newest navigation container.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FreshMvvm
{
    public abstract class FreshBasePageModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public IPageModelCoreMethods CoreMethods { get; set; }

        public virtual void Init(object initData)
        {
        }

        protected virtual void ViewIsAppearing(object sender, EventArgs e)
        {
        }

        protected virtual void ViewIsDisappearing(object sender, EventArgs e)
        {
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;
            backingStore = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        internal void WirePage(Page page)
        {
            page.Appearing += ViewIsAppearing;
            page.Disappearing += ViewIsDisappearing;
            // These core methods always push and pop on the newest navigation container, while
            // FreshMvvm's use the navigation service of the container that the page model belongs
            // to.
            CoreMethods = new PageModelCoreMethods();
        }
    }

    public interface IPageModelCoreMethods
    {
        Task PushPageModel<T>(object data, bool modal = false, bool animate = true) where T : FreshBasePageModel;
        Task PopPageModel(bool modal = false, bool animate = true);
    }

    class PageModelCoreMethods : IPageModelCoreMethods
    {
        public async Task PushPageModel<T>(object data, bool modal = false, bool animate = true) where T : FreshBasePageModel
        {
            var page = FreshPageModelResolver.ResolvePageModel<T>(data);
            var navigation = FreshNavigationContainer.Latest
                ?? throw new InvalidOperationException("No navigation container to push " + typeof(T).Name + " onto.");
            if (modal)
                await navigation.Navigation.PushModalAsync(page, animate);
            else
                await navigation.PushAsync(page, animate);
        }

        public async Task PopPageModel(bool modal = false, bool animate = true)
        {
            if (modal)
                await FreshNavigationContainer.Latest.Navigation.PopModalAsync(animate);
            else
                await FreshNavigationContainer.Latest.PopAsync(animate);
        }
    }

    public interface IFreshPageModelMapper
    {
        string GetPageTypeName(Type pageModelType);
    }

    public static class FreshPageModelResolver
    {
        /// <summary>
        /// Null until the app sets it, so a resolve before then throws a NullReferenceException,
        /// while FreshMvvm starts with its own mapper.
        /// </summary>
        public static IFreshPageModelMapper PageModelMapper { get; set; }

        /// <summary>Builds the page model from the container, its page from the mapper, runs Init(initData), then binds them.</summary>
        public static Page ResolvePageModel<T>(object initData) where T : FreshBasePageModel
        {
            var pageModel = FreshIOC.Container.Resolve<T>();
            var pageTypeName = PageModelMapper.GetPageTypeName(typeof(T));
            var pageType = Type.GetType(pageTypeName)
                ?? throw new InvalidOperationException(pageTypeName + " not found");
            var page = (Page)FreshIOC.Container.Resolve(pageType);
            pageModel.WirePage(page);
            pageModel.Init(initData);
            page.BindingContext = pageModel;
            return page;
        }
    }

    public class FreshNavigationContainer : NavigationPage
    {
        internal static FreshNavigationContainer Latest { get; private set; }

        public FreshNavigationContainer(Page page) : base(page)
        {
            Latest = this;
        }
    }

    public interface IFreshIOC
    {
        void Register<TInterface, TImplementation>() where TImplementation : TInterface;
        void Register<TInterface>(TInterface instance);
        T Resolve<T>();
        object Resolve(Type type);
    }

    public static class FreshIOC
    {
        public static IFreshIOC Container { get; } = new FreshContainer();
    }

    /// <summary>
    /// Registrations are singletons. An unregistered class is built anew on each Resolve through
    /// its constructor with the most parameters, each resolved in turn; an interface that nothing
    /// registers is handed in as null.
    /// </summary>
    class FreshContainer : IFreshIOC
    {
        readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();

        public void Register<TInterface, TImplementation>() where TImplementation : TInterface
        {
            var instance = new Lazy<object>(() => Build(typeof(TImplementation)));
            lock (_factories)
                _factories[typeof(TInterface)] = () => instance.Value;
        }

        public void Register<TInterface>(TInterface instance)
        {
            lock (_factories)
                _factories[typeof(TInterface)] = () => instance;
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> factory;
            lock (_factories)
                _factories.TryGetValue(type, out factory);
            if (factory != null)
                return factory();
            if (type.IsInterface || type.IsAbstract)
                throw new InvalidOperationException("Nothing is registered for " + type.FullName);
            return Build(type);
        }

        object Build(Type type)
        {
            var constructor = type.GetConstructors()
                .Where(c => c.GetParameters().All(p => !p.ParameterType.IsValueType && p.ParameterType != typeof(string)))
                .OrderByDescending(c => c.GetParameters().Length)
                .First();
            var arguments = constructor.GetParameters()
                .Select(p => p.ParameterType.IsInterface && !IsRegistered(p.ParameterType) ? null : Resolve(p.ParameterType))
                .ToArray();
            return constructor.Invoke(arguments);
        }

        bool IsRegistered(Type type)
        {
            lock (_factories)
                return _factories.ContainsKey(type);
        }
    }
}
