namespace Telerik.Xaml
{
    /// <summary>
    /// Receives the plain text (Xaml) representation
    /// that <see cref="XamlLanguageWriter"/> writes.
    /// </summary>
    public interface IXamlFormatter
    {
        /// <summary>
        /// Writes the specified text, e.g. a type or member name.
        /// </summary>
        /// <param name="text">The text.</param>
        void Write(string text);

        /// <summary>
        /// Writes the specified literal, e.g. "&lt;" or an attribute value.
        /// </summary>
        /// <param name="literal">The literal.</param>
        void WriteLiteral(string literal);

        /// <summary>
        /// Writes the specified keyword, e.g. "xmlns" or an attribute name.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        void WriteKeyword(string keyword);

        /// <summary>
        /// Ends the current line.
        /// </summary>
        void WriteLine();

        /// <summary>
        /// Increments the indent of the lines that follow.
        /// </summary>
        void IncrementIndent();

        /// <summary>
        /// Decrements the indent of the lines that follow.
        /// </summary>
        void DecrementIndent();
    }
}
