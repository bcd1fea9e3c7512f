using System;

namespace CodeKicker.BBCode
{
    /// <summary>
    /// An attribute of a <see cref="BBTag"/>. Its ID names it in the tag's templates as <c>${id}</c>;
    /// its Name is how it is written in BBCode: "" for the value after the tag name, as in
    /// <c>[url=...]</c>, or a name, as in <c>[url href=...]</c>.
    /// </summary>
    public class BBAttribute
    {
        public BBAttribute(string id, string name, Func<IAttributeRenderingContext, string> attributeTransformer = null)
        {
            ID = id;
            Name = name;
            AttributeTransformer = attributeTransformer;
        }

        /// <summary>The key of the attribute in the templates.</summary>
        internal string ID { get; private set; }

        /// <summary>The name of the attribute in BBCode.</summary>
        internal string Name { get; private set; }

        /// <summary>Turns the value into the text put into the templates; without one the value is used as given.</summary>
        internal Func<IAttributeRenderingContext, string> AttributeTransformer { get; private set; }
    }
}
