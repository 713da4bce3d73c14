// Stand-in for Aspose.Email: MsgReader reads MSG and OFT files, MimeKit reads TNEF and MIME (EML,
// EMLX) and writes the MHTML.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using MimeKit;
using MimeKit.Tnef;
using MimeKit.Utils;
using MsgReader.Outlook;

namespace Aspose.Email.Mail
{
    public class MailMessage
    {
        private MimeMessage message;

        /// <summary>
        /// Tells the form by its first bytes: an OLE compound file is MSG or OFT, the TNEF signature
        /// is TNEF, anything else is MIME, an EMLX's first line (its byte count) skipped.
        /// </summary>
        public static MailMessage Load(Stream stream)
        {
            var data = Stubs.ExternalTool.ReadAll(stream);
            if (StartsWith(data, 0xD0, 0xCF, 0x11, 0xE0)) {
                return new MailMessage { message = ReadOutlook(data) };
            }
            if (StartsWith(data, 0x78, 0x9F, 0x3E, 0x22)) {
                var tnef = new TnefPart { Content = new MimeContent(new MemoryStream(data)) };
                return new MailMessage { message = tnef.ConvertToMessage() };
            }
            var firstLineEnd = Array.IndexOf(data, (byte) '\n');
            var start = firstLineEnd > 0 && data.Take(firstLineEnd).All(b => char.IsDigit((char) b) || b == ' ' || b == '\r') ? firstLineEnd + 1 : 0;
            return new MailMessage { message = MimeMessage.Load(new MemoryStream(data, start, data.Length - start)) };
        }

        private static bool StartsWith(byte[] data, params byte[] signature)
        {
            return data.Take(signature.Length).SequenceEqual(signature);
        }

        private static MimeMessage ReadOutlook(byte[] data)
        {
            using (var outlook = new Storage.Message(new MemoryStream(data), FileAccess.Read, false)) {
                var message = new MimeMessage { Subject = outlook.Subject };
                if (outlook.Sender != null) {
                    message.From.Add(new MailboxAddress(outlook.Sender.DisplayName, outlook.Sender.Email));
                }
                foreach (var recipient in outlook.Recipients) {
                    var list = recipient.Type == RecipientType.To ? message.To : recipient.Type == RecipientType.Cc ? message.Cc : null;
                    list?.Add(new MailboxAddress(recipient.DisplayName, recipient.Email));
                }
                if (outlook.SentOn.HasValue) {
                    message.Date = outlook.SentOn.Value;
                }
                message.Body = new BodyBuilder { TextBody = outlook.BodyText, HtmlBody = outlook.BodyHtml }.ToMessageBody();
                return message;
            }
        }

        /// <summary>
        /// Writes MHTML: a message with the same From, To, Subject and Date whose text/html root
        /// holds a header block and then the HTML body, or the text body in a pre block.
        /// </summary>
        public void Save(Stream stream, SaveOptions options)
        {
            var html = new StringBuilder("<div>\n");
            void AddHeader(string name, string value)
            {
                html.Append($"<b>{name}:</b> {WebUtility.HtmlEncode(value)}<br>\n");
            }
            AddHeader("From", message.From.ToString());
            AddHeader("Sent", DateUtils.FormatDate(message.Date));
            AddHeader("To", message.To.ToString());
            if (message.Cc.Count > 0) {
                AddHeader("Cc", message.Cc.ToString());
            }
            AddHeader("Subject", message.Subject);
            html.Append("</div>\n<hr>\n");
            html.Append(message.HtmlBody ?? $"<pre>{WebUtility.HtmlEncode(message.TextBody)}</pre>");

            var mhtml = new MimeMessage(message.From, message.To, message.Subject, new MultipartRelated { new TextPart("html") { Text = html.ToString() } });
            mhtml.Date = message.Date;
            mhtml.WriteTo(stream);
        }
    }

    public class SaveOptions
    {
        private SaveOptions()
        {
        }

        public static SaveOptions DefaultMhtml { get; } = new SaveOptions();
    }
}
