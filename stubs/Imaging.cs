// Stand-in for Aspose.Imaging: hands decoding, resampling, the grey conversion and JPEG encoding
// to SkiaSharp.
using System;
using System.IO;
using Aspose.Imaging.FileFormats.Jpeg;
using Aspose.Imaging.ImageOptions;
using SkiaSharp;

namespace Aspose.Imaging
{
    public abstract class Image : IDisposable
    {
        protected SKBitmap Bitmap;

        public int Width
        {
            get { return Bitmap.Width; }
        }

        public int Height
        {
            get { return Bitmap.Height; }
        }

        /// <summary>
        /// Decodes BMP, PNG and JPEG. Data that is no image throws.
        /// </summary>
        public static Image Load(Stream stream)
        {
            var bitmap = SKBitmap.Decode(stream) ?? throw new ArgumentException("The data is no image that can be read.");
            return new RasterImage { Bitmap = bitmap };
        }

        /// <summary>
        /// Resamples with Skia's cubic resampler: Skia has no Lanczos.
        /// </summary>
        public void Resize(int width, int height, ResizeType type)
        {
            var resized = Bitmap.Resize(new SKImageInfo(width, height, Bitmap.ColorType, Bitmap.AlphaType), new SKSamplingOptions(SKCubicResampler.CatmullRom));
            Bitmap.Dispose();
            Bitmap = resized;
        }

        /// <summary>
        /// Writes a JPEG at the options' quality, with one channel when the colour type is
        /// Grayscale.
        /// </summary>
        public void Save(Stream stream, JpegOptions options)
        {
            if (options.ColorType == JpegCompressionColorMode.Grayscale) {
                ((RasterImage) this).Grayscale();
            }
            Bitmap.Encode(stream, SKEncodedImageFormat.Jpeg, options.Quality);
        }

        public void Dispose()
        {
            Bitmap.Dispose();
        }
    }

    public class RasterImage : Image
    {
        public void Grayscale()
        {
            if (Bitmap.ColorType != SKColorType.Gray8) {
                var grey = Bitmap.Copy(SKColorType.Gray8);
                Bitmap.Dispose();
                Bitmap = grey;
            }
        }
    }

    public enum ResizeType
    {
        LanczosResample,
    }

    public class ResolutionSetting
    {
        public double HorizontalResolution { get; private set; }
        public double VerticalResolution { get; private set; }

        public ResolutionSetting(double horizontalResolution, double verticalResolution)
        {
            HorizontalResolution = horizontalResolution;
            VerticalResolution = verticalResolution;
        }
    }
}

namespace Aspose.Imaging.ImageOptions
{
    public class JpegOptions
    {
        public JpegCompressionColorMode ColorType { get; set; }
        public int Quality { get; set; }
        /// <summary>
        /// Kept as given.
        /// </summary>
        public ResolutionSetting ResolutionSettings { get; set; }
    }
}

namespace Aspose.Imaging.FileFormats.Jpeg
{
    public enum JpegCompressionColorMode
    {
        Grayscale,
        Rgb,
    }
}
