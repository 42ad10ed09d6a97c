/*
 * Drives PrintControl through the example report: filling, captions, page settings, page setup,
 * preview, totals, printing and Excel export. Each test loads its own control through Host.Load.
 * Results are read from the held doc, the document's page settings, rendered pages, the static
 * Pages value, the written workbook, or label1, where failures are shown. Closing counts the forms
 * a click opens.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace ObteRio.Print.Tests
{
    public class PrintControlTests : Host
    {
        [Fact]
        public void FillControlWithDataHoldsTheReportAndEnablesTheButtons()
        {
            PrintControl control = Load(Example);
            // doc holds the template as loaded; its six tr become rows 2 to 7 in the Excel test
            // below.
            Assert.Equal("1000", control.doc["root"]["reporttable"].Attributes["y"].Value);
            Assert.Equal(6, control.doc["root"]["reporttable"]["table"].ChildNodes.Count);
            Assert.True(control.btnPageSetting.Enabled && control.btnPreview.Enabled && control.btnPrint.Enabled && control.BtnOutput.Enabled);
        }

        [Fact]
        public void LoadTakesTheCaptionsFromTheFaceTexts()
        {
            PrintControl control = new PrintControl();
            // Blanked first, so the asserted captions must be set when the form shows the control,
            // from the SimpleChinese texts of CGetDescription for language 0.
            control.btnPageSetting.Text = control.btnPreview.Text = control.btnPrint.Text = control.BtnOutput.Text = "";
            Form form = new Form();
            form.Controls.Add(control);
            form.Show();
            Assert.Equal(new[] { "页面设置", "打印预览", "打印", "转档" }, new[] { control.btnPageSetting.Text, control.btnPreview.Text, control.btnPrint.Text, control.BtnOutput.Text });
        }

        [Fact]
        public void LoadAppliesTheTemplatePageSettings()
        {
            PageSettings settings = Load(Example, true).printDocument1.DefaultPageSettings;
            Assert.False(settings.Landscape);
            Assert.Equal("A4", settings.PaperSize.PaperName);

            // An unknown paper name is expected to fall back to 827 by 1169 hundredths of an inch,
            // the A4 size, here turned landscape.
            settings = Load(Example.Replace(">false<", ">true<").Replace(">A4<", ">NoSuchPaper<"), true).printDocument1.DefaultPageSettings;
            Assert.True(settings.Landscape);
            Assert.Equal(new[] { 827, 1169 }, new[] { settings.PaperSize.Width, settings.PaperSize.Height });
        }

        [Fact]
        public void PageSettingOpensThePageSetupOnTheDocument()
        {
            PrintControl control = Load(Example.Replace(">false<", ">true<"), true);
            // The page setup is closed without confirming, so the template's landscape A4 stays on
            // the document.
            Assert.Equal(1, Closing(control.btnPageSetting.PerformClick));
            Assert.Same(control.printDocument1, control.pageSetupDialog1.Document);
            Assert.True(control.printDocument1.DefaultPageSettings.Landscape);
            Assert.Equal("A4", control.printDocument1.DefaultPageSettings.PaperSize.PaperName);
        }

        [Fact]
        public void PreviewLaysTheRowsOverTwoPages()
        {
            PrintControl control = Load(Example);
            control.label1.Text = "";
            Assert.NotEqual(0, Closing(control.btnPreview.PerformClick));
            Bitmap[] pages = Render(control);
            Assert.Equal(2, pages.Length);
            Assert.Equal("", control.label1.Text);

            // A weight that can't be summed cancels the job on the table's first page
            PrintControl broken = Load(Example.Replace(">3kg<", "><"));
            broken.label1.Text = "";
            Assert.Single(Render(broken));
            Assert.NotEqual("", broken.label1.Text);
            // Rendering the good control again gives the same first page, so the failed job does
            // not change a later one.
            Assert.True(Same(pages[0], Render(control)[0]));
        }

        [Theory]
        [InlineData("sum", "count", "43.5", "15", "4")]
        [InlineData("count", "sum", "5", "1", "23.5")]
        public void TotalsCoverThePageRowsAndAllRows(string pageType, string reportType, string firstPage, string secondPage, string report)
        {
            // Swaps operators through a placeholder: for count and sum, sum becomes page, count
            // becomes sum, then page becomes count; for sum and count, each name ends as it began.
            string xml = Example.Replace("\"sum\"", "\"page\"").Replace("\"count\"", "\"" + reportType + "\"").Replace("\"page\"", "\"" + pageType + "\"");
            Bitmap[] pages = Render(Load(xml));
            // Each page must match, pixel for pixel, the same report with its totals written as
            // plain figures: a page total for each page (for counts, 5 rows and then 1) and one
            // report total.
            Assert.True(Same(pages[0], Render(Load(Plain(Plain(xml, "&lt;&gt;", firstPage), "=", report)))[0]));
            Assert.True(Same(pages[1], Render(Load(Plain(Plain(xml, "&lt;&gt;", secondPage), "=", report)))[1]));
        }

        // The total text with that operator, as a plain text that holds the figure
        private static string Plain(string xml, string op, string figure)
        {
            // The [^>]* parts keep the match inside one tag, so attributes before totalflag stay
            // and the 0 content becomes the figure.
            return Regex.Replace(xml, " totalflag=\"true\"[^>]*operator=\"" + op + "\"[^>]*>0<", ">" + figure + "<");
        }

        [Fact]
        public void PrintRunsThroughEveryPageOnTheQueue()
        {
            PrintControl control = Load(Example);
            control.PrinterName = "PDF";
            control.label1.Text = "";
            control.btnPrint.PerformClick();
            Assert.Equal(2, PrintControl.Pages);
            Assert.Equal("", control.label1.Text);
        }

        [Fact]
        public void PrintToAPrinterThatIsNotThereShowsTheFailure()
        {
            PrintControl control = Load(Example);
            control.PrinterName = "NoSuchPrinter";
            control.label1.Text = "";
            // Reset because a print in an earlier test leaves its count in the static field.
            PrintControl.Pages = 0;
            Assert.Equal(0, Closing(control.btnPrint.PerformClick));
            Assert.Equal(0, PrintControl.Pages);
            Assert.NotEqual("", control.label1.Text);
        }

        [Fact]
        public void ExcelImportWritesTheSectionsAndTheTableRows()
        {
            PrintControl control = Load(Example);
            string path = Path.Combine(Path.GetTempPath(), "ObteRio.Print.Tests.xls");
            Assert.Equal(1, Closing(() => control.ExcelImport(path)));
            using (FileStream stream = File.OpenRead(path))
            {
                ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                // Ten rows: ReportHead at 0, PageHead with the column titles at 1, the six tr at 2
                // to 7, PageEnd at 8 and ReportEnd at 9.
                Assert.Equal(10, sheet.PhysicalNumberOfRows);
                Assert.Equal("出库单", sheet.GetRow(0).GetCell(0).StringCellValue);
                Assert.Equal("重量", sheet.GetRow(1).GetCell(3).StringCellValue);
                Assert.Equal("12.5kg", sheet.GetRow(2).GetCell(3).StringCellValue);
                Assert.Equal("电机", sheet.GetRow(7).GetCell(1).StringCellValue);
                Assert.Equal("本页重量合计", sheet.GetRow(8).GetCell(0).StringCellValue);
                Assert.Equal("原料及辅料件数", sheet.GetRow(9).GetCell(0).StringCellValue);
                // HasPageNum is true unless it is set, so the footer holds the page field.
                Assert.Equal("PAGE: " + HSSFFooter.Page, sheet.Footer.Center);
            }
        }

        [Fact]
        public void ExcelImportToAPathThatCannotBeWrittenShowsWhy()
        {
            PrintControl control = Load(Example);
            control.label1.Text = "";
            // The folder does not exist, so the write fails without opening a form and the reason
            // is shown in label1.
            Assert.Equal(0, Closing(() => control.ExcelImport("/no/such/folder/report.xls")));
            Assert.NotEqual("", control.label1.Text);
        }
    }
}
