// Stand-in for Aspose.Pdf and Aspose.Pdf.Text: PdfPig's PdfDocumentBuilder writes the file, SkiaSharp
// reads and re-encodes the JPEG images, and rsvg-convert and xpstopdf (Debian's packages) turn SVG
// and XPS into the PDF pages that a loaded document holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stubs;
using SkiaSharp;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;

namespace Aspose.Pdf
{
    public class PageSize
    {
        public double Width { get; private set; }
        public double Height { get; private set; }

        public static PageSize A4
        {
            get { return new PageSize { Width = 595, Height = 842 }; }
        }
    }

    public class MarginInfo
    {
        public double Left { get; set; }
        public double Bottom { get; set; }
        public double Right { get; set; }
        public double Top { get; set; }

        public MarginInfo()
        {
        }

        public MarginInfo(double left, double bottom, double right, double top)
        {
            Left = left;
            Bottom = bottom;
            Right = right;
            Top = top;
        }
    }

    public class PageInfo
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public bool IsLandscape { get; set; }
        public MarginInfo Margin { get; set; } = new MarginInfo();

        internal PageInfo Copy()
        {
            return new PageInfo {
                Width = Width,
                Height = Height,
                IsLandscape = IsLandscape,
                Margin = new MarginInfo(Margin.Left, Margin.Bottom, Margin.Right, Margin.Top),
            };
        }
    }

    public class DocumentInfo
    {
        public string Title { get; set; }
        public string Author { get; set; }
        public string Subject { get; set; }
    }

    public enum PdfFormat
    {
        v_1_7,
    }

    public enum ConvertErrorAction
    {
        Delete,
    }

    public abstract class LoadOptions
    {
        internal abstract byte[] ToPdf(byte[] input);
    }

    public class SvgLoadOptions : LoadOptions
    {
        public enum ConversionEngines
        {
            CustomConversionEngine,
        }

        public ConversionEngines ConversionEngine { get; set; }
        /// <summary>
        /// rsvg-convert always sizes the page to the drawing.
        /// </summary>
        public bool AdjustPageSize { get; set; }

        internal override byte[] ToPdf(byte[] input)
        {
            return ExternalTool.ConvertToPdf(input, ".svg", "rsvg-convert", (folder, source, target) => new[] { "-f", "pdf", "-o", target, source });
        }
    }

    public class XpsLoadOptions : LoadOptions
    {
        internal override byte[] ToPdf(byte[] input)
        {
            return ExternalTool.ConvertToPdf(input, ".xps", "xpstopdf", (folder, source, target) => new[] { source, target });
        }
    }

    public class Page
    {
        public PageInfo PageInfo { get; set; }
        public List<BaseParagraph> Paragraphs { get; } = new List<BaseParagraph>();
        /// <summary>
        /// The number of the loaded PDF page that this page copies as it is, or 0 for a page that
        /// is laid out from its paragraphs.
        /// </summary>
        internal int LoadedNumber;
    }

    public class PageCollection
    {
        private readonly Document document;
        internal readonly List<Page> Items = new List<Page>();

        internal PageCollection(Document document)
        {
            this.document = document;
        }

        /// <summary>
        /// Numbered from 1.
        /// </summary>
        public Page this[int number]
        {
            get { return Items[number - 1]; }
        }

        /// <summary>
        /// The new page takes a copy of the document's PageInfo as it stands now.
        /// </summary>
        public Page Add()
        {
            var page = new Page { PageInfo = document.PageInfo.Copy() };
            Items.Add(page);
            return page;
        }
    }

    public class Document : IDisposable
    {
        private const string FontPath = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
        private readonly PdfDocument loaded;

        public PageInfo PageInfo { get; set; }
        public bool OptimizeSize { get; set; }
        public PageCollection Pages { get; private set; }
        public DocumentInfo Info { get; } = new DocumentInfo();

        public Document()
        {
            Pages = new PageCollection(this);
            PageInfo = new PageInfo { Width = PageSize.A4.Width, Height = PageSize.A4.Height, Margin = new MarginInfo(36, 36, 36, 36) };
        }

        /// <summary>
        /// Turns the SVG or XPS into PDF pages, each with its own size, that Save copies as they
        /// are.
        /// </summary>
        public Document(Stream stream, LoadOptions options) : this()
        {
            loaded = PdfDocument.Open(options.ToPdf(ExternalTool.ReadAll(stream)));
            foreach (var page in loaded.GetPages()) {
                Pages.Items.Add(new Page { PageInfo = new PageInfo { Width = page.Width, Height = page.Height }, LoadedNumber = page.Number });
            }
        }

        /// <summary>
        /// The documents made here hold no objects of an older PDF version, so there is nothing to
        /// convert.
        /// </summary>
        public bool Convert(Stream log, PdfFormat format, ConvertErrorAction action)
        {
            return true;
        }

        public void OptimizeResources(OptimizationOptions options)
        {
            if (options.CompressImages) {
                foreach (var image in Pages.Items.SelectMany(page => page.Paragraphs).OfType<Image>()) {
                    image.Compress(options.ImageQuality);
                }
            }
        }

        /// <summary>
        /// PdfPig's output needs nothing more.
        /// </summary>
        public void Optimize()
        {
        }

        public void Save(Stream stream)
        {
            using (var builder = new PdfDocumentBuilder()) {
                builder.DocumentInformation.Title = Info.Title;
                builder.DocumentInformation.Author = Info.Author;
                builder.DocumentInformation.Subject = Info.Subject;
                var font = new Lazy<PdfDocumentBuilder.AddedFont>(() => builder.AddTrueTypeFont(File.ReadAllBytes(FontPath)));

                foreach (var page in Pages.Items) {
                    if (page.LoadedNumber > 0) {
                        builder.AddPage(loaded, page.LoadedNumber);
                        continue;
                    }
                    var writer = new PageWriter(builder, page.PageInfo, font);
                    foreach (var paragraph in page.Paragraphs) {
                        paragraph.Draw(writer);
                    }
                }
                stream.Write(builder.Build());
            }
        }

        public void Dispose()
        {
            loaded?.Dispose();
        }

        public class OptimizationOptions
        {
            public bool AllowReusePageContent { get; set; }
            public bool CompressImages { get; set; }
            public int ImageQuality { get; set; }
            public bool RemoveUnusedObjects { get; set; }
            public bool RemoveUnusedStreams { get; set; }
            public bool UnembedFonts { get; set; }
        }
    }

    /// <summary>
    /// Lays one page's paragraphs out from the top left corner inside its margins, adding a PDF
    /// page with the same PageInfo whenever the content reaches the bottom margin.
    /// </summary>
    internal class PageWriter
    {
        internal const double FontSize = 12;
        private const double LineHeight = FontSize * 1.2;
        private readonly PdfDocumentBuilder builder;
        private readonly Lazy<PdfDocumentBuilder.AddedFont> font;

        internal PageInfo Info { get; private set; }
        internal PdfPageBuilder Current { get; private set; }
        /// <summary>
        /// Where the next content's top edge goes, from the page's bottom edge.
        /// </summary>
        internal double Top { get; set; }

        internal double ContentWidth
        {
            get { return Current.PageSize.Width - Info.Margin.Left - Info.Margin.Right; }
        }

        internal PageWriter(PdfDocumentBuilder builder, PageInfo info, Lazy<PdfDocumentBuilder.AddedFont> font)
        {
            this.builder = builder;
            this.font = font;
            Info = info;
            NewPage();
        }

        private void NewPage()
        {
            Current = Info.IsLandscape ? builder.AddPage(Info.Height, Info.Width) : builder.AddPage(Info.Width, Info.Height);
            Top = Current.PageSize.Height - Info.Margin.Top;
        }

        internal double Measure(string text)
        {
            var letters = Current.MeasureText(text, FontSize, new PdfPoint(0, 0), font.Value);
            return letters.Count == 0 ? 0 : letters[letters.Count - 1].EndBaseLine.X;
        }

        internal void WriteLine(string text)
        {
            if (Top - LineHeight < Info.Margin.Bottom) {
                NewPage();
            }
            Current.AddText(text, FontSize, new PdfPoint(Info.Margin.Left, Top - FontSize), font.Value);
            Top -= LineHeight;
        }
    }

    public abstract class BaseParagraph
    {
        internal abstract void Draw(PageWriter writer);
    }

    public class Image : BaseParagraph
    {
        private byte[] jpeg;

        public Stream ImageStream { get; set; }
        public double ImageScale { get; set; } = 1;
        public MarginInfo Margin { get; set; } = new MarginInfo();

        /// <summary>
        /// The JPEG, read from ImageStream where that stream stands on first use.
        /// </summary>
        private byte[] Jpeg
        {
            get { return jpeg ??= ExternalTool.ReadAll(ImageStream); }
        }

        /// <summary>
        /// Re-encodes the JPEG at the quality given, keeping its colour type.
        /// </summary>
        internal void Compress(int quality)
        {
            using (var codec = SKCodec.Create(new MemoryStream(Jpeg)))
            using (var bitmap = SKBitmap.Decode(codec, codec.Info)) {
                jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, quality).ToArray();
            }
        }

        /// <summary>
        /// Drawn at its pixel size times ImageScale, one pixel taken as one point, moved from the
        /// top left corner inside the page's margins by its own left and top margins.
        /// </summary>
        internal override void Draw(PageWriter writer)
        {
            var size = SKBitmap.DecodeBounds(Jpeg);
            var left = writer.Info.Margin.Left + Margin.Left;
            var top = writer.Top - Margin.Top;
            var bottom = top - size.Height * ImageScale;
            writer.Current.AddJpeg(Jpeg, new PdfRectangle(left, bottom, left + size.Width * ImageScale, top));
            writer.Top = bottom;
        }
    }
}

namespace Aspose.Pdf.Text
{
    public class TextFragment : BaseParagraph
    {
        private readonly string text;

        public TextFragment(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Keeps the text's own line breaks and breaks longer lines at spaces to fit between the
        /// margins.
        /// </summary>
        internal override void Draw(PageWriter writer)
        {
            foreach (var paragraph in text.Replace("\r\n", "\n").Split('\n')) {
                string line = null;
                foreach (var word in paragraph.Split(' ')) {
                    var candidate = line == null ? word : line + " " + word;
                    if (line != null && writer.Measure(candidate) > writer.ContentWidth) {
                        writer.WriteLine(line);
                        candidate = word;
                    }
                    line = candidate;
                }
                writer.WriteLine(line);
            }
        }
    }
}
