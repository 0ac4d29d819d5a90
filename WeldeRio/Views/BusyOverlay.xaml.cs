/*
 * A popup page whose content is defined entirely in its compiled XAML.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusyOverlay : PopupPage
    {
        public BusyOverlay()
        {
            // Loads the XAML-declared content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
