using Xamarin.Forms;

namespace Clock.Controls
{
    /// <summary>
    /// The progress overlay a page lays over its content in an AbsoluteLayout: hidden until the
    /// page shows it, then a running ActivityIndicator over the whole page.
    /// </summary>
    public class PopupProgressBarCtl : ContentView
    {
        public PopupProgressBarCtl()
        {
            IsVisible = false;
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.4);
            AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.All);
            Content = new ActivityIndicator
            {
                IsRunning = true,
                Color = Color.Orange,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
