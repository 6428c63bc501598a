/*
 * Hides two XAML-defined elements, questionCardOpen and answerCard, at construction, then shows or
 * hides both together each time QuestionTapped runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FaqCard : StackLayout
    {
		private bool _answerVisible = false;

		public FaqCard ()
		{
			InitializeComponent();


			questionCardOpen.IsVisible = _answerVisible;
			answerCard.IsVisible = _answerVisible;
		}
		
		private void QuestionTapped(object sender,EventArgs e)
		{
			// Both elements read this one flag, so they stay in step.
			_answerVisible = !_answerVisible;
			questionCardOpen.IsVisible = _answerVisible;
			answerCard.IsVisible = _answerVisible;
		}
	}
}
