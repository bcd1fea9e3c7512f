using System.Collections.Generic;
using System.Linq;

namespace CodeKicker.BBCode
{
    /// <summary>
    /// A tag read from the text, with the attribute values written in it and what stands inside:
    /// text as strings and tags as TagNodes.
    /// </summary>
    internal class TagNode
    {
        public TagNode(BBTag tag)
        {
            Tag = tag;
            AttributeValues = new Dictionary<BBAttribute, string>();
            SubNodes = new List<object>();
        }

        public BBTag Tag { get; private set; }
        public Dictionary<BBAttribute, string> AttributeValues { get; private set; }
        public List<object> SubNodes { get; private set; }

        /// <summary>The text inside the tag, without the markup of the tags within it.</summary>
        public string Content
        {
            get { return string.Concat(SubNodes.Select(node => node as string ?? ((TagNode)node).Content)); }
        }

        /// <summary>The content for "content", else the value written for the attribute with that ID, or null.</summary>
        public string GetAttributeValueByID(string id)
        {
            return id == "content" ? Content : AttributeValues.Where(a => a.Key.ID == id).Select(a => a.Value).FirstOrDefault();
        }

        /// <summary>The text for <c>${id}</c> in a template, through the content or attribute transformer.</summary>
        public string GetTemplateValue(string id)
        {
            if (id == "content")
            {
                return Tag.ContentTransformer == null ? Content : Tag.ContentTransformer(Content);
            }
            // An attribute that is not written in the tag is still transformed, with a null value.
            BBAttribute attribute = AttributeValues.Keys.FirstOrDefault(a => a.ID == id) ?? Tag.Attributes.FirstOrDefault(a => a.ID == id);
            if (attribute == null || attribute.AttributeTransformer == null)
            {
                return GetAttributeValueByID(id);
            }
            return attribute.AttributeTransformer(new AttributeRenderingContext(this, attribute));
        }
    }
}
