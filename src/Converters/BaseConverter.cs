/*
 * Base type for every format converter: each turns a source stream into an output stream. The
 * shared InitDocument lays out a PDF-library document from the configuration before a converter
 * adds or saves pages.
 */
using System.IO;
using Aspose.Pdf;

namespace Calbetro.DocumentConverter.Converters
{
    public abstract class BaseConverter
    {
        /// <summary>
        /// Every implementation shown rewinds the stream it returns to position 0, so callers can
        /// read it straight away.
        /// </summary>
        public abstract MemoryStream Convert(MemoryStream source, DocumentConverterConfiguration config);

        protected void InitDocument(Document pdfDocument, DocumentConverterConfiguration config)
        {
            var conversionLog = new MemoryStream();
            // Converts to PDF 1.7 and deletes objects that fail conversion; the conversion log
            // goes to an in-memory stream that nothing reads afterwards.
            pdfDocument.Convert(conversionLog, PdfFormat.v_1_7, ConvertErrorAction.Delete);
            var margin = config.Margin;

            // Orientation, margins and size are written to the document-wide PageInfo, which is
            // why callers run this before adding their own page.
            pdfDocument.PageInfo.IsLandscape = config.IsLandscape;
            pdfDocument.PageInfo.Margin.Bottom = margin.Bottom;
            pdfDocument.PageInfo.Margin.Top = margin.Top;
            pdfDocument.PageInfo.Margin.Left = margin.Left;
            pdfDocument.PageInfo.Margin.Right = margin.Right;

            var pageSize = config.PageSize;
            pdfDocument.PageInfo.Height = pageSize.Height;
            pdfDocument.PageInfo.Width = pageSize.Width;
            pdfDocument.OptimizeSize = true;
        }
    }
}
