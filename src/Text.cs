/*
 * Draws one text element of a report section from its XML node, reading the font, colour,
 * alignment and position from the node's attributes. pd_PrintPage creates one per child node and
 * calls Draw with the section's top, passing either "" or a computed total.
 */
using System.Drawing;
using System.Xml;

namespace ObteRio.Print
{
    /// <summary>
    /// 文本打印元素
    /// </summary>
    public class Text : PrintElement
    {
        /// <summary>
        /// The template node. Its inner text is the default content, and the attributes b, i, u,
        /// fontname, fontsize, fontcolor, align, x and y must all be present; only valign may be
        /// missing.
        /// </summary>
        private XmlNode text = null;

        public Text(XmlNode Text)
        {
            text = Text;
        }

        public override void Draw(Graphics g, float LocationY, string TextValue)
        {
            FontStyle fontStyle = FontStyle.Regular;
            string content = "";
            string fontName;
            string fontSize;
            string fontColor;
            // An empty TextValue means "use the template's own text", so a caller cannot print an
            // empty override.
            if (TextValue == "")
            {
                content = text.InnerText;
            }
            else
            {
                content = TextValue;
            }
            if (text.Attributes["b"].InnerText == "true")
                fontStyle |= FontStyle.Bold;
            if (text.Attributes["i"].InnerText == "true")
                fontStyle |= FontStyle.Italic;
            if (text.Attributes["u"].InnerText == "true")
                fontStyle |= FontStyle.Underline;
            // The value "Default" in fontname, fontsize or fontcolor falls back to 宋体, 12 and
            // Black; any other value is used as written.
            if (text.Attributes["fontname"].InnerText == "Default")
            {
                fontName = "宋体";
            }
            else
            {
                fontName = text.Attributes["fontname"].InnerText;
            }
            if (text.Attributes["fontsize"].InnerText == "Default")
            {
                fontSize = "12";
            }
            else
            {
                fontSize = text.Attributes["fontsize"].InnerText;
            }
            if (text.Attributes["fontcolor"].InnerText == "Default")
            {
                fontColor = "Black";
            }
            else
            {
                fontColor = text.Attributes["fontcolor"].InnerText;
            }
            StringFormat format = new StringFormat();
            // Because DrawString receives a point rather than a rectangle, a Center alignment
            // centres the text on x and Far makes the text end at x.
            switch (text.Attributes["align"].InnerText)
            {
                case "center":
                    format.Alignment = StringAlignment.Center;
                    break;
                case "right":
                    format.Alignment = StringAlignment.Far;
                    break;
                default:
                    format.Alignment = StringAlignment.Near;
                    break;
            }
            // Without a valign attribute, LineAlignment keeps its default of Near.
            if (text.Attributes["valign"] != null)
            {
                switch (text.Attributes["valign"].InnerText)
                {
                    case "center":
                        format.LineAlignment = StringAlignment.Center;
                        break;
                    // "bottom" maps to Far, the bottom of its layout box, and other values, "top"
                    // among them, map to Near, at the top.
                    case "bottom":
                        format.LineAlignment = StringAlignment.Far;
                        break;
                    default:
                        format.LineAlignment = StringAlignment.Near;
                        break;
                }
            }
            Font font = new Font(fontName, float.Parse(fontSize), fontStyle);
            Brush brush = new SolidBrush(Color.FromName(fontColor));
            // The element's y is relative to its section: with a section top of 200 and y = 15,
            // the text is drawn at 215.
            g.DrawString(content, font, brush, float.Parse(text.Attributes["x"].InnerText), float.Parse(text.Attributes["y"].InnerText) + LocationY, format);
            font.Dispose();
            brush.Dispose();
            format.Dispose();
        }
    }
}
