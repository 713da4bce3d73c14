/*
 * Loads an XPS document into the PDF library, optimizes it, sets its metadata and saves it.
 * InitDocument is not called, so page size, margins and orientation stay as the XPS defines them.
 */
using System.IO;
using Aspose.Pdf;

namespace Calbetro.DocumentConverter.Converters
{
    public sealed class XpsConverter : BaseConverter
    {
        internal XpsConverter() { }

        public override MemoryStream Convert(MemoryStream source, DocumentConverterConfiguration config)
        {
            var loadOptions = new XpsLoadOptions();
            var pdfStream = new MemoryStream();

            using (var document = new Aspose.Pdf.Document(source, loadOptions)) {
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
