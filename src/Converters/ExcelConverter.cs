/*
 * Loads a workbook, CSV included, and saves it as PDF through the spreadsheet library, without
 * reading the configuration.
 */
using System.IO;
using Aspose.Cells;

namespace Calbetro.DocumentConverter.Converters
{
    public sealed class ExcelConverter : BaseConverter
    {
        internal ExcelConverter() { }

        public override MemoryStream Convert(MemoryStream source, DocumentConverterConfiguration config)
        {
            var workbook = new Workbook(source);
            var pdfStream = new MemoryStream();

            workbook.Save(pdfStream, SaveFormat.Pdf);
            // Rewinds so the caller reads from the start.
            pdfStream.Position = 0;

            return pdfStream;
        }
    }
}
