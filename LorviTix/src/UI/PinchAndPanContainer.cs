using System;
using Xamarin.Forms;

namespace LorviTix.UI
{
    /// <summary>
    /// Lets its content be zoomed with two fingers (from 1 to 4 times) and moved with one while
    /// zoomed, never beyond its edges.
    /// </summary>
    public class PinchAndPanContainer : ContentView
    {
        const double MaxScale = 4;
        double _startX;
        double _startY;

        public PinchAndPanContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;
            if (e.Status == GestureStatus.Running)
            {
                Content.Scale = Math.Max(1, Math.Min(MaxScale, Content.Scale * e.Scale));
                Move(Content.TranslationX, Content.TranslationY);
            }
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (Content == null)
                return;
            if (e.StatusType == GestureStatus.Started)
            {
                _startX = Content.TranslationX;
                _startY = Content.TranslationY;
            }
            else if (e.StatusType == GestureStatus.Running)
                Move(_startX + e.TotalX, _startY + e.TotalY);
        }

        /// <summary>
        /// A zoomed content can move by at most the part of it that lies outside the container.
        /// </summary>
        void Move(double x, double y)
        {
            var maxX = Width * (Content.Scale - 1) / 2;
            var maxY = Height * (Content.Scale - 1) / 2;
            Content.TranslationX = Math.Max(-maxX, Math.Min(maxX, x));
            Content.TranslationY = Math.Max(-maxY, Math.Min(maxY, y));
        }
    }
}
