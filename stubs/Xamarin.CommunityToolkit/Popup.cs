// Stand-in for Xamarin.CommunityToolkit's popups (Xamarin.CommunityToolkit.UI.Views.Popup and
// Xamarin.CommunityToolkit.Extensions.ShowPopupAsync). Nothing is drawn: a shown popup is listed
// in Popup.Open until Dismiss(result), and ShowPopupAsync returns that result.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Extensions")]

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class Popup : ContentView
    {
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(nameof(Size), typeof(Size), typeof(Popup), default(Size));
        /// <summary>
        /// The stored value is never acted on here, because with nothing drawn no outside tap can
        /// dismiss the popup.
        /// </summary>
        public static readonly BindableProperty IsLightDismissEnabledProperty = BindableProperty.Create(nameof(IsLightDismissEnabled), typeof(bool), typeof(Popup), true);

        TaskCompletionSource<object> _result = new TaskCompletionSource<object>();

        // The popups shown and not yet dismissed, the latest last.
        public static List<Popup> Open { get; } = new List<Popup>();

        [TypeConverter(typeof(SizeConverter))]
        public Size Size
        {
            get => (Size)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public bool IsLightDismissEnabled
        {
            get => (bool)GetValue(IsLightDismissEnabledProperty);
            set => SetValue(IsLightDismissEnabledProperty, value);
        }

        public void Dismiss(object result)
        {
            Open.Remove(this);
            _result.TrySetResult(result);
        }

        internal Task<object> Show()
        {
            _result = new TaskCompletionSource<object>();
            Open.Add(this);
            return _result.Task;
        }
    }

    // "width,height" (or one number for both) in XAML.
    [Xamarin.Forms.Xaml.TypeConversion(typeof(Size))]
    public class SizeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var parts = (value ?? "").Split(',');
            var width = double.Parse(parts[0].Trim(), System.Globalization.CultureInfo.InvariantCulture);
            var height = parts.Length > 1 ? double.Parse(parts[1].Trim(), System.Globalization.CultureInfo.InvariantCulture) : width;
            return new Size(width, height);
        }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigationExtensions
    {
        /// <summary>
        /// Nothing is rendered and the navigation argument is ignored, unlike the toolkit, which
        /// shows the popup on screen; the task completes only when Dismiss is called.
        /// </summary>
        public static Task<object> ShowPopupAsync(this INavigation navigation, Popup popup) => popup.Show();
    }
}
