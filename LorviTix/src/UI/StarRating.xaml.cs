/*
 * A five-star rating control whose tap handlers set Rating, and each change to Rating redraws the
 * filled star images. The filled stars are refreshed after the XAML is loaded and again whenever
 * the binding context changes. When a positive rating is present and the context is a
 * ViewModelBase, the submit button switches to its localized update label.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StarRating : Grid
    {
        public StarRating()
        {

            InitializeComponent();
            // Must follow InitializeComponent, since UpdateStars reads the star elements it
            // creates.
            Initialize();
        }

        public static readonly BindableProperty RatingProperty = BindableProperty.Create("Rating", typeof(int), typeof(StarRating), null, BindingMode.OneWay, null, null, null, null, null);

        public int Rating
        {
            get
            {
                return (int)GetValue(RatingProperty);
            }
            set
            {
                // Tapping the already selected star returns here, so no refresh or notification
                // occurs.
                if (Rating == value)
                {
                    return;
                }
                SetValue(RatingProperty, value);
                UpdateStars();
                this.OnPropertyChanged("Rating");
            }
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Redraws the stars from whatever Rating holds once the new context is in place.
            UpdateStars();

            if (Rating > 0)
            {
                if (BindingContext is ViewModelBase model)
                {
                    submitButton.Text = model.Localizer.ButtonLabelRatingUpdate;
                }
            }
        }

        public void Initialize()
        {
            UpdateStars();
        }

        public void Star1_Tapped(object sender, EventArgs e)
        {
            Rating = 1;
        }

        public void Star2_Tapped(object sender, EventArgs e)
        {
            Rating = 2;
        }

        public void Star3_Tapped(object sender, EventArgs e)
        {
            Rating = 3;
        }

        public void Star4_Tapped(object sender, EventArgs e)
        {
            Rating = 4;
        }

        public void Star5_Tapped(object sender, EventArgs e)
        {
            Rating = 5;
        }

        private void UpdateStars()
        {
            // Each filled star shows when Rating reaches its position; for Rating 3, stars 1–3
            // show and 4–5 are hidden.
            starFull1.IsVisible = Rating >= 1;
            starFull2.IsVisible = Rating >= 2;
            starFull3.IsVisible = Rating >= 3;
            starFull4.IsVisible = Rating >= 4;
            starFull5.IsVisible = Rating >= 5;

        }

    }
}
