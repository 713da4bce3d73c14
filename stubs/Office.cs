// Stand-ins for Aspose.Words, Aspose.Cells, Aspose.Slides and Aspose.Diagram: each hands the
// document to LibreOffice (soffice, from Debian's packages), which turns it into PDF.
using System.IO;

namespace Stubs
{
    /// <summary>
    /// Holds a document's bytes until Save hands them to soffice. The extension only picks the
    /// LibreOffice application: the real format is read from the content.
    /// </summary>
    public abstract class OfficeDocument
    {
        private readonly byte[] content;
        private readonly string extension;

        protected OfficeDocument(Stream stream, string extension)
        {
            content = ExternalTool.ReadAll(stream);
            this.extension = extension;
        }

        protected void SaveAsPdf(Stream output)
        {
            // A profile folder of each call's own lets conversions run side by side.
            var pdf = ExternalTool.ConvertToPdf(content, extension, "soffice", (folder, source, target) => new[] {
                "--headless", "--norestore", "-env:UserInstallation=file://" + folder + "/profile",
                "--convert-to", "pdf", "--outdir", folder, source,
            });
            output.Write(pdf);
        }
    }
}

namespace Aspose.Words
{
    public class Document : Stubs.OfficeDocument
    {
        public Document(Stream stream) : base(stream, ".doc")
        {
        }

        public void Save(Stream stream, SaveFormat format)
        {
            SaveAsPdf(stream);
        }
    }

    public enum SaveFormat
    {
        Pdf,
    }
}

namespace Aspose.Cells
{
    public class Workbook : Stubs.OfficeDocument
    {
        public Workbook(Stream stream) : base(stream, ".xls")
        {
        }

        public void Save(Stream stream, SaveFormat format)
        {
            SaveAsPdf(stream);
        }
    }

    public enum SaveFormat
    {
        Pdf,
    }
}

namespace Aspose.Slides
{
    public class Presentation : Stubs.OfficeDocument
    {
        public Presentation(Stream stream) : base(stream, ".ppt")
        {
        }

        public void Save(Stream stream, Export.SaveFormat format)
        {
            SaveAsPdf(stream);
        }
    }
}

namespace Aspose.Slides.Export
{
    public enum SaveFormat
    {
        Pdf,
    }
}

namespace Aspose.Diagram
{
    public class Diagram : Stubs.OfficeDocument
    {
        public Diagram(Stream stream) : base(stream, ".vsd")
        {
        }

        public void Save(Stream stream, SaveFileFormat format)
        {
            SaveAsPdf(stream);
        }
    }

    public enum SaveFileFormat
    {
        PDF,
    }
}
