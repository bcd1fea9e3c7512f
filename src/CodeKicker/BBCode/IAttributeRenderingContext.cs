namespace CodeKicker.BBCode
{
    /// <summary>
    /// Allows <see cref="RenderDelegate"/> to access information about the attribute of the current tag.
    /// </summary>
    public interface IAttributeRenderingContext
    {
        /// <summary>
        /// The attribute of the current tag.
        /// </summary>
        BBAttribute Attribute { get; }

        /// <summary>
        /// The value of the attribute of the current tag. Equals <c>this.Attribute == null ? null : this.Attribute.Value</c>.
        /// </summary>
        string AttributeValue { get; }

        /// <summary>
        /// Returns the value of another attribute of the current tag.
        /// </summary>
        /// <param name="id">The key of the attribute.</param>
        /// <returns>The value of the attribute.</returns>
        string GetAttributeValueByID(string id);
    }
}
