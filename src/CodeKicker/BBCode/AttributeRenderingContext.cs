namespace CodeKicker.BBCode
{
    /// <summary>
    /// What an attribute transformer is handed: the attribute and its value in one tag.
    /// </summary>
    internal class AttributeRenderingContext : IAttributeRenderingContext
    {
        private readonly TagNode _node;

        public AttributeRenderingContext(TagNode node, BBAttribute attribute)
        {
            _node = node;
            Attribute = attribute;
        }

        public BBAttribute Attribute { get; private set; }

        public string AttributeValue
        {
            get
            {
                string value;
                return _node.AttributeValues.TryGetValue(Attribute, out value) ? value : null;
            }
        }

        public string GetAttributeValueByID(string id)
        {
            return _node.GetAttributeValueByID(id);
        }
    }
}
