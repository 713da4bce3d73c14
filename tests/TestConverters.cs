/*
 * Test helpers that build a converter set, run byte or string content through its Convert with a
 * file extension, and read the result back as a PDF to pull out its text. Each Convert or
 * ConvertToPdf call builds a fresh set through Create.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Calbetro.DocumentConverter.Converters;
using UglyToad.PdfPig;

namespace Calbetro.DocumentConverter.Tests
{
    /// <summary>
    /// Builds DocumentConverters behind the licence check, the way Instance joins it: its private
    /// constructor and each converter's internal constructor, through reflection.
    /// </summary>
    internal static class TestConverters
    {
        internal static DocumentConverters Create()
        {
            var converters = (DocumentConverters) Activator.CreateInstance(typeof(DocumentConverters), true);
            foreach (var property in typeof(DocumentConverters).GetProperties().Where(p => typeof(BaseConverter).IsAssignableFrom(p.PropertyType))) {
                // Only properties whose type derives from BaseConverter are filled, and the true
                // flag lets non-public constructors run.
                property.SetValue(converters, Activator.CreateInstance(property.PropertyType, true));
            }
            return converters;
        }

        internal static MemoryStream Convert(byte[] content, string extension, DocumentConverterConfiguration config = null)
        {
            // A null config is replaced by a default DocumentConverterConfiguration.
            return Create().Convert(new MemoryStream(content), extension, config ?? new DocumentConverterConfiguration());
        }

        internal static PdfDocument ConvertToPdf(string content, string extension, DocumentConverterConfiguration config = null)
        {
            // The string is encoded as UTF-8, and ToArray copies the output stream so PdfPig opens
            // it from bytes.
            return PdfDocument.Open(Convert(Encoding.UTF8.GetBytes(content), extension, config).ToArray());
        }

        internal static string Text(PdfDocument pdf)
        {
            // Page texts are joined with single spaces so words on either side of a page break
            // stay apart.
            return string.Join(" ", pdf.GetPages().Select(page => page.Text));
        }
    }
}
