// Stand-in for FFImageLoading.Svg.Forms (SvgCachedImage, a CachedImage that draws SVG files).
// A plain CachedImage: the source is kept and not rendered.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }
}
