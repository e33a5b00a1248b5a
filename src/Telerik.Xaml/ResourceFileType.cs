namespace Telerik.Xaml
{
    /// <summary>
    /// The type of an exported resource file.
    /// </summary>
    public enum ResourceFileType
    {
        /// <summary>
        /// No resource file type.
        /// </summary>
        None,

        /// <summary>
        /// Plain text Xaml.
        /// </summary>
        Xaml,

        /// <summary>
        /// Binary Xaml.
        /// </summary>
        Baml
    }
}
