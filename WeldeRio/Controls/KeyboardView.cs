using Xamarin.Forms;

namespace WeldeRio.Controls
{
    /// <summary>
    /// A Grid the platform renderers lift above the on-screen keyboard while it is shown.
    /// </summary>
    public class KeyboardView : Grid
    {
    }
}
