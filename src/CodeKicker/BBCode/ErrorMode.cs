namespace CodeKicker.BBCode
{
    /// <summary>Specifies how errors are communicated.</summary>
    public enum ErrorMode
    {
        /// <summary>The parser will throw an exception in case of any error.</summary>
        Strict,
        /// <summary>The parser tries to make sense of broken input. Errors are ignored unless the text cannot be parsed.</summary>
        TryErrorCorrection,
        /// <summary>The parser tries to make sense of broken input. Errors are ignored.</summary>
        ErrorFree
    }
}
