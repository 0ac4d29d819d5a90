using Xamarin.Forms;

namespace WeldeRio.Controls
{
    /// <summary>
    /// An Entry the platform renderers draw without its underline or border.
    /// </summary>
    public class BorderlessEntry : Entry
    {
    }
}
