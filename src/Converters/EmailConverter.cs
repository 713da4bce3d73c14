/*
 * Loads a mail message and saves it as MHTML rather than PDF, so email input comes back as a web
 * archive; the configuration is not read.
 */
using System.IO;
using Aspose.Email.Mail;

namespace Calbetro.DocumentConverter.Converters
{
    public sealed class EmailConverter : BaseConverter
    {
        internal EmailConverter() { }

        public override MemoryStream Convert(MemoryStream source, DocumentConverterConfiguration config)
        {
            var email = MailMessage.Load(source);
            var mhtmlStream = new MemoryStream();

            email.Save(mhtmlStream, SaveOptions.DefaultMhtml);
            // Rewinds so the caller reads from the start.
            mhtmlStream.Position = 0;

            return mhtmlStream;
        }
    }
}
