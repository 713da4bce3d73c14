/*
 * Turns a raster image into a one-page PDF. PrepareImage fits the image to the box inside the
 * margins, downsamples it to the configured resolution when it is larger, optionally grays it, and
 * re-encodes it as JPEG. Convert then places that JPEG on a page laid out by InitDocument, at the
 * scale PrepareImage returned. Finally it compresses the document, sets its metadata and saves it.
 */
using System;
using System.IO;
using Aspose.Imaging;
using Aspose.Imaging.FileFormats.Jpeg;
using Aspose.Imaging.ImageOptions;
using Aspose.Pdf;
using Document = Aspose.Pdf.Document;
using Image = Aspose.Imaging.Image;

namespace Calbetro.DocumentConverter.Converters
{
    public sealed class PdfConverter : BaseConverter
    {
        internal PdfConverter() { }

        public override MemoryStream Convert(MemoryStream source, DocumentConverterConfiguration config)
        {
            var pdfStream = new MemoryStream();

            using (var document = new Document()) {
                // Runs before Pages.Add so the layout is already set on the document when the page
                // is created.
                InitDocument(document, config);

                var page = document.Pages.Add();
                double scale;
                // The caller's stream is replaced by the JPEG stream, and scale fits that JPEG's
                // pixel size into the page box.
                source = PrepareImage(source, config, out scale);
                // The page already has the configured margins from InitDocument, and the scale is
                // worked out for the box inside them, so the image adds no margin of its own.
                var image = new Aspose.Pdf.Image {
                    ImageStream = source,
                    ImageScale = scale,
                    Margin = new MarginInfo(0, 0, 0, 0)
                };

                page.Paragraphs.Add(image);

                // Images are recompressed here at quality 65, even though PrepareImage wrote the
                // JPEG at quality 100.
                var optimizationOptions = new Document.OptimizationOptions {
                    AllowReusePageContent = false,
                    CompressImages = true,
                    ImageQuality = 65,
                    RemoveUnusedObjects = true,
                    RemoveUnusedStreams = true,
                    UnembedFonts = false,
                };

                document.OptimizeResources(optimizationOptions);
                document.Optimize();
                document.Info.Title = config.Title;
                document.Info.Author = config.Author;
                document.Info.Subject = config.Subject;

                // The output stream is created outside the using block, so it stays usable after
                // the document is disposed.
                document.Save(pdfStream);
                pdfStream.Position = 0;
            }

            return pdfStream;
        }

        private MemoryStream PrepareImage(MemoryStream source, DocumentConverterConfiguration config, out double scale)
        {
            var margin = config.Margin;

            // A margin wider than the page makes this negative, which in turn makes the scales
            // negative. A landscape page has its width and height swapped.
            var pageWidth = (config.IsLandscape ? config.PageSize.Height : config.PageSize.Width) - margin.Left - margin.Right;
            var pageHeight = (config.IsLandscape ? config.PageSize.Width : config.PageSize.Height) - margin.Top - margin.Bottom;

            var imageStream = new MemoryStream();

            using (var image = Image.Load(source)) {

                // Page units are compared with pixels, and the scale never rises above 1, so a
                // small image is placed unscaled. For example, on A4 portrait the box is about 545
                // by 812. A 2000 by 1000 image gives min(545/2000, 812/1000), about 0.27.
                var scaleX = pageWidth < image.Width ? pageWidth / image.Width : 1;
                var scaleY = pageHeight < image.Height ? pageHeight / image.Height : 1;

                scale = Math.Min(scaleX, scaleY);

                //Image size on page in px
                var imageHeightPx = pageHeight*config.Ppi/72.0;
                var imageWidthPx = pageWidth*config.Ppi/72.0;

                var scaleXImage = imageWidthPx < image.Width ? imageWidthPx/image.Width : 1;
                var scaleYImage = imageHeightPx < image.Height ? imageHeightPx/image.Height : 1;

                var scaleImage = Math.Min(scaleXImage, scaleYImage);

                if (scaleImage < 1) {
                    var width = (int) (image.Width*scaleImage);
                    var height = (int) (image.Height*scaleImage);
                    image.Resize(width, height, ResizeType.LanczosResample);

                    // The page scale is recomputed from the new, truncated pixel size. In the 8000
                    // by 4000 example this gives min(545/4541, 812/2270), about 0.12.
                    scaleX = pageWidth < width ? pageWidth / width : 1;
                    scaleY = pageHeight < height ? pageHeight / height : 1;

                    scale = Math.Min(scaleX, scaleY);
                }

                // Grayscale is a RasterImage operation, hence the cast.
                if (config.IsGrayscale) {
                    ((RasterImage) image).Grayscale();
                }

                // The JPEG's color mode matches the grayscale step, and Ppi is written as its
                // resolution.
                var jpegOptions = new JpegOptions {
                    ColorType = config.IsGrayscale ? JpegCompressionColorMode.Grayscale : JpegCompressionColorMode.Rgb,
                    Quality = 100,
                    ResolutionSettings = new ResolutionSetting(config.Ppi, config.Ppi),
                };

                image.Save(imageStream, jpegOptions);
            }

            // Rewinds so the PDF image reads from the start.
            imageStream.Position = 0;
            return imageStream;
        }
    }
}
