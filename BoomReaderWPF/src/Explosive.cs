namespace BoomReaderWPF
{
    /// <summary>
    /// An explosive as stored; a shipment's summary items are linked to it by its ID.
    /// </summary>
    class Explosive
    {
        public int ID { get; set; }
    }
}
