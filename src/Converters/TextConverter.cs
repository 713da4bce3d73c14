/*
 * Reads the entire source as text and places it as a single text fragment on one page laid out by
 * InitDocument. It then sets the metadata and saves the PDF.
 */
using System.IO;
using Aspose.Pdf;
using Aspose.Pdf.Text;

namespace Calbetro.DocumentConverter.Converters
{
    public sealed class TextConverter : BaseConverter
    {
        internal TextConverter() { }

        public override MemoryStream Convert(MemoryStream source, DocumentConverterConfiguration config)
        {
            var pdfStream = new MemoryStream();

            using (var document = new Document()) {
                InitDocument(document, config);

                var page = document.Pages.Add();
                // StreamReader uses a byte-order mark when one is present and otherwise reads the
                // bytes as UTF-8.
                var streamReader = new StreamReader(source);
                var textFragment = new TextFragment(streamReader.ReadToEnd());
                page.Paragraphs.Add(textFragment);

                document.Optimize();
                document.Info.Title = config.Title;
                document.Info.Author = config.Author;
                document.Info.Subject = config.Subject;

                document.Save(pdfStream);
                // Rewinds so the caller reads from the start.
                pdfStream.Position = 0;
            }

            return pdfStream;
        }
    }
}
