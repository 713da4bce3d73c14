// Part of the stand-ins for the Aspose libraries: runs the Debian programs (soffice, rsvg-convert,
// xpstopdf) that the stand-ins hand their conversions to.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Stubs
{
    internal static class ExternalTool
    {
        internal static byte[] ReadAll(Stream stream)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return buffer.ToArray();
        }

        /// <summary>
        /// Writes the input to a new temporary folder as "source" plus the extension, runs the
        /// program with the arguments built from that folder, the input's path and the PDF's path
        /// ("source.pdf" in the folder), and returns the PDF. Throws with what the program printed
        /// when it fails or makes no PDF. The folder is deleted afterwards.
        /// </summary>
        internal static byte[] ConvertToPdf(byte[] input, string extension, string program,
            Func<string, string, string, IEnumerable<string>> arguments)
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            try {
                var sourcePath = Path.Combine(folder, "source" + extension);
                var pdfPath = Path.Combine(folder, "source.pdf");
                File.WriteAllBytes(sourcePath, input);

                var startInfo = new ProcessStartInfo(program, arguments(folder, sourcePath, pdfPath)) {
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                using (var process = Process.Start(startInfo)) {
                    var error = process.StandardError.ReadToEndAsync();
                    var output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0 || !File.Exists(pdfPath)) {
                        throw new InvalidOperationException($"{program} made no PDF: {output}{error.Result}");
                    }
                }
                return File.ReadAllBytes(pdfPath);
            } finally {
                Directory.Delete(folder, true);
            }
        }
    }
}
