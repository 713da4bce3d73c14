/*
 * Keeps the embedded license XML as UTF-8 bytes, encoded once in the constructor. Each read of
 * Stream hands out a new stream over those bytes, so several libraries can each read the license
 * from the start.
 */
using System.IO;
using System.Text;

namespace Calbetro.DocumentConverter.Infrastructure
{
    internal class LicenseProvider
    {
        /// <summary>
        /// The shared byte array behind every stream that Stream returns.
        /// </summary>
        public byte[] Data { get; private set; }

        public MemoryStream Stream
        {
            // Each get wraps the same array in a new stream at position 0, so a consumer that
            // reads or closes its stream does not affect later ones.
            get { return new MemoryStream(Data); }
        }

        public LicenseProvider()
        {
            Data = Encoding.UTF8.GetBytes(_license);
        }


        #region Constants

        /// <summary>
        /// This is a verbatim string, so each doubled quote is one quote in the XML; the
        /// constructor encodes it as UTF-8, the encoding its declaration names.
        /// </summary>
        private const string _license = @"<?xml version=""1.0"" encoding=""utf-8""?>
<License>
  <Data>
    <LicensedTo>LICENSEE_PLACEHOLDER</LicensedTo>
    <EmailTo>license.owner@company.example</EmailTo>
    <LicenseType>Developer OEM</LicenseType>
    <LicenseNote>Limited to 1 developer, unlimited physical locations</LicenseNote>
    <OrderID>ORDER_ID_PLACEHOLDER</OrderID>
    <UserID>USER_ID_PLACEHOLDER</UserID>
    <OEM>This is a redistributable license</OEM>
    <Products>
      <Product>Aspose.Total for .NET</Product>
    </Products>
    <EditionType>Enterprise</EditionType>
    <SerialNumber>SERIAL_NUMBER_PLACEHOLDER</SerialNumber>
    <SubscriptionExpiry>20161005</SubscriptionExpiry>
    <LicenseVersion>3.0</LicenseVersion>
    <LicenseInstructions>http://www.aspose.com/corporate/purchase/license-instructions.aspx</LicenseInstructions>
  </Data>
  <Signature>SIGNATURE_PLACEHOLDER</Signature>
</License>
";

        #endregion
    }
}
