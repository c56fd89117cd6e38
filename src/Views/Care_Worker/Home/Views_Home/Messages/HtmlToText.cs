// Turns a message's HTML body into plain text for the message detail pages (uses PreceedingDomTextInfo and BoolWrapper from Messages_Forms.xaml.cs).
using System;
using System.IO;
using System.Text.RegularExpressions;
using HtmlAgilityPack;

namespace Garsania.Views.Care_Worker.Home.Views_Home.Messages
{
    public static class HtmlToText
    {
        /// <summary>
        /// A null input is treated as an empty document, so the result is an empty string. The walk
        /// starts with a fresh state that has preceding whitespace turned off.
        /// </summary>
        public static string ConvertHtml(string html)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(html ?? "");
            using (StringWriter sw = new StringWriter())
            {
                ConvertTo(doc.DocumentNode, sw, new PreceedingDomTextInfo(false));
                sw.Flush();
                return sw.ToString();
            }
        }

        private static void ConvertContentTo(HtmlNode node, TextWriter outText, PreceedingDomTextInfo textInfo)
        {
            foreach (HtmlNode subnode in node.ChildNodes)
            {
                // Every child gets the same textInfo. Elements that are not inline make a new one
                // before they call this method.
                ConvertTo(subnode, outText, textInfo);
            }
        }

        private static void ConvertTo(HtmlNode node, TextWriter outText, PreceedingDomTextInfo textInfo)
        {
            switch (node.NodeType)
            {
                case HtmlNodeType.Comment:
                    // Comments are not output.
                    break;
                case HtmlNodeType.Document:
                    ConvertContentTo(node, outText, textInfo);
                    break;
                case HtmlNodeType.Text:
                    // Script and style text is not output.
                    string parentName = node.ParentNode.Name;
                    if ((parentName == "script") || (parentName == "style"))
                    {
                        break;
                    }
                    string html = ((HtmlTextNode)node).Text;
                    // A special closing node output as text.
                    if (HtmlNode.IsOverlappedClosingElement(html) || html.Length == 0)
                    {
                        break;
                    }
                    // Leading whitespace is dropped at the start of a block, after a br, or when
                    // the last text already ended in a space. This keeps spaces from doubling
                    // across nodes.
                    if (!textInfo.WritePrecedingWhiteSpace || textInfo.LastCharWasSpace)
                    {
                        html = html.TrimStart();
                        if (html.Length == 0)
                        {
                            break;
                        }
                        textInfo.IsFirstTextOfDocWritten.Value = textInfo.WritePrecedingWhiteSpace = true;
                    }
                    // Inner runs of two or more whitespace characters become one space. For
                    // example, "Hello   world  " is written as "Hello world".
                    outText.Write(HtmlEntity.DeEntitize(Regex.Replace(html.TrimEnd(), @"\s{2,}", " ")));
                    // The trailing-space test uses the text before TrimEnd, so "Hello world  "
                    // writes one space after the text and marks it, and the next text trims its
                    // start.
                    if (textInfo.LastCharWasSpace = char.IsWhiteSpace(html[html.Length - 1]))
                    {
                        outText.Write(' ');
                    }
                    break;
                case HtmlNodeType.Element:
                    string endElementString = null;
                    bool isInline;
                    bool skip = false;
                    int listIndex = 0;
                    switch (node.Name)
                    {
                        // A nav element and everything inside it is left out of the text.
                        case "nav":
                            skip = true;
                            isInline = false;
                            break;
                        case "body":
                        case "section":
                        case "article":
                        case "aside":
                        case "h1":
                        case "h2":
                        case "header":
                        case "footer":
                        case "address":
                        case "main":
                        case "div":
                        case "p":
                            // Block elements write a line break before them only once some text
                            // has been written, so the output does not start with a blank line.
                            if (textInfo.IsFirstTextOfDocWritten)
                            {
                                outText.Write("\r\n");
                            }
                            endElementString = "\r\n";
                            isInline = false;
                            break;
                        case "br":
                            outText.Write("\r\n");
                            skip = true;
                            // After a br the next text has its leading whitespace trimmed.
                            textInfo.WritePrecedingWhiteSpace = false;
                            isInline = true;
                            break;
                        case "a":
                            if (node.Attributes.Contains("href"))
                            {
                                string href = node.Attributes["href"].Value.Trim();
                                // The link target is added only when the link text does not
                                // already contain it, ignoring case. For example, <a
                                // href="x.org">site</a> gives "site<x.org>".
                                if (node.InnerText.IndexOf(href, StringComparison.InvariantCultureIgnoreCase) == -1)
                                {
                                    endElementString = "<" + href + ">";
                                }
                            }
                            isInline = true;
                            break;
                        case "li":
                            // Inside an ol, ListIndex starts at 1 and goes up with each li, giving
                            // "1.", "2." and so on. Inside a ul it is 0, giving "*".
                            if (textInfo.ListIndex > 0)
                            {
                                outText.Write("\r\n{0}.\t", textInfo.ListIndex++);
                            }
                            else
                            {
                                outText.Write("\r\n*\t");
                            }
                            isInline = false;
                            break;
                        case "ol":
                            // The only difference from ul is the numbering start that the
                            // children's new state receives.
                            listIndex = 1;
                            goto case "ul";
                        case "ul":
                            endElementString = "\r\n";
                            isInline = false;
                            break;
                        case "img":
                            if (node.Attributes.Contains("alt"))
                            {
                                // The alt text opens a bracket and the src is written right after
                                // it. The bracket closes after the element, so alt "photo" with
                                // src "p.png" gives "[photo<p.png>]".
                                outText.Write('[' + node.Attributes["alt"].Value);
                                endElementString = "]";
                            }
                            if (node.Attributes.Contains("src"))
                            {
                                outText.Write('<' + node.Attributes["src"].Value + '>');
                            }
                            isInline = true;
                            break;
                        default:
                            isInline = true;
                            break;
                    }
                    if (!skip && node.HasChildNodes)
                    {
                        // Inline elements share the caller's state. Any other element gives its
                        // children a new one, carrying IsFirstTextOfDocWritten and this element's
                        // listIndex, which is 0 for everything except ol.
                        ConvertContentTo(node, outText, isInline ? textInfo : new PreceedingDomTextInfo(textInfo.IsFirstTextOfDocWritten) { ListIndex = listIndex });
                    }
                    if (endElementString != null)
                    {
                        outText.Write(endElementString);
                    }
                    break;
            }
        }
    }
}
