namespace BoomReaderWPF.Model
{
    /// <summary>
    /// The fields that QrCodeDecoder reads out of a scanned code.
    /// </summary>
    class QrCode
    {
        public QrCode(string code)
        {
            Code = code;
        }

        public string Code { get; private set; }
        public string Uid { get; set; }
        public string Quantity { get; set; }
        public string CountryProductSite { get; set; }
    }
}
