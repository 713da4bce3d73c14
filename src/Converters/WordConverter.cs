/*
 * Loads a Word, RTF or HTML document and saves it as PDF through the word-processing library; the
 * configuration is not read.
 */
using System.IO;
using Aspose.Words;

namespace Calbetro.DocumentConverter.Converters
{
    public sealed class WordConverter : BaseConverter
    {
        internal WordConverter() { }

        public override MemoryStream Convert(MemoryStream source, DocumentConverterConfiguration config)
        {
            var document = new Document(source);
            var pdfStream = new MemoryStream();

            document.Save(pdfStream, SaveFormat.Pdf);
            // Rewinds so the caller reads the PDF from its first byte.
            pdfStream.Position = 0;
            return pdfStream;
        }
    }
}
