using System;

namespace CodeKicker.BBCode
{
    /// <summary>
    /// A tag that the parser knows, with the HTML templates it is rendered with. A template holds
    /// <c>${content}</c> for the tag's content and <c>${id}</c> for the attribute with that ID.
    /// </summary>
    public class BBTag
    {
        public BBTag(string name, string openTagTemplate, string closeTagTemplate, params BBAttribute[] attributes)
            : this(name, openTagTemplate, closeTagTemplate, true, BBTagClosingStyle.RequiresClosingTag, null, attributes)
        {
        }

        public BBTag(string name, string openTagTemplate, string closeTagTemplate, bool autoRenderContent, bool requireClosingTag, Func<string, string> contentTransformer)
            : this(name, openTagTemplate, closeTagTemplate, autoRenderContent, requireClosingTag ? BBTagClosingStyle.RequiresClosingTag : BBTagClosingStyle.AutoCloseElement, contentTransformer)
        {
        }

        /// <param name="enableIterationElementBehavior">Not read by this parser: an AutoCloseElement
        /// tag always closes when the same tag opens right inside it, as a list item does.</param>
        public BBTag(string name, string openTagTemplate, string closeTagTemplate, bool autoRenderContent, BBTagClosingStyle tagClosingStyle, Func<string, string> contentTransformer, bool enableIterationElementBehavior)
            : this(name, openTagTemplate, closeTagTemplate, autoRenderContent, tagClosingStyle, contentTransformer)
        {
        }

        /// <param name="autoRenderContent">Whether the rendered content stands between the two
        /// templates; without it the content is only reached through <c>${content}</c>.</param>
        /// <param name="contentTransformer">Turns the content into the text put in for
        /// <c>${content}</c>.</param>
        public BBTag(string name, string openTagTemplate, string closeTagTemplate, bool autoRenderContent, BBTagClosingStyle tagClosingStyle, Func<string, string> contentTransformer, params BBAttribute[] attributes)
        {
            Name = name;
            OpenTagTemplate = openTagTemplate;
            CloseTagTemplate = closeTagTemplate;
            AutoRenderContent = autoRenderContent;
            TagClosingStyle = tagClosingStyle;
            ContentTransformer = contentTransformer;
            Attributes = attributes;
        }

        internal string Name { get; private set; }
        internal string OpenTagTemplate { get; private set; }
        internal string CloseTagTemplate { get; private set; }
        internal bool AutoRenderContent { get; private set; }
        internal BBTagClosingStyle TagClosingStyle { get; private set; }
        internal Func<string, string> ContentTransformer { get; private set; }
        internal BBAttribute[] Attributes { get; private set; }
    }
}
