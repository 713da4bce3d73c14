/*
 * Loads a project file and saves it as PDF through the project library; the configuration is not
 * read.
 */
using System.IO;
using Aspose.Tasks;
using Aspose.Tasks.Saving;

namespace Calbetro.DocumentConverter.Converters
{
    public sealed class TaskConverter : BaseConverter
    {
        internal TaskConverter() { }

        public override MemoryStream Convert(MemoryStream source, DocumentConverterConfiguration config)
        {
            var project = new Project(source);
            var pdfStream = new MemoryStream();

            project.Save(pdfStream, SaveFileFormat.PDF);
            // Rewinds so the caller reads the PDF from its first byte.
            pdfStream.Position = 0;

            return pdfStream;
        }
    }
}
