/*
 * Checks layout and drawing of reports built from Host.Template: which element a node name yields,
 * when the report end moves to a new page, how a table stops at whole rows, and that odd font
 * sizes, default widths, empty tables and valign all draw. A render is taken to have gone through
 * when label1, cleared first, is still empty afterwards.
 */
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace ObteRio.Print.Tests
{
    public class LayoutTests : Host
    {
        [Fact]
        public void CreateElementChoosesByNodeName()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<r><text /><table /><line /></r>");
            Assert.IsType<Text>(Parser.CreateElement(doc.DocumentElement.ChildNodes[0]));
            Assert.IsType<Table>(Parser.CreateElement(doc.DocumentElement.ChildNodes[1]));
            // Any other name, here line, is expected to give the plain PrintElement.
            Assert.IsType<PrintElement>(Parser.CreateElement(doc.DocumentElement.ChildNodes[2]));
        }

        [Fact]
        public void ReportEndThatDoesNotFitUnderTheTableGoesToANewPage()
        {
            Assert.Equal(2, Render(Load(Template("12", "", "600", "100", "300"))).Length);
        }

        [Fact]
        public void TableDrawsWholeRowsOnly()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<table x=\"0\" border=\"0\" bordercolor=\"Black\">" + string.Concat(Enumerable.Repeat("<tr height=\"Default\" />", 13)) + "</table>");
            float height = 345;
            int count;
            using (Bitmap bitmap = new Bitmap(10, 10))
            {
                new Table(doc.DocumentElement).Draw(Graphics.FromImage(bitmap), 0, ref height);
                // count is static, so it is reset for the tests that run after this one; Host
                // turns off parallel runs.
                count = Table.count;
                Table.count = 0;
            }
            // Starting from 345, eleven rows and a height of 330 fit a default row of 30: 11 × 30
            // = 330, while 12 × 30 = 360 would pass 345.
            Assert.Equal(11, count);
            Assert.Equal(330, height);
        }

        [Theory]
        [InlineData("10.5", "100")]
        [InlineData("12", "Default")]
        public void FractionalFontSizesAndDefaultWidthsAreDrawn(string fontsize, string width)
        {
            PrintControl control = Load(Template(fontsize, "", "60", width, "60"));
            control.label1.Text = "";
            Render(control);
            Assert.Equal("", control.label1.Text);
        }

        [Fact]
        public void TableWithoutRowsIsDrawnEmpty()
        {
            // Strips the single tr, so the table is drawn with no rows.
            PrintControl control = Load(Regex.Replace(Template("12", "", "60", "100", "60"), "<tr.*</tr>", ""));
            control.label1.Text = "";
            Assert.Single(Render(control));
            Assert.Equal("", control.label1.Text);
        }

        [Fact]
        public void ValignTopIsTheDefaultAndBottomMovesTheText()
        {
            // A 300 high row leaves room below the text for bottom alignment to move it.
            Bitmap plain = Render(Load(Template("12", "", "300", "100", "60")))[0];
            Assert.True(Same(plain, Render(Load(Template("12", " valign=\"top\"", "300", "100", "60")))[0]));
            Assert.False(Same(plain, Render(Load(Template("12", " valign=\"bottom\"", "300", "100", "60")))[0]));
        }
    }
}
