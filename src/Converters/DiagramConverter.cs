/*
 * Loads a diagram from the source stream and saves it as PDF through the diagram library. The
 * configuration is not read, so layout and metadata come from the library.
 */
using System.IO;
using Aspose.Diagram;

namespace Calbetro.DocumentConverter.Converters
{
    public sealed class DiagramConverter : BaseConverter
    {
        internal DiagramConverter() { }

        public override MemoryStream Convert(MemoryStream source, DocumentConverterConfiguration config)
        {
            var diagram = new Aspose.Diagram.Diagram(source);
            var pdfStream = new MemoryStream();

            diagram.Save(pdfStream, SaveFileFormat.PDF);
            // Rewinds so the caller reads the PDF from its first byte.
            pdfStream.Position = 0;
            return pdfStream;
        }
    }
}
