/*
 * Presents one FAQ entry with a localized question and answer and takes part in list search and
 * sorting. Ordering uses the model's SortOrder, and both group labels are empty strings, so FAQ
 * items supply no group heading text.
 */
namespace LorviTix.ViewModel
{
    using System;
    using LorviTix.Model;

    public class FaqItemViewModel : ViewModelBase, ISearchableViewModel, ISortableViewModel, IGroupableViewModel
    {
        #region Constructors

        public FaqItemViewModel(FaqItemModel model)
            : base()
        {
            // The model is stored without a null check, and every property dereferences it, so a
            // null model throws on the first property read.
            _model = model;
        }

        #endregion

        #region Object Properties

        public string Question => Localizer.GetLocalizedString(_model.Question);

        public string Answer => Localizer.GetLocalizedString(_model.Answer);

        public string GroupLabel => string.Empty;

        public string GroupSubLabel => string.Empty;

        public object SortKey => _model.SortOrder;

        #endregion

        #region Private Members

        private FaqItemModel _model;
        private bool _isLoadMoreButton;
        #endregion

        #region Public Methods

        public bool IsSearchMatch(string searchString)
        {
            // Matching is case-insensitive containment on the localized question and answer:
            // "PARK" matches an answer reading "Parking is free". A null or blank search string
            // matches every item.
            string upperSearchString = searchString?.ToUpperInvariant();

            if (string.IsNullOrWhiteSpace(upperSearchString) ||
                (!string.IsNullOrWhiteSpace(Question) && Question.ToUpperInvariant().Contains(upperSearchString)) ||
                (!string.IsNullOrWhiteSpace(Answer) && Answer.ToUpperInvariant().Contains(upperSearchString)))
                return true;

            return false;
        }

        #endregion



        public bool IsLoadMoreButton
        {
            get { return _isLoadMoreButton; }
            set
            {
                // Equal values return early, so no PropertyChanged is raised for a no-op
                // assignment.
                if (_isLoadMoreButton == value)
                    return;

                _isLoadMoreButton = value;
                RaisePropertyChanged(nameof(IsLoadMoreButton));
            }
        }

    }
}
