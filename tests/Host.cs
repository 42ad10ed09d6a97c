using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObteRio.Print;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObteRio.Print.Tests
{
    /// <summary>
    /// Hosts PrintControl as a program does, and closes every form a test leaves open.
    /// </summary>
    public class Host : IDisposable
    {
        public static string Example = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "report.xml"));

        /// <summary>
        /// A small template: {0} the text's fontsize, {1} an attribute of the text and the td,
        /// {2} the row height, {3} the td width, {4} the report end height.
        /// </summary>
        public static string Template(string fontsize, string attribute, string height, string width, string reportEnd)
        {
            const string style = "b=\"false\" i=\"false\" u=\"false\" fontname=\"Default\" fontcolor=\"Default\" align=\"left\"";
            return "<root><reporttable y=\"1000\"><ReportHead y=\"100\"><text " + style + " fontsize=\"" + fontsize + "\" x=\"100\" y=\"50\"" + attribute + ">标题</text></ReportHead>"
                + "<PageHead y=\"50\" /><table x=\"100\" y=\"600\" border=\"1\" bordercolor=\"Black\"><tr height=\"" + height + "\"><td " + style + " fontsize=\"12\" width=\"" + width + "\"" + attribute + ">1</td></tr></table>"
                + "<PageEnd y=\"40\" /><ReportEnd y=\"" + reportEnd + "\" /></reporttable></root>";
        }

        public static PrintControl Load(string xml, bool customPageSize = false)
        {
            PrintControl control = new PrintControl();
            control.CustomPageSize = customPageSize;
            Form form = new Form();
            form.Controls.Add(control);
            DataSet dataSet = new DataSet();
            dataSet.ReadXml(new StringReader(xml));
            control.FillControlWithData(dataSet);
            form.Show();
            return control;
        }

        /// <summary>
        /// Prints the control's document as the preview does and hands back the pages.
        /// </summary>
        public static Bitmap[] Render(PrintControl control)
        {
            PreviewPrintController preview = new PreviewPrintController();
            control.printDocument1.PrintController = preview;
            control.printDocument1.Print();
            return preview.GetPreviewPageInfo().Select(page => new Bitmap(page.Image)).ToArray();
        }

        public static bool Same(Bitmap one, Bitmap other)
        {
            return Pixels(one).SequenceEqual(Pixels(other));
        }

        private static byte[] Pixels(Bitmap bitmap)
        {
            BitmapData data = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[data.Stride * data.Height];
            System.Runtime.InteropServices.Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
            bitmap.UnlockBits(data);
            return pixels;
        }

        /// <summary>
        /// Runs action and closes each form that it opens, as a user would; hands back how many.
        /// </summary>
        public static int Closing(Action action)
        {
            int closed = 0;
            Form[] open = Application.OpenForms.Cast<Form>().ToArray();
            Timer timer = new Timer();
            timer.Interval = 300;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Except(open).ToArray())
                {
                    form.Close();
                    closed++;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return closed;
        }

        public void Dispose()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                form.Dispose();
            }
        }
    }
}
