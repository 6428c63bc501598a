/*
 * Presents a conference post for display: its text goes through Localizer.GetLocalizedString, and
 * its display date is exposed as the timestamp.
 */
using System;
using LorviTix.Model;

namespace LorviTix.ViewModel
{
    public class ConferencePostViewModel : ViewModelBase
    {
        private ConferencePostModel _model;
        public ConferencePostViewModel(ConferencePostModel model)
        {
            _model = model;
        }
        public string Text
        {
            get 
            { 
                return Localizer.GetLocalizedString(_model.Text);
            }
        }
        public DateTime TimeStamp
        {
            get
            { 
                return _model.DisplayDate;
            }
        }
    }
}
