// Stand-in for GeckoFX's ImageCreator (a snapshot of the page drawn by the engine). Nothing is
// rendered here: it returns a blank PNG of the requested area's size.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gecko
{
    public class ImageCreator
    {
        private readonly GeckoWebBrowser fBrowser;

        public ImageCreator(GeckoWebBrowser browser)
        {
            fBrowser = browser;
        }

        public byte[] CanvasGetPngImage(uint xOffset, uint yOffset, uint width, uint height)
        {
            using (var image = new Bitmap((int)width, (int)height))
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
