/*
 * Loads an SVG through the PDF library, with the page sized to the drawing. It then applies the
 * shared layout and metadata and zeroes the first page's margins so the drawing is not inset.
 */
using System.IO;
using Aspose.Pdf;

namespace Calbetro.DocumentConverter.Converters
{
    public sealed class SvgConverter : BaseConverter
    {
        internal SvgConverter() { }

        public override MemoryStream Convert(MemoryStream source, DocumentConverterConfiguration config)
        {
            // AdjustPageSize makes the page take the size of the SVG content.
            var loadOptions = new SvgLoadOptions() {
                ConversionEngine = SvgLoadOptions.ConversionEngines.CustomConversionEngine,
                AdjustPageSize = true
            };

            var pdfStream = new MemoryStream();

            using (var document = new Aspose.Pdf.Document(source, loadOptions)) {
                InitDocument(document, config);

                // Pages is indexed from 1. These run after InitDocument, so on the first page they
                // override its document-wide margins; other pages are left as they are.
                document.Pages[1].PageInfo.Margin.Top = 0;
                document.Pages[1].PageInfo.Margin.Left = 0;
                document.Pages[1].PageInfo.Margin.Bottom = 0;
                document.Pages[1].PageInfo.Margin.Right = 0;

                document.Optimize();
                document.Info.Title = config.Title;
                document.Info.Author = config.Author;
                document.Info.Subject = config.Subject;

                document.Save(pdfStream);
                pdfStream.Position = 0;
            }

            return pdfStream;
        }
    }
}
