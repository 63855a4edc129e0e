// Stand-in for ZoomAndPan's ZoomAndPanControl (compile-only): the members the client's image cropper
// (ucImageCropper) uses. The content scale and offsets are held; nothing is rendered here.
using System.Windows.Controls;

namespace ZoomAndPan
{
    public class ZoomAndPanControl : ContentControl
    {
        public double ContentScale { get; set; } = 1.0;
        public double ContentOffsetX { get; set; }
        public double ContentOffsetY { get; set; }
    }
}
