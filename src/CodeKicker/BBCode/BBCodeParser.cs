using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;

namespace CodeKicker.BBCode
{
    /// <summary>
    /// Turns BBCode into HTML with the given tags. Text is HTML encoded, and the values put into
    /// the templates are HTML attribute encoded.
    /// </summary>
    public class BBCodeParser
    {
        // [name], [name=value], [name=value key=value ...] and [/name]; a value may be quoted.
        private static readonly Regex TagRegex = new Regex(@"\[(/?)([^\[\]\s=/]+)(?:=(""[^""]*""|[^\]]*?))?((?:\s+\w+=(?:""[^""]*""|[^\s\]]*))*)\s*\]");
        private static readonly Regex NamedAttributeRegex = new Regex(@"(\w+)=(""[^""]*""|[^\s\]]*)");
        private static readonly Regex TemplateValueRegex = new Regex(@"\$\{([^}]*)\}");

        private readonly ErrorMode _errorMode;
        private readonly string _textNodeHtmlTemplate;
        private readonly IList<BBTag> _tags;

        /// <param name="textNodeHtmlTemplate">Wraps each text: its <c>${content}</c> is the
        /// encoded text; null puts in the encoded text alone.</param>
        public BBCodeParser(ErrorMode errorMode, string textNodeHtmlTemplate, IList<BBTag> tags)
        {
            _errorMode = errorMode;
            _textNodeHtmlTemplate = textNodeHtmlTemplate;
            _tags = tags;
        }

        public string ToHtml(string bbCode)
        {
            return string.Concat(Parse(bbCode).Select(ToHtml));
        }

        private string ToHtml(object node)
        {
            string text = node as string;
            if (text != null)
            {
                return _textNodeHtmlTemplate == null ? WebUtility.HtmlEncode(text) : _textNodeHtmlTemplate.Replace("${content}", WebUtility.HtmlEncode(text));
            }
            TagNode tagNode = (TagNode)node;
            string content = tagNode.Tag.AutoRenderContent ? string.Concat(tagNode.SubNodes.Select(ToHtml)) : string.Empty;
            return FillTemplate(tagNode, tagNode.Tag.OpenTagTemplate) + content + FillTemplate(tagNode, tagNode.Tag.CloseTagTemplate);
        }

        private static string FillTemplate(TagNode tagNode, string template)
        {
            return TemplateValueRegex.Replace(template, match => HttpUtility.HtmlAttributeEncode(tagNode.GetTemplateValue(match.Groups[1].Value)) ?? string.Empty);
        }

        /// <summary>
        /// Reads the text into texts and tags. Unknown tags and closing tags that close nothing
        /// stay as text; tags still open at the end are closed there.
        /// </summary>
        private List<object> Parse(string bbCode)
        {
            // The innermost open tag is the last; the first stands for the text itself.
            List<TagNode> open = new List<TagNode> { new TagNode(null) };
            int position = 0;
            foreach (Match match in TagRegex.Matches(bbCode))
            {
                AddText(open.Last(), bbCode.Substring(position, match.Index - position));
                if (!AddTag(open, match))
                {
                    AddText(open.Last(), match.Value);
                }
                position = match.Index + match.Length;
            }
            AddText(open.Last(), bbCode.Substring(position));
            Close(open, 1);
            return open[0].SubNodes;
        }

        private static void AddText(TagNode parent, string text)
        {
            if (text.Length == 0) return;
            int last = parent.SubNodes.Count - 1;
            if (last >= 0 && parent.SubNodes[last] is string)
            {
                parent.SubNodes[last] = (string)parent.SubNodes[last] + text;
            }
            else
            {
                parent.SubNodes.Add(text);
            }
        }

        private bool AddTag(List<TagNode> open, Match match)
        {
            BBTag tag = _tags.FirstOrDefault(t => t.Name == match.Groups[2].Value);
            if (tag == null) return false;
            if (match.Groups[1].Value == "/")
            {
                int index = open.FindLastIndex(node => node.Tag == tag);
                if (index < 1 || match.Groups[3].Success || match.Groups[4].Length > 0)
                {
                    OnError("The closing tag " + match.Value + " closes no open tag.");
                    return false;
                }
                // Its own closing tag closes it; the tags still open inside it close with it.
                Close(open, index + 1);
                open.RemoveAt(index);
                return true;
            }
            TagNode tagNode = new TagNode(tag);
            if (match.Groups[3].Success)
            {
                SetAttribute(tagNode, string.Empty, match.Groups[3].Value);
            }
            foreach (Match attribute in NamedAttributeRegex.Matches(match.Groups[4].Value))
            {
                SetAttribute(tagNode, attribute.Groups[1].Value, attribute.Groups[2].Value);
            }
            if (tag.TagClosingStyle == BBTagClosingStyle.AutoCloseElement && open.Last().Tag == tag)
            {
                open.RemoveAt(open.Count - 1);
            }
            open.Last().SubNodes.Add(tagNode);
            if (tag.TagClosingStyle != BBTagClosingStyle.LeafElementWithoutContent)
            {
                open.Add(tagNode);
            }
            return true;
        }

        private void SetAttribute(TagNode tagNode, string name, string value)
        {
            BBAttribute attribute = tagNode.Tag.Attributes.FirstOrDefault(a => a.Name == name);
            if (attribute == null)
            {
                OnError("The tag " + tagNode.Tag.Name + " has no attribute '" + name + "'.");
                return;
            }
            tagNode.AttributeValues[attribute] = value.Trim('"');
        }

        /// <summary>Closes the open tags from the index on.</summary>
        private void Close(List<TagNode> open, int index)
        {
            if (open.Skip(index).Any(node => node.Tag.TagClosingStyle == BBTagClosingStyle.RequiresClosingTag))
            {
                OnError("A tag that requires a closing tag is not closed.");
            }
            open.RemoveRange(index, open.Count - index);
        }

        private void OnError(string message)
        {
            if (_errorMode == ErrorMode.Strict) throw new FormatException(message);
        }
    }
}
