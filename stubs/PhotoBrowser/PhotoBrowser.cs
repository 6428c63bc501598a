// Replacement for Stormlion.PhotoBrowser (not served): the full-screen viewer prints the photo it
// shows, and its action button is pressed by the driver.
using System;
using System.Collections.Generic;
using Headless;

namespace Stormlion.PhotoBrowser
{
    public class Photo
    {
        public string URL { get; set; }

        public string Title { get; set; }
    }

    public class PhotoBrowser
    {
        /// <summary>The viewer on the screen, if any.</summary>
        public static PhotoBrowser Open { get; private set; }

        public List<Photo> Photos { get; set; }

        public int StartIndex { get; set; }

        public Action<int> ActionButtonPressed { get; set; }

        /// <summary>Which photo the viewer shows.</summary>
        public int Index { get; private set; }

        public void Show()
        {
            Open = this;
            Index = StartIndex;
            var photo = Photos[Index];
            Driver.Show($"[photo viewer] {Index + 1}/{Photos.Count} {photo.Title} {photo.URL}");
        }

        public static void Close()
        {
            if (Open != null)
                Driver.Show("[photo viewer] closed");
            Open = null;
        }

        /// <summary>The driver presses the viewer's action button on the photo it shows.</summary>
        public void PressActionButton() => ActionButtonPressed?.Invoke(Index);
    }
}
