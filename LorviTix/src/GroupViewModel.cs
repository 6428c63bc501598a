/*
 * An ObservableCollection that forms one labeled group of items for grouped lists, with a static
 * helper that files each item into the group matching its labels.
 */
using LorviTix.ViewModel;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace LorviTix
{
    public class GroupViewModel<T> : ObservableCollection<T> where T : IGroupableViewModel
    {
        private string _groupLabel;
        private string _groupSubLabel;

        /// <summary>
        /// Change notification lets a bound group header update when the label changes.
        /// </summary>
        public string GroupLabel
        {
            get { return _groupLabel; }
            set
            {
                if (_groupLabel == value)
                    return;
                _groupLabel = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(GroupLabel)));
            }
        }

        public string GroupSubLabel
        {
            get { return _groupSubLabel; }
            set
            {
                if (_groupSubLabel == value)
                    return;
                _groupSubLabel = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(GroupSubLabel)));
            }
        }

        /// <summary>
        /// Theme values are read from the current event view model on every access, not stored per
        /// group.
        /// </summary>
        public EventColorViewModel Color => EventViewModel.Current.EventColor;
        public EventFontViewModel Font => EventViewModel.Current.EventFont;
        public EventIconViewModel Icon => EventViewModel.Current.EventIcon;

        /// <summary>
        /// Matches on both label and sub-label with ordinary string equality; the first match gets
        /// the item, else a new group is appended. Items labeled (A,x), (B,x), (A,x) give two
        /// groups in first-seen order, with A holding two items. Each call scans the groups
        /// linearly.
        /// </summary>
        public static void AddItem(Collection<GroupViewModel<T>> enumerable, T item)
        {
            var group = enumerable.Where(p => p.GroupLabel == item.GroupLabel && p.GroupSubLabel == item.GroupSubLabel).FirstOrDefault();
            if (group != null)
            {
                group.Add(item);
                return;
            }
            group = new GroupViewModel<T>() { GroupLabel = item.GroupLabel, GroupSubLabel = item.GroupSubLabel };
            group.Add(item);
            enumerable.Add(group);
        }
    }
}
