/*
 * Is the single entry point for conversion. A lazily created shared instance registers the license
 * with each document library once and holds one converter per format family. Convert rewinds the
 * source, maps the file extension to an InputFormat and hands the stream to the matching
 * converter. Only the extension picks the route; the stream's content is never inspected.
 */
using System;
using System.IO;
using Calbetro.DocumentConverter.Converters;
using Calbetro.DocumentConverter.Infrastructure;

namespace Calbetro.DocumentConverter
{
    public class DocumentConverters
    {
        /// <summary>
        /// Backing field for Instance; it is null until the first access.
        /// </summary>
        public static DocumentConverters _instance;
        /// <summary>
        /// Lock for the double-checked creation in Instance.
        /// </summary>
        public static object _instanceLocker = new object();
        public ExcelConverter ExcelConverter { get; private set; }
        public DiagramConverter DiagramConverter { get; private set; }
        public EmailConverter EmailConverter { get; private set; }
        public PdfConverter PdfConverter { get; private set; }
        public TextConverter TextConverter { get; private set; }
        public SvgConverter SvgConverter { get; private set; }
        public XpsConverter XpsConverter { get; private set; }
        public SlideConverter SlideConverter { get; private set; }
        public TaskConverter TaskConverter { get; private set; }
        public WordConverter WordConverter { get; private set; }

        private DocumentConverters()
        {
        }

        /// <summary>
        /// The outer null check skips the lock once the instance exists. The inner check stops a
        /// thread that waited on the lock from building a second one. Licenses are set before the
        /// converters are created, so conversions through Instance run after licensing.
        /// </summary>
        public static DocumentConverters Instance
        {
            get
            {
                if (_instance == null) {
                    lock (_instanceLocker) {
                        if (_instance == null) {
                            // Stream returns a new MemoryStream over the same bytes on each call,
                            // so each SetLicense reads from position 0.
                            var licenseProvider = new LicenseProvider();
                            var license = new Aspose.Words.License();
                            license.SetLicense(licenseProvider.Stream);

                            var cells = new Aspose.Cells.License();
                            cells.SetLicense(licenseProvider.Stream);

                            var pdf = new Aspose.Pdf.License();
                            pdf.SetLicense(licenseProvider.Stream);

                            var diagram = new Aspose.Diagram.License();
                            diagram.SetLicense(licenseProvider.Stream);

                            var email = new Aspose.Email.License();
                            email.SetLicense(licenseProvider.Stream);

                            var slides = new Aspose.Slides.License();
                            slides.SetLicense(licenseProvider.Stream);

                            var tasks = new Aspose.Tasks.License();
                            tasks.SetLicense(licenseProvider.Stream);

                            var imaging = new Aspose.Imaging.License();
                            imaging.SetLicense(licenseProvider.Stream);


                            // The private setters are reachable here because this initializer runs
                            // inside the class.
                            _instance = new DocumentConverters {
                                ExcelConverter = new ExcelConverter(),
                                WordConverter = new WordConverter(),
                                PdfConverter = new PdfConverter(),
                                TextConverter = new TextConverter(),
                                SvgConverter = new SvgConverter(),
                                XpsConverter = new XpsConverter(),
                                DiagramConverter = new DiagramConverter(),
                                EmailConverter = new EmailConverter(),
                                SlideConverter = new SlideConverter(),
                                TaskConverter = new TaskConverter(),
                            };
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Builds a new default configuration on every call.
        /// </summary>
        public MemoryStream Convert(MemoryStream source, string extension)
        {
            return Convert(source, extension, new DocumentConverterConfiguration());
        }

        public MemoryStream Convert(MemoryStream source, string extension, DocumentConverterConfiguration config)
        {
            // Rewinds first, so converters read from the start whatever position the caller left.
            source.Seek(0, SeekOrigin.Begin);
            var format = GetInputFormat(extension);

            switch (format) {
                case InputFormat.Pdf:
                    // Returns the caller's own stream rather than a copy, already rewound, and
                    // applies no configuration.
                    return source;
                case InputFormat.Rtf:
                case InputFormat.Doc:
                case InputFormat.Docx:
                // HTML goes to the word-processing library with the Word formats.
                case InputFormat.Html:
                    return WordConverter.Convert(source, config);
                case InputFormat.Csv:
                case InputFormat.Xls:
                case InputFormat.Xlsm:
                case InputFormat.Xlsx:
                    return ExcelConverter.Convert(source, config);
                case InputFormat.Txt:
                    return TextConverter.Convert(source, config);
                // Every raster extension goes through PdfConverter's image path.
                case InputFormat.Bmp:
                case InputFormat.Png:
                case InputFormat.Jpg:
                case InputFormat.Jpe:
                case InputFormat.Jif:
                case InputFormat.Jfi:
                case InputFormat.Jfif:
                case InputFormat.Jpeg:
                    return PdfConverter.Convert(source, config);
                case InputFormat.Svg:
                    return SvgConverter.Convert(source, config);
                case InputFormat.Xps:
                    return XpsConverter.Convert(source, config);
                case InputFormat.Ppt:
                case InputFormat.Pptx:
                case InputFormat.Pot:
                case InputFormat.Potx:
                case InputFormat.Pos:
                case InputFormat.Posx:
                    return SlideConverter.Convert(source, config);
                case InputFormat.Mpx:
                case InputFormat.Mpp:
                case InputFormat.Mpt:
                    return TaskConverter.Convert(source, config);
                // These formats come back as MHTML, not PDF.
                case InputFormat.Eml:
                case InputFormat.Emlx:
                case InputFormat.Msg:
                case InputFormat.Oft:
                case InputFormat.Tnef:
                    return EmailConverter.Convert(source, config);
                case InputFormat.Vsd:
                case InputFormat.Vsdx:
                case InputFormat.Vss:
                case InputFormat.Vst:
                case InputFormat.Vsx:
                case InputFormat.Vtx:
                case InputFormat.Vdw:
                case InputFormat.Vdx:
                    return DiagramConverter.Convert(source, config);
                    
                // Reached for Undefined and for any value that Enum.Parse accepts but has no case.
                // For example, the extension "99" parses to an InputFormat of value 99 and ends up
                // here.
                default:
                    throw new ArgumentException($"Unsupported format {format}");
            }
        }

        /// <summary>
        /// Leading and trailing dots are trimmed and the name is parsed ignoring case, so ".docx"
        /// becomes "Docx" and then InputFormat.Docx. Null throws. An empty string or "." fails at
        /// extension[0]. A name that is not an enum member makes Enum.Parse throw
        /// ArgumentException.
        /// </summary>
        private InputFormat GetInputFormat(string extension)
        {
            extension = extension.Trim('.');
            extension = char.ToUpper(extension[0]) + extension.Substring(1);
            return (InputFormat) Enum.Parse(typeof (InputFormat), extension, true);
        }
    }
}
