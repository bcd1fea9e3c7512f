namespace CodeKicker.BBCode
{
    /// <summary>
    /// Specifies how to encode the content of a tag.
    /// </summary>
    public enum HtmlEncodingMode
    {
        /// <summary>The content gets HTML encoded.</summary>
        HtmlEncode,
        /// <summary>The content gets HTML attribute encoded.</summary>
        HtmlAttributeEncode,
        /// <summary>The content does not get encoded, may render the output vulnerable to XSS attacks.</summary>
        UnsafeDontEncode
    }
}
