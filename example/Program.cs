/*
 * Starts a program that reads report.xml from the base folder into a DataSet, fills a PrintControl
 * with it, and runs a form sized to the control.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ObteRio.Print;

namespace Example
{
    /// <summary>
    /// 示例: a Form that hosts PrintControl with the report in report.xml
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            DataSet dsReport = new DataSet();
            dsReport.ReadXml(AppDomain.CurrentDomain.BaseDirectory + "report.xml");
            PrintControl printControl = new PrintControl();
            printControl.label1.Text = "RPT-0001 出库单";
            // Set before filling; with it on, the tests expect the template's orientation and
            // paper to show in the document's default page settings.
            printControl.CustomPageSize = true;
            printControl.BtnOutput.Visible = true;
            printControl.FillControlWithData(dsReport);
            Form form = new Form();
            form.Text = "ObteRio.Print";
            form.ClientSize = printControl.Size;
            form.Controls.Add(printControl);
            Application.Run(form);
        }
    }
}
