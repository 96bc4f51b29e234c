namespace BoomReaderWPF
{
    /// <summary>
    /// The role of a warehouse, such as a storage.
    /// </summary>
    class Role
    {
    }
}
