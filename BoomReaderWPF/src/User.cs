namespace BoomReaderWPF
{
    /// <summary>
    /// The logged-in user; its Id is written on every saved move.
    /// </summary>
    public class User
    {
        public int Id { get; set; }
    }
}
