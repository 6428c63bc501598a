using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace LorviTix.ViewModel
{
    /// <summary>
    /// One chip of a list page's category bar and the items it selects.
    /// </summary>
    public class CategoryViewModel<T> : ViewModelBase, ICategoryViewModel
    {
        public ObservableCollection<T> Items { get; set; } = new ObservableCollection<T>();

        public void AddItems(IEnumerable<T> items)
        {
            foreach (var item in items)
                Items.Add(item);
        }

        /// <summary>
        /// The chip shows its label, or its icon when it has no label.
        /// </summary>
        public string Label { get; set; }

        public FontIconViewModel CategoryIcon { get; set; }

        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
        bool _isSelected;

        public event EventHandler OnSelected;

        public ICommand SelectedCommand => _selectedCommand ?? (_selectedCommand = new Command(ExecuteSelected));
        ICommand _selectedCommand;

        public void ExecuteSelected()
        {
            OnSelected?.Invoke(this, EventArgs.Empty);
        }
    }
}
