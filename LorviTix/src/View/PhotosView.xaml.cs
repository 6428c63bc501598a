/*
 * Lays out a page's photos as a three-column grid of tiles plus a matching full-screen photo
 * browser, and rebuilds both each time the bound PhotosViewModel reports a data update. LoadImages
 * fills the grid children and the browser's photo list in one loop, so a tile's child index is
 * also its browser index.
 */
using System;
using LorviTix.UI;
using LorviTix.ViewModel;
using Stormlion.PhotoBrowser;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorviTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PhotosView : EventPageViewBase
	{
		private PhotoBrowser _photoBrowser;
		private bool _registeredForDataUpdate;
		private const int NUMBER_OF_COLUMNS = 3;

		public PhotosView () => InitializeComponent ();

		protected void Photo_Tapped (object sender, EventArgs e)
		{
			var image = sender as Image;
			_photoBrowser.StartIndex = photoGrid.Children.IndexOf (image);
			_photoBrowser.Show ();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The flag stops later appearances from adding the handler again, which would reload
			// the images once per extra subscription.
			if (!_registeredForDataUpdate)
			{
				(BindingContext as PhotosViewModel).OnDataUpdateComplete += PhotosViewModel_OnDataUpdateComplete;
				_registeredForDataUpdate = true;
			}
		}

		private void PhotosViewModel_OnDataUpdateComplete(object sender, EventArgs e)
		{
			LoadImages();
		}
		
		private void LoadImages()
		{
			var viewModel = BindingContext as PhotosViewModel;
			photoGrid.Children.Clear();
			if (_photoBrowser == null)
			{
				// The browser is created once and then reused, so its action callback keeps the
				// view model from the first load.
				_photoBrowser = new PhotoBrowser
				{
					Photos = new System.Collections.Generic.List<Photo>(),
					ActionButtonPressed = async (index) =>
					{
                        await viewModel.ShowEllipsisMenu(index);
					}
				};
			}
			
			var count = 0;
			_photoBrowser.Photos.Clear();
			foreach(var photo in viewModel.Photos)
			{
				var photoView = new PhotoDetailView
				{
					BindingContext = photo
				};

				photoView.GestureRecognizers.Add(new TapGestureRecognizer
				{
					Command = viewModel.PhotoTappedCommand,
					CommandParameter = photo,
					BindingContext = viewModel
				});

				photoGrid.Children.Add(photoView);
				// For example, the fifth photo (count 4) goes to row 1, column 1.
				Grid.SetRow(photoView, count / NUMBER_OF_COLUMNS);
				Grid.SetColumn(photoView, count % NUMBER_OF_COLUMNS);

                _photoBrowser.Photos.Add(new Photo
                {
					URL = photo.PhotoUrl,
					Title = ""
                });

				count++;
			}

			photoGrid.ColumnDefinitions.Clear ();
			for (var i = 0; i < NUMBER_OF_COLUMNS; i++) {
				photoGrid.ColumnDefinitions.Add (new ColumnDefinition () { Width = GridLength.Star });
			}
			photoGrid.RowDefinitions.Clear ();
			// Ceiling division: 7 photos give (7+2)/3 = 3 rows, and no photos give none; each row
			// is as tall as a column is wide, so the tiles come out square.
			for (var i = 0; i < (count + NUMBER_OF_COLUMNS - 1) / NUMBER_OF_COLUMNS; i++) {
				photoGrid.RowDefinitions.Add (new RowDefinition () { Height = new GridLength (App.ScreenWidth / NUMBER_OF_COLUMNS) });
			}
			viewModel.PhotoBrowser = _photoBrowser;
		}
	}
}
