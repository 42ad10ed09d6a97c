/*
 * Draws a table described by an XML node, row by row, across as many calls to Draw as the
 * available height needs. Draw uses the first row's height to estimate how many rows fit, then
 * hands each row to DrawTR, which walks its cells, draws their borders and passes each cell to
 * DrawTD for the text. The static count keeps the index of the next row between calls and is
 * shared by every Table instance; Draw resets it to 0 once the last row is drawn. The caller keeps
 * calling Draw with a new Y and height while it returns true, and reads the height used back
 * through TableHeight.
 */
using System;
using System.Xml;
using System.Drawing;
namespace ObteRio.Print
{
  public  class Table:PrintElement
    {
        private XmlNode table;

        /// <summary>
        /// Because this cursor is static and shared by all tables, one table must run until Draw
        /// returns false before another table starts.
        /// </summary>
        public static int count = 0;

        public Table(XmlNode Table)
        {
            this.table = Table;
        }
        /// <summary>
        /// 做明细项
        /// </summary>
        public  override  bool Draw(Graphics g, float LocationY,ref float TableHeight)
        {
            //计算总长度
            float totalHeight = 0;
            int TRcount = 0;
            XmlNode tr;
            // The table's left edge, where every row begins; the attribute must be present or the
            // access throws.
            int x = int.Parse(table.Attributes["x"].InnerText);

            // A border of 0 turns off every grid line: pen becomes null, and DrawTR and the top
            // line both skip drawing.
            Pen pen = new Pen(Color.FromName(table.Attributes["bordercolor"].InnerText), float.Parse(table.Attributes["border"].InnerText));
            if (float.Parse(table.Attributes["border"].InnerText) == 0)
                pen = null;

            if (pen != null && table.FirstChild != null)
            {
                // DrawTR draws only the left, right and bottom edges, so the top edge of the first
                // row on each call comes from here, including on continuation pages.
                DrawTopLine(g, table, LocationY);
            }

            int height = 0;

            tr = table.ChildNodes[0];

            // A table with no rows draws nothing and returns false, leaving TableHeight and count
            // unchanged.
            if (tr == null)
                return false;

            if (tr.Attributes["height"].InnerText == "Default")
            {
                height = 30;
            }
            else
            {
                height = int.Parse(tr.Attributes["height"].InnerText);
            }

            // Rows that fit are estimated from the first row's height, whole rows only, e.g.
            // 300 / 30 = 10 rows and 345 / 30 gives 11.
            TRcount = (int)(TableHeight / height );

            // With 25 rows of 30 and a height of 300, the first call draws rows 0 to 9 and returns
            // true, the second draws rows 10 to 19, and the third draws rows 20 to 24, resets
            // count and returns false.
            for (int i = 0; i < TRcount; i++)
            {
                // Rows are indexed by the static cursor, not by i, so a later call resumes where
                // the previous one stopped.
                tr = table.ChildNodes[count];
                if (tr.Attributes["height"].InnerText == "Default")
                {
                    height = 30;
                }
                else
                {
                    height = int.Parse(tr.Attributes["height"].InnerText);
                }

                DrawTR(x, LocationY, tr, pen, g);

                // Each row moves Y down by its own height, which can differ from the first row's
                // height used for TRcount.
                LocationY += height;

                count++;
                totalHeight += height;

                if (count >= table.ChildNodes.Count)
                    break;
                // The check runs after the row is drawn, so the row that crosses the limit is
                // still drawn: with a limit of 300 and rows of 30 then 50, seven rows are drawn
                // for a total of 330.
                if (totalHeight >= TableHeight)
                    break;
            }

            if (pen != null)
                pen.Dispose();

            //如果还有剩下的行
            bool hasMoreRows = false;
            if (count < table.ChildNodes.Count)
            {
                hasMoreRows = true;
            }
            else
            {
                // Once all rows are done, the cursor returns to 0, so the next table, or a
                // reprint, starts at its first row.
                count = 0;
                hasMoreRows = false;
            }

            // On return, TableHeight holds the height actually used rather than the height that
            // was offered.
            TableHeight = totalHeight;

            return hasMoreRows;
        }

        //画明细第一行的顶部横线
        private void DrawTopLine(Graphics g,XmlNode table, float Y)
        {

            Pen pen = new Pen(Color.FromName(table.Attributes["bordercolor"].InnerText), float.Parse(table.Attributes["border"].InnerText));

            int length = 0;
            // The top line's length is the sum of the first row's cell widths, "Default" being 120
            // as in DrawTR.
            foreach (XmlNode td in table.FirstChild)
            {
                length += td.Attributes["width"].InnerText == "Default" ? 120 : int.Parse(td.Attributes["width"].InnerText);
            }

            int x = int.Parse(table.Attributes["x"].InnerText);
            g.DrawLine(pen, x, Y, x + length, Y);
            pen.Dispose();
        }

        //画一行，逐个单元格迭代
        private void DrawTR(int x, float y, XmlNode tr,Pen pen, Graphics g)
        {
            int height = 0;
            int width;
       
            if (tr.Attributes["height"].InnerText == "Default")
            {
                height = 30;
            }
            else
            {
                height = int.Parse(tr.Attributes["height"].InnerText);
            }

            if(pen!=null)
            {
                // This is the row's left edge; each cell adds its right and bottom edges, so the
                // grid closes without drawing any edge twice.
                g.DrawLine(pen, x, y, x, y + height);
            }

            foreach (XmlNode td in tr)
            {
                if (td.Attributes["width"].InnerText == "Default")
                {
                    width = 120;
                }
                else
                {
                    width = int.Parse(td.Attributes["width"].InnerText);
                }

                DrawTD(x, y, width, height, td, g);

                if (pen != null)
                {
                    g.DrawLine(pen, x + width, y, x + width, y + height);
                }


                if (pen != null)
                {
                    g.DrawLine(pen, x , y + height, x+width, y + height);
                }

                // x is a by-value copy, so moving it along does not change the caller's x: widths
                // 120 and 80 from x = 10 place the cells at 10 and 130, and the row ends at 210.
                x = x + width;
            }
        }

        private void DrawTD(int x, float y,
            int width,int height,XmlNode td,Graphics g)
        {
            FontStyle fontstyle = FontStyle.Regular;
            // b, i and u must all exist; only the exact text "true" adds a style, and the styles
            // combine, so b and u set to true give Bold and Underline together.
            if (td.Attributes["b"].InnerText == "true")
                fontstyle = fontstyle | FontStyle.Bold;
            if (td.Attributes["i"].InnerText == "true")
                fontstyle = fontstyle | FontStyle.Italic;
            if (td.Attributes["u"].InnerText == "true")
                fontstyle = fontstyle | FontStyle.Underline;

            string fontname;
            string fontsize;
            string fontcolor;
            
            // fontname, fontsize and fontcolor must all exist; the literal "Default" selects a
            // built-in font name, size 12 or black.
            if (td.Attributes["fontname"].InnerText == "Default")
            {
                fontname = "宋体";
            }
            else
            {
                fontname = td.Attributes["fontname"].InnerText;
            }
            if (td.Attributes["fontsize"].InnerText == "Default")
            {
                fontsize = "12";
            }
            else
            {
                fontsize = td.Attributes["fontsize"].InnerText;
            }
            if (td.Attributes["fontcolor"].InnerText == "Default")
            {
                fontcolor = "Black";
            }
            else
            {
                fontcolor = td.Attributes["fontcolor"].InnerText;
            }

            Font font = new Font(fontname,
                float.Parse(fontsize),
                fontstyle
                );
            Brush fontbrush = new SolidBrush(Color.FromName(fontcolor));

            StringFormat sf = new StringFormat();

            // align is required; "center" and "right" pick their alignment, and any other value
            // aligns the text left (Near).
            switch (td.Attributes["align"].Value)
            {
                case "center" :
                    sf.Alignment =StringAlignment.Center;
                    break;
                case "right":
                    sf.Alignment = StringAlignment.Far;
                    break;
                default :
                    sf.Alignment = StringAlignment.Near;
                    break;
            }

            // valign is optional; without it LineAlignment keeps the StringFormat default, Near,
            // so the text sits at the top of the cell.
            if (td.Attributes["valign"] != null)
            {
                switch (td.Attributes["valign"].Value)
                {

                    case "center":
                        sf.LineAlignment = StringAlignment.Center;
                        break;
                    case "bottom":
                        // "bottom" maps to Far, the bottom of the cell, and any other value, "top"
                        // among them, maps to Near.
                        sf.LineAlignment = StringAlignment.Far;
                        break;
                    default:
                        sf.LineAlignment = StringAlignment.Near;
                        break;
                }
            }

            // Only a wordwarp value of false, in any letter case, turns wrapping off; otherwise
            // the text wraps inside the cell.
            if (td.Attributes["wordwarp"] != null)
            {
                if (td.Attributes["wordwarp"].Value.ToLower() == "false")
                {
                    sf.FormatFlags = sf.FormatFlags | StringFormatFlags.NoWrap;
                }
            }

            // The text is laid out in the cell's rectangle, so both alignments are measured
            // against the cell.
            RectangleF rect = new RectangleF(x, y, width, height);

            g.DrawString(td.InnerText, font, fontbrush, rect, sf);
            font.Dispose();
            fontbrush.Dispose();
            sf.Dispose();
        }

    }
}
