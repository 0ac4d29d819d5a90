/*
 * Gives a fixed 300 by 300 size for small popups.
 */
using Xamarin.Forms;

namespace WeldeRio.Controls
{
    public static class PopupSize
    {
        public static Size Small => new Size(300, 300);
    }
}
