/*
 * Popup page that shows a list of action-sheet items loaded from its compiled XAML, exposing the
 * items and a selection command as properties for that markup to bind to.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using WeldeRio.Models;
using FFImageLoading.Svg.Forms;
using Color = Xamarin.Forms.Color;

namespace WeldeRio.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilePickerActionSheet : PopupPage
    {

        ObservableCollection<ActionSheetModel> _displayActionSheetModels;
        public ObservableCollection<ActionSheetModel> DisplayActionSheetModels
        {
            get { return _displayActionSheetModels; }
            set
            {
                // Reassigning the same collection instance is ignored, so no change event fires.
                if (_displayActionSheetModels == value)
                    return;
                _displayActionSheetModels = value;
                // A null property name tells listeners that every property may have changed, not
                // just this one.
                OnPropertyChanged(null);
            }
        }


        public FilePickerActionSheet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Plain auto-property, so assigning it raises no change notification.
        /// </summary>
        public Command SelectedCommand { get; set; }
    }
}
