/*
 * Holds the settings a conversion can read: page size and margins, image resolution, orientation,
 * grayscale and PDF metadata. A new DocumentConverterConfiguration starts from the PDF library's
 * A4 size, so callers set only what differs. Only the converters that build their PDF through the
 * PDF library read the layout and metadata. Only the image path reads Ppi and IsGrayscale. The
 * other converters ignore the configuration entirely.
 */
using Aspose.Pdf;

namespace Calbetro.DocumentConverter
{
    public class DocumentPageSize
    {
        public double Height { get; set; }
        public double Width { get; set; }

        public DocumentPageSize()
        {
        }

        /// <summary>
        /// Height comes first, then width, which is the reverse of the usual width-by-height order.
        /// </summary>
        public DocumentPageSize(double height, double width)
        {
            Height = height;
            Width = width;
        }
    }

    public class DocumentMargin
    {
        public double Top { get; set; }
        public double Bottom { get; set; }
        public double Left { get; set; }
        public double Right { get; set; }

        public DocumentMargin()
        {
        }

        /// <summary>
        /// Arguments run clockwise from the top (top, right, bottom, left), not in the order the
        /// properties are declared.
        /// </summary>
        public DocumentMargin(double top, double right, double bottom, double left)
        {
            Top = top;
            Right = right;
            Bottom = bottom;
            Left = left;
        }
    }

    public class DocumentConverterConfiguration
    {
        public string Title { get; set; }
        public string Author { get; set; }
        public string Subject { get; set; }
        public int Ppi { get; set; }
        public bool IsLandscape { get; set; }
        public bool IsGrayscale { get; set; }

        public DocumentPageSize PageSize { get; set; }
        public DocumentMargin Margin { get; set; }

        public DocumentConverterConfiguration()
        {
            // PdfConverter uses this both as the target resolution for resizing images and as the
            // rate for turning page units into pixels, at 72 units per inch.
            Ppi = 600;
            IsLandscape = false;
            IsGrayscale = false;

            var pageSize = Aspose.Pdf.PageSize.A4;
            PageSize = new DocumentPageSize(pageSize.Height, pageSize.Width);
            // That is 15 at top and bottom and 25 at left and right, in the same units as the page
            // size.
            Margin = new DocumentMargin(15, 25, 15, 25);
            Title = "Document";
            Author = "Calbetro Document Converter";
            Subject = "Document";
        }
    }
}
