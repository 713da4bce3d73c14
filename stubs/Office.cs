// Stand-ins for Aspose.Words, Aspose.Cells, Aspose.Slides and Aspose.Diagram: each hands the
// document to LibreOffice (soffice, from Debian's packages), which turns it into PDF.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Stubs
{
    /// <summary>
    /// Holds a document's bytes until Save hands them to soffice. The extension only picks the
    /// LibreOffice application: the real format is read from the content.
    /// </summary>
    public abstract class OfficeDocument
    {
        private readonly string extension;

        protected byte[] Content { get; private set; }

        protected OfficeDocument(Stream stream, string extension)
        {
            Content = ExternalTool.ReadAll(stream);
            this.extension = extension;
        }

        /// <summary>
        /// Hands the document to soffice, with the input filter given or else the one that
        /// LibreOffice picks.
        /// </summary>
        protected void SaveAsPdf(Stream output, string inputFilter = null)
        {
            // A profile folder of each call's own lets conversions run side by side.
            var pdf = ExternalTool.ConvertToPdf(Content, extension, "soffice", (folder, source, target) => {
                var arguments = new List<string> {
                    "--headless", "--norestore", "-env:UserInstallation=file://" + folder + "/profile",
                    "--convert-to", "pdf", "--outdir", folder,
                };
                if (inputFilter != null) {
                    arguments.Add("--infilter=" + inputFilter);
                }
                arguments.Add(source);
                return arguments;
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

        /// <summary>
        /// Content that begins with "&lt;" (after white space or a byte-order mark) is HTML and goes
        /// through Writer's HTML filter: LibreOffice's own route for HTML (Writer/Web) drops the
        /// first paragraph.
        /// </summary>
        public void Save(Stream stream, SaveFormat format)
        {
            var byteOrderMark = new byte[] { 0xEF, 0xBB, 0xBF };
            var isHtml = Content.SkipWhile(character => byteOrderMark.Contains(character) || char.IsWhiteSpace((char) character)).FirstOrDefault() == '<';
            SaveAsPdf(stream, isHtml ? "HTML (StarWriter)" : null);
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
