/*
 * Checks conversions end to end by what comes back: PdfPig opens each PDF and the assertions read
 * its page count, page sizes, text, letter boxes, image samples, colour space and document
 * information, while the e-mail case reads the MHTML as text. Inputs are built in memory (plain
 * text, PNGs drawn with SkiaSharp, SVG, a zipped XPS package, RTF, HTML, CSV, MPX, EML, VDX),
 * except the presentation, which is read from slides.pptx. Every fact but the first goes through
 * TestConverters, with or without a DocumentConverterConfiguration. The first touches
 * DocumentConverters.Instance and expects the licence refusal.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using SkiaSharp;
using UglyToad.PdfPig;
using Xunit;

namespace Calbetro.DocumentConverter.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void FirstUseRegistersTheLicencesThatTheStandInsRefuse()
        {
            // The expected message matches the one every License class throws from SetLicense, so
            // touching Instance is expected to end in one of those calls.
            var error = Assert.Throws<InvalidOperationException>(() => DocumentConverters.Instance);
            Assert.Contains("not accepted", error.Message);
        }

        [Fact]
        public void TextTakesPageSettingsAndInformationFromTheConfigurationAndRunsOntoFurtherPages()
        {
            var config = new DocumentConverterConfiguration {
                IsLandscape = true,
                PageSize = new DocumentPageSize(400, 300),
                Margin = new DocumentMargin(20, 30, 40, 50),
                Title = "Report",
                Author = "Ann",
                Subject = "Numbers",
            };
            // The 400 words have no line break of their own, so they must be wrapped at spaces and
            // run past a 300-point-high page. Splitting on "word" below gives 401 pieces for 400
            // hits, and the opening line adds none.
            var text = "Opening line\n" + string.Join(" ", Enumerable.Repeat("word", 400));

            using (var pdf = TestConverters.ConvertToPdf(text, "txt", config)) {
                Assert.True(pdf.NumberOfPages > 1);
                Assert.StartsWith("Opening line", pdf.GetPage(1).Text);
                Assert.Equal(400, TestConverters.Text(pdf).Split("word").Length - 1);
                Assert.Equal(("Report", "Ann", "Numbers"), (pdf.Information.Title, pdf.Information.Author, pdf.Information.Subject));
                foreach (var page in pdf.GetPages()) {
                    // Every page, including the ones added when text reaches the bottom margin, is
                    // expected at 400 wide by 300 high.
                    Assert.Equal((400d, 300d), (page.Width, page.Height));
                    var boxes = page.Letters.Select(letter => letter.BoundingBox).ToList();
                    // With these two lines the margin order is pinned: 20 is kept from the top
                    // (300 - 20 = 280), 30 from the right (400 - 30 = 370), 40 from the bottom and
                    // 50 from the left.
                    Assert.True(boxes.Min(box => box.Left) >= 50 && boxes.Max(box => box.Right) <= 400 - 30);
                    Assert.True(boxes.Max(box => box.Top) <= 300 - 20 && boxes.Min(box => box.Bottom) >= 40);
                }
            }
        }

        [Fact]
        public void TwoArgumentConvertGivesAnA4PortraitPage()
        {
            // Without a configuration the page is expected at A4 portrait, the 595 by 842 points
            // of PageSize.A4.
            var pdf = TestConverters.Create().Convert(new MemoryStream(Encoding.UTF8.GetBytes("Plain")), "txt");

            using (var document = PdfDocument.Open(pdf.ToArray())) {
                Assert.Equal((595d, 842d), (document.GetPage(1).Width, document.GetPage(1).Height));
            }
        }

        [Fact]
        public void ImageIsFittedInsideTheMarginsAndResampledToThePpi()
        {
            // Ppi and IsGrayscale apply only to the large image; the small one is converted
            // without a configuration.
            var config = new DocumentConverterConfiguration { Ppi = 36, IsGrayscale = true };

            // Both inputs are PNG bytes; the second is named "jpeg" with no dot, and the
            // assertions still expect a single image on its page.
            using (var large = PdfDocument.Open(TestConverters.Convert(Png(2000, 1000), ".png", config).ToArray()))
            using (var small = PdfDocument.Open(TestConverters.Convert(Png(100, 50), "jpeg").ToArray())) {
                Assert.Equal(1, large.NumberOfPages);
                var image = large.GetPage(1).GetImages().Single();
                // The numbers fit the image being scaled to the 545-point content width (595 less
                // 25 on each side), which gives 545 by 272.5 points. Taking 36 pixels for each
                // 72-point inch then gives 272 by 136 in whole pixels.
                Assert.Equal((272, 136), (image.WidthInSamples, image.HeightInSamples));
                Assert.True(image.BoundingBox.Width <= 595 - 25 - 25 && image.BoundingBox.Height <= 842 - 15 - 15);
                // A one-channel JPEG, which Image.Save writes when the colour type is Grayscale,
                // shows in PdfPig as DeviceGray.
                Assert.Equal(UglyToad.PdfPig.Graphics.Colors.ColorSpace.DeviceGray, image.ColorSpaceDetails.Type);

                // An image that fits keeps its pixels and is drawn a point a pixel, in colour.
                image = small.GetPage(1).GetImages().Single();
                Assert.Equal((100, 50, 100d, 50d), (image.WidthInSamples, image.HeightInSamples, image.BoundingBox.Width, image.BoundingBox.Height));
                Assert.Equal(UglyToad.PdfPig.Graphics.Colors.ColorSpace.DeviceRGB, image.ColorSpaceDetails.Type);
            }

            // An image taller than the content box stays inside the page margins, in either orientation.
            foreach (var isLandscape in new[] { false, true }) {
                var orientation = new DocumentConverterConfiguration { IsLandscape = isLandscape };
                using (var pdf = PdfDocument.Open(TestConverters.Convert(Png(1000, 2000), "png", orientation).ToArray())) {
                    var page = pdf.GetPage(1);
                    var box = page.GetImages().Single().BoundingBox;
                    // The 0.01 slack allows for rounding in the scaled box. The limits use the
                    // page's own width and height, so the same check holds whether or not the page
                    // is turned.
                    Assert.True(box.Left >= 25 && box.Right <= page.Width - 25 + 0.01, $"{box} on {page.Width} x {page.Height}");
                    Assert.True(box.Bottom >= 15 - 0.01 && box.Top <= page.Height - 15 + 0.01, $"{box} on {page.Width} x {page.Height}");
                }
            }
        }

        private static byte[] Png(int width, int height)
        {
            // Erase fills every pixel with one colour, so the encoded PNG has defined content.
            using (var bitmap = new SKBitmap(width, height)) {
                bitmap.Erase(SKColors.OrangeRed);
                return bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
            }
        }

        [Fact]
        public void SvgGivesOnePageSizedToTheDrawing()
        {
            // The width and height are given in pt, so the expected page is the same 300 by 150
            // points; rsvg-convert sizes the page to the drawing.
            var svg = "<svg xmlns='http://www.w3.org/2000/svg' width='300pt' height='150pt'>"
                + "<text x='20' y='60' font-family='DejaVu Sans' font-size='20'>Lighthouse</text></svg>";

            using (var pdf = TestConverters.ConvertToPdf(svg, "svg")) {
                Assert.Equal(1, pdf.NumberOfPages);
                Assert.Equal((300d, 150d), (pdf.GetPage(1).Width, pdf.GetPage(1).Height));
                Assert.Contains("Lighthouse", TestConverters.Text(pdf));
            }
        }

        [Fact]
        public void XpsGivesAPageForEachXpsPageAtItsSize()
        {
            var xps = new MemoryStream();
            // The archive has to be disposed before xps.ToArray() below, because the zip's central
            // directory is written on dispose. Each entry's StreamWriter is disposed too, which
            // flushes its text into the entry.
            using (var zip = new ZipArchive(xps, ZipArchiveMode.Create)) {
                void Add(string name, string content)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open())) {
                        writer.Write(content);
                    }
                }
                const string xpsNamespace = "xmlns='http://schemas.microsoft.com/xps/2005/06'";
                // Together the parts form a minimal package. There is a content type for each
                // extension and a root relationship to the fixed document sequence, which names
                // one fixed document of two pages.
                Add("[Content_Types].xml", "<Types xmlns='http://schemas.openxmlformats.org/package/2006/content-types'>"
                    + "<Default Extension='rels' ContentType='application/vnd.openxmlformats-package.relationships+xml'/>"
                    + "<Default Extension='fdseq' ContentType='application/vnd.ms-package.xps-fixeddocumentsequence+xml'/>"
                    + "<Default Extension='fdoc' ContentType='application/vnd.ms-package.xps-fixeddocument+xml'/>"
                    + "<Default Extension='fpage' ContentType='application/vnd.ms-package.xps-fixedpage+xml'/></Types>");
                Add("_rels/.rels", "<Relationships xmlns='http://schemas.openxmlformats.org/package/2006/relationships'>"
                    + "<Relationship Id='R1' Type='http://schemas.microsoft.com/xps/2005/06/fixedrepresentation' Target='/doc.fdseq'/></Relationships>");
                Add("doc.fdseq", $"<FixedDocumentSequence {xpsNamespace}><DocumentReference Source='/doc.fdoc'/></FixedDocumentSequence>");
                Add("doc.fdoc", $"<FixedDocument {xpsNamespace}><PageContent Source='/1.fpage'/><PageContent Source='/2.fpage'/></FixedDocument>");
                // The two pages differ in size, so the result shows that each keeps its own.
                Add("1.fpage", $"<FixedPage {xpsNamespace} Width='400' Height='300' xml:lang='en'><Path Data='M 10,10 L 90,10 90,90 Z' Fill='#FF0000'/></FixedPage>");
                Add("2.fpage", $"<FixedPage {xpsNamespace} Width='480' Height='640' xml:lang='en'><Path Data='M 10,10 L 90,10 90,90 Z' Fill='#0000FF'/></FixedPage>");
            }
            var config = new DocumentConverterConfiguration { Title = "Paper" };

            // At 72 points per 96 units, 400 by 300 becomes 300 by 225 and 480 by 640 becomes 360
            // by 480.
            using (var pdf = PdfDocument.Open(TestConverters.Convert(xps.ToArray(), "xps", config).ToArray())) {
                // XPS measures in 1/96 inch, PDF in points.
                Assert.Equal(new[] { (300d, 225d), (360d, 480d) }, pdf.GetPages().Select(page => (page.Width, page.Height)));
                // The title is expected even though the pages are copied as loaded, because Save
                // writes DocumentInformation from Info for every document.
                Assert.Equal("Paper", pdf.Information.Title);
            }
        }

        [Fact]
        public void WordDocumentTextIsInThePdf()
        {
            using (var pdf = TestConverters.ConvertToPdf(@"{\rtf1\ansi Marmalade sandwich\par}", "rtf")) {
                Assert.Contains("Marmalade", TestConverters.Text(pdf));
            }
        }

        [Fact]
        public void HtmlGoesToTheWordConverterAndKeepsEveryParagraph()
        {
            // Alpha is the first paragraph, the one the HTML route must not lose; Beta shows that
            // the rest survive as well.
            using (var pdf = TestConverters.ConvertToPdf("<html><body><p>Alpha</p><p>Beta</p></body></html>", "html")) {
                var text = TestConverters.Text(pdf);
                Assert.Contains("Alpha", text);
                Assert.Contains("Beta", text);
            }
        }

        [Fact]
        public void SpreadsheetCellsAreInThePdf()
        {
            // Both a text cell and a number cell of the comma-separated rows are checked.
            using (var pdf = TestConverters.ConvertToPdf("Fruit,Count\nApples,42\n", "csv")) {
                var text = TestConverters.Text(pdf);
                Assert.Contains("Apples", text);
                Assert.Contains("42", text);
            }
        }

        [Fact]
        public void PresentationGivesAPageForEachSlide()
        {
            // slides.pptx is read by a relative path, so it must be in the working folder of the
            // run. Each of its two slides is expected on its own page, in order.
            using (var pdf = PdfDocument.Open(TestConverters.Convert(File.ReadAllBytes("slides.pptx"), "pptx").ToArray())) {
                Assert.Equal(2, pdf.NumberOfPages);
                Assert.Contains("First", pdf.GetPage(1).Text);
                Assert.Contains("Second", pdf.GetPage(2).Text);
            }
        }

        [Fact]
        public void ProjectTasksAreInThePdf()
        {
            // The character after "MPX" is ';', so fields split on ';'. "Survey; plan" is quoted,
            // so its semicolon stays inside one field. "Name" comes from the column record 60.
            var mpx = "MPX;Microsoft Project for Windows;4.0;ANSI\r\n60;ID;Name;Duration\r\n70;1;\"Survey; plan\";5d\r\n70;2;Foundations;10d\r\n";

            using (var pdf = TestConverters.ConvertToPdf(mpx, "mpx")) {
                var text = TestConverters.Text(pdf);
                Assert.Contains("Name", text);
                Assert.Contains("Survey; plan", text);
                Assert.Contains("Foundations", text);
            }
        }

        [Fact]
        public void EmailBecomesMhtmlWithSubjectSenderAndBody()
        {
            // The body is text/plain with no HTML part, so MailMessage.Save puts it HTML-encoded
            // in a pre block (the & must appear as &amp;) inside a multipart/related message.
            var eml = "From: Alice Example <alice@example.com>\r\nTo: bob@example.com\r\nSubject: Quarterly figures\r\n"
                + "Date: Mon, 7 Dec 2026 10:00:00 +0000\r\nContent-Type: text/plain\r\n\r\nThe body says hello & more.\r\n";

            var mhtml = Encoding.UTF8.GetString(TestConverters.Convert(Encoding.UTF8.GetBytes(eml), "eml").ToArray());

            Assert.Contains("multipart/related", mhtml);
            Assert.Contains("Subject: Quarterly figures", mhtml);
            Assert.Contains("alice@example.com", mhtml);
            Assert.Contains("<pre>The body says hello &amp; more.", mhtml);
        }

        [Fact]
        public void VisioShapeTextIsInThePdf()
        {
            // VDX is Visio's XML form; here one page holds one shape, and that shape's text is the
            // only word checked.
            var vdx = "<VisioDocument xmlns='http://schemas.microsoft.com/visio/2003/core'><Pages><Page ID='0' NameU='Page-1'>"
                + "<PageSheet><PageProps><PageWidth>8</PageWidth><PageHeight>4</PageHeight></PageProps></PageSheet><Shapes><Shape ID='1' Type='Shape'>"
                + "<XForm><PinX>3</PinX><PinY>2</PinY><Width>4</Width><Height>1</Height><LocPinX>2</LocPinX><LocPinY>0.5</LocPinY></XForm>"
                + "<Text>Gatehouse</Text></Shape></Shapes></Page></Pages></VisioDocument>";

            using (var pdf = TestConverters.ConvertToPdf(vdx, "vdx")) {
                Assert.Contains("Gatehouse", TestConverters.Text(pdf));
            }
        }

        [Fact]
        public void PdfComesBackAsTheCallersStreamRewound()
        {
            // The stream is left at its end, so a result at position 0 shows it was rewound.
            // "..pdf." is still expected to be taken as PDF, and the caller's own stream is handed
            // back.
            var source = new MemoryStream(Encoding.ASCII.GetBytes("%PDF-1.7"));
            source.Seek(0, SeekOrigin.End);

            var result = TestConverters.Create().Convert(source, "..pdf.", new DocumentConverterConfiguration());

            Assert.Same(source, result);
            Assert.Equal(0, result.Position);
        }

        [Fact]
        public void ExtensionCaseDoesNotMatter()
        {
            // RTF content arrives under the name ".DOCX": upper case and the leading dot are
            // expected to be accepted. soffice reads the real format from the content, not from
            // the name.
            using (var pdf = TestConverters.ConvertToPdf(@"{\rtf1\ansi Upper case\par}", ".DOCX")) {
                Assert.Contains("Upper", TestConverters.Text(pdf));
            }
        }

        [Theory]
        [InlineData("Undefined")]
        [InlineData("abc")]
        public void UndefinedAndUnknownExtensionsAreRejected(string extension)
        {
            // Either extension is expected to be refused with ArgumentException; the single zero
            // byte only fills the stream.
            Assert.Throws<ArgumentException>(() => TestConverters.Convert(new byte[1], extension));
        }

        [Fact]
        public void EmptyExtensionThrows()
        {
            // ThrowsAny accepts any exception type, since only a failure is required for an empty
            // extension.
            Assert.ThrowsAny<Exception>(() => TestConverters.Convert(new byte[1], ""));
        }
    }
}
