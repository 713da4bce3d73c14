/*
 * Loads a presentation, template or slide show and saves it as PDF through the slides library; the
 * configuration is not read.
 */
using System.IO;
using Aspose.Slides;
using Aspose.Slides.Export;

namespace Calbetro.DocumentConverter.Converters
{
    public sealed class SlideConverter : BaseConverter
    {
        internal SlideConverter() { }

        public override MemoryStream Convert(MemoryStream source, DocumentConverterConfiguration config)
        {
            var presentation = new Presentation(source);
            var pdfStream = new MemoryStream();

            presentation.Save(pdfStream, SaveFormat.Pdf);
            // Rewinds so the caller reads the PDF from its first byte.
            pdfStream.Position = 0;

            return pdfStream;
        }
    }
}
