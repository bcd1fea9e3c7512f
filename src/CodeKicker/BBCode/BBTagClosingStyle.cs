namespace CodeKicker.BBCode
{
    /// <summary>Specifies the closing style of a tag.</summary>
    public enum BBTagClosingStyle
    {
        /// <summary>The tag requires an explicit closing tag as well as an opening tag.</summary>
        RequiresClosingTag,
        /// <summary>The tag requires an explicit opening tag, but does not need a closing tag.</summary>
        AutoCloseElement,
        /// <summary>The tag does not have any content and therefore does not need an opening tag.</summary>
        LeafElementWithoutContent
    }
}
