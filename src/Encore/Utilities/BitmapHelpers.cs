using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Encore.Utilities
{
    /// <summary>
    /// Helpers to use System.Drawing bitmaps in WPF.
    /// </summary>
    public static class BitmapHelpers
    {
        /// <summary>
        /// Converts a bitmap to a WPF BitmapSource.
        /// </summary>
        /// <param name="bitmap">The bitmap to convert.</param>
        /// <returns>The same image as a BitmapSource.</returns>
        public static BitmapSource ToBitmapSource(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                // Save leaves the stream at its end, so rewind it or the decoder would read
                // nothing.
                stream.Position = 0;

                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes during EndInit, so the image outlives the stream that the using
                // block disposes.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
