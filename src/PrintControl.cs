using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Xml;
using System.Data;
using Velvelin.Face.SystemUserLogin;
using Velvelin.CommonUtility;
using Velvelin.CommonUtility.PublicDefinition;

namespace ObteRio.Print
{
	/// <summary>
	/// Renders an XML report template through a PrintDocument; the page counter and the
	/// table-finished flag must be reset before every preview, print or export, because the print
	/// handler reads them across pages.
	/// </summary>
	public class PrintControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// 页面设置按钮
        /// </summary>
        public System.Windows.Forms.Button btnPageSetting;
        /// <summary>
        /// 打印预览按钮
        /// </summary>
        public System.Windows.Forms.Button btnPreview;
        /// <summary>
        /// 打印按钮
        /// </summary>
        public System.Windows.Forms.Button btnPrint;
        /// <summary>
        /// 报表编码标签
        /// </summary>
        public System.Windows.Forms.Label label1;
        /// <summary>
        /// 打印预览
        /// </summary>
        public System.Windows.Forms.PrintPreviewDialog printPreviewDialog1;
        /// <summary>
        /// 页面设置
        /// </summary>
        public System.Windows.Forms.PageSetupDialog pageSetupDialog1;
        /// <summary>
        /// 打印文档
        /// </summary>
        public System.Drawing.Printing.PrintDocument printDocument1;
        /// <summary>
        /// 转档按钮
        /// </summary>
        public System.Windows.Forms.Button BtnOutput;

        private string _strPrinter;
        public string PrinterName
        {
            get { return _strPrinter; }
            set { _strPrinter = value; }
        }
        //语言版本
        /// <summary>
        /// 语言版本
        /// </summary>
        private LanguageVersion strLanguage = LanguageVersion.SimpleChinese;
        /// <summary>
        /// 是否有页码
        /// </summary>
        public bool HasPageNum
        {
            get { return _hasPageNum; }
            set { _hasPageNum = value; }
        }
        /// <summary>
        /// 自定义页面
        /// </summary>
        public bool CustomPageSize
        {
            get { return _CustomPageSize; }
            set { _CustomPageSize = value; }
        }
        #region 定义变量和实体

        public System.ComponentModel.Container components = null;
        #region 打印变量
        /// <summary>
        /// 打印XML
        /// </summary>
        public XmlDocument doc = new XmlDocument();
        /// <summary>
        /// 页数
        /// </summary>
        public static int Pages = 1;
        /// <summary>
        /// Cleared once the table reports that it has printed its last row; later pages then give
        /// the table no height and stop drawing it.
        /// </summary>
        private bool TableNotEnd = true;
        private bool _CustomPageSize = false;
        private bool _hasPageNum = true;
        #endregion
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public PrintControl()
        {
            InitializeComponent();
            // Wired here rather than in the designer code; every page of preview and print goes
            // through pd_PrintPage.
            printDocument1.PrintPage += new PrintPageEventHandler(pd_PrintPage);
        }

		#region Component Designer generated code

		protected override void Dispose( bool disposing )
		{
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintControl));
            this.btnPageSetting = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.btnPrint = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
            this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.BtnOutput = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnPageSetting
            // 
            this.btnPageSetting.Enabled = false;
            this.btnPageSetting.Location = new System.Drawing.Point(384, 8);
            this.btnPageSetting.Name = "btnPageSetting";
            this.btnPageSetting.Size = new System.Drawing.Size(72, 23);
            this.btnPageSetting.TabIndex = 0;
            this.btnPageSetting.Text = "页面设置";
            this.btnPageSetting.Click += new System.EventHandler(this.btnPageSetting_Click);
            // 
            // btnPreview
            // 
            this.btnPreview.Enabled = false;
            this.btnPreview.Location = new System.Drawing.Point(464, 8);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(72, 23);
            this.btnPreview.TabIndex = 1;
            this.btnPreview.Text = "打印预览";
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Enabled = false;
            this.btnPrint.Location = new System.Drawing.Point(544, 8);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(48, 23);
            this.btnPrint.TabIndex = 2;
            this.btnPrint.Text = "打印";
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Beige;
            this.label1.ForeColor = System.Drawing.Color.Blue;
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(368, 18);
            this.label1.TabIndex = 3;
            this.label1.Text = "label1";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // printPreviewDialog1
            // 
            this.printPreviewDialog1.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.printPreviewDialog1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.printPreviewDialog1.ClientSize = new System.Drawing.Size(400, 300);
            this.printPreviewDialog1.Enabled = true;
            this.printPreviewDialog1.Icon = ((System.Drawing.Icon)(resources.GetObject("printPreviewDialog1.Icon")));
            this.printPreviewDialog1.Name = "printPreviewDialog1";
            this.printPreviewDialog1.Visible = false;
            // 
            // pageSetupDialog1
            // 
            this.pageSetupDialog1.Document = this.printDocument1;
            // 
            // printDocument1
            // 
            this.printDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_BeginPrint);
            // 
            // BtnOutput
            // 
            this.BtnOutput.Enabled = false;
            this.BtnOutput.Location = new System.Drawing.Point(600, 8);
            this.BtnOutput.Name = "BtnOutput";
            this.BtnOutput.Size = new System.Drawing.Size(64, 23);
            this.BtnOutput.TabIndex = 4;
            this.BtnOutput.Text = "转档";
            this.BtnOutput.Visible = false;
            this.BtnOutput.Click += new System.EventHandler(this.BtnOutput_Click);
            // 
            // PrintControl
            // 
            this.Controls.Add(this.BtnOutput);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnPrint);
            this.Controls.Add(this.btnPreview);
            this.Controls.Add(this.btnPageSetting);
            this.Name = "PrintControl";
            this.Size = new System.Drawing.Size(680, 40);
            this.Load += new System.EventHandler(this.PrintControl_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private void PrintControl_Load(object sender, EventArgs e)
        {
            strLanguage = (LanguageVersion)Velvelin.Face.SystemUserLogin.LoginInfo.LoginEntity.Language;
            btnPageSetting.Text = CGetDescription.GetFaceTextDescription("FrmDepartPrint_PageSetting", strLanguage);
            btnPreview.Text = CGetDescription.GetFaceTextDescription("FrmDepartPrint_Preview", strLanguage);
            btnPrint.Text = CGetDescription.GetFaceTextDescription("FrmDepartPrint_Print", strLanguage);
            BtnOutput.Text = CGetDescription.GetFaceTextDescription("FrmDepartPrint_Output", strLanguage);
            // Only when CustomPageSize is set does the template's pagesetting node override the
            // printer's default page settings.
            if (this.CustomPageSize == true)
            {
                SettingPrinter();
            }
        }

        public void FillControlWithData(DataSet DSFilledModel)
        {
            this.doc.LoadXml(DSFilledModel.GetXml());
            this.btnPageSetting.Enabled = true;
            this.btnPreview.Enabled = true;
            this.btnPrint.Enabled = true;
            this.BtnOutput.Enabled = true;
        }

        public void SettingPrinter()
        {
            // Throws if doc has no root element; a missing pagesetting node just leaves the
            // printer defaults as they are.
            XmlNode xmlNode = this.doc["root"]["pagesetting"];
            if (!(xmlNode == null))
            {
                this.printDocument1.DefaultPageSettings.Landscape = bool.Parse(xmlNode["Landscape"].InnerText);
                string innerText = xmlNode["paperkind"].InnerText;
                bool flag = false;
                // Matches the template's paper name exactly against the printer's paper list; if
                // several match, the last one wins.
                foreach (PaperSize paperSize in this.printDocument1.PrinterSettings.PaperSizes)
                {
                    if (innerText == paperSize.PaperName)
                    {
                        this.printDocument1.DefaultPageSettings.PaperSize = paperSize;
                        flag = true;
                    }
                }
                // No named paper matched, so a custom size is built from paperwidth and
                // paperheight, in hundredths of an inch as PaperSize expects.
                if (!flag)
                {
                    this.printDocument1.DefaultPageSettings.PaperSize = new PaperSize("Custom", int.Parse(xmlNode["paperwidth"].InnerText), int.Parse(xmlNode["paperheight"].InnerText));
                }
            }
        }

        /// <summary>
        /// Lays out one page in order: the report head (first page only), then the page head, the
        /// table, the page end, and the report end on the last page. num is the report head height,
        /// num2 the page head, num5 the page height, num6 the table height, num7 the report end and
        /// num8 the page end.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs ev)
        {
            Graphics g = ev.Graphics;
            bool flag = false;
            PrintElement printElement = null;
            float num = 0f;
            float num2 = 0f;
            float num3 = 0f;
            float num4 = 0f;
            float num5 = 0f;
            float num6 = 0f;
            float num7 = 0f;
            float num8 = 0f;
            bool flag2 = false;
            bool flag3 = false;
            float num9 = 0f;
            int num10 = 0;
            int count2 = 0;
            decimal num11 = 0m;
            decimal number = 0m;
            bool flag4 = false;
            int num12 = 0;
            int num13 = 0;
            string text = "";
            string text2 = "";
            string[] array = null;
            // The reporttable y attribute is taken as the full usable page height. For example,
            // 1000 minus a report head of 100, a page head of 50 and a page end of 40 leaves 810
            // for the table.
            num5 = (float)Convert.ToInt32(this.doc["root"]["reporttable"].Attributes["y"].InnerText.Trim());
            foreach (XmlNode xmlNode in this.doc["root"]["reporttable"].ChildNodes)
            {
                string name = xmlNode.Name;
                if (name != null)
                {
                    if (!(name == "ReportHead"))
                    {
                        if (!(name == "PageHead"))
                        {
                            if (!(name == "table"))
                            {
                                if (!(name == "ReportEnd"))
                                {
                                    if (name == "PageEnd")
                                    {
                                        num8 = (float)Convert.ToInt32(xmlNode.Attributes["y"].InnerText.Trim());
                                    }
                                }
                                else
                                {
                                    num7 = (float)Convert.ToInt32(xmlNode.Attributes["y"].InnerText.Trim());
                                }
                            }
                            else if (this.TableNotEnd)
                            {
                                num6 = (float)Convert.ToInt32(xmlNode.Attributes["y"].InnerText.Trim());
                            }
                            else
                            {
                                num6 = 0f;
                            }
                        }
                        else
                        {
                            num2 = (float)Convert.ToInt32(xmlNode.Attributes["y"].InnerText.Trim());
                        }
                    }
                    else if (Pages == 1)
                    {
                        num = (float)Convert.ToInt32(xmlNode.Attributes["y"].InnerText.Trim());
                        flag2 = true;
                    }
                    else
                    {
                        num = 0f;
                    }
                }
            }
            // With no room left for the table, nothing is drawn and HasMorePages stays false, so
            // printing stops after a message.
            if (num + num2 + num8 >= num5)
            {
                MessageBox.Show("模板设定错误,页头,页尾和报表头高度和已经大于页面高度!");
            }
            else if (num7 + num2 + num8 >= num5)
            {
                MessageBox.Show("模板设定错误,页头,页尾和报表尾高度和已经大于页面高度!");
            }
            else
            {
                // The height the table may use on this page; the table is capped at the smaller of
                // this and its own template height.
                num9 = num5 - num - num2 - num8;
                if (num9 >= num6)
                {
                    num3 = num6;
                }
                else
                {
                    num3 = num9;
                }
                foreach (XmlNode xmlNode2 in this.doc["root"]["reporttable"].ChildNodes)
                {
                    try
                    {
                        string name = xmlNode2.Name;
                        if (name != null)
                        {
                            if (!(name == "ReportHead"))
                            {
                                if (!(name == "PageHead"))
                                {
                                    if (!(name == "table"))
                                    {
                                        if (!(name == "PageEnd"))
                                        {
                                            if (name == "ReportEnd")
                                            {
                                                // The report end prints only if the space left under
                                                // the table can hold it. If it cannot fit, the page
                                                // is forced to continue so it prints on the next
                                                // page.
                                                if (num7 <= num9 - num3)
                                                {
                                                    flag3 = true;
                                                }
                                                if (flag3 && !flag)
                                                {
                                                    // The report end goes directly under the table
                                                    // block, offset by the page end height.
                                                    num4 = num + num2 + num3 + num8;
                                                    foreach (XmlNode xmlNode3 in xmlNode2.ChildNodes)
                                                    {
                                                        printElement = new Text(xmlNode3);
                                                        if (xmlNode3.Attributes["totalflag"] == null)
                                                        {
                                                            printElement.Draw(g, num4, "");
                                                        }
                                                        else if (xmlNode3.Attributes["totalflag"].Value != "true")
                                                        {
                                                            printElement.Draw(g, num4, "");
                                                        }
                                                        else
                                                        {
                                                            text = xmlNode3.Attributes["totaltype"].InnerText.Trim();
                                                            num12 = Convert.ToInt32(xmlNode3.Attributes["totallinename"].InnerText);
                                                            num13 = Convert.ToInt32(xmlNode3.Attributes["operatorlinename"].InnerText);
                                                            text2 = xmlNode3.Attributes["operator"].InnerText;
                                                            string operateValue = xmlNode3.Attributes["operatevalue"].InnerText;
                                                            array = operateValue.Split(new char[]
                                                            {
                                                                '|'
                                                            });
                                                            flag4 = false;
                                                            num11 = 0m;
                                                            // Report totals scan every table row. A "="
                                                            // condition matches when the value equals any of the
                                                            // '|'-separated values; a "<>" condition matches
                                                            // when it differs from at least one of them.
                                                            for (int i = 0; i < this.doc["root"]["reporttable"]["table"].ChildNodes.Count; i++)
                                                            {
                                                                XmlNode rowNode = this.doc["root"]["reporttable"]["table"].ChildNodes[i];
                                                                if (text2 == "=")
                                                                {
                                                                    foreach (string value in array)
                                                                    {
                                                                        if (rowNode.ChildNodes[num13].InnerText.Trim() == value)
                                                                        {
                                                                            flag4 = true;
                                                                            if (text == "sum")
                                                                            {
                                                                                // number keeps its last value between rows and is
                                                                                // only added when the row matches, so the reset of
                                                                                // flag4 inside the loop is what keeps rows from
                                                                                // being counted twice.
                                                                                number = this.GetNumberFromString(rowNode.ChildNodes[num12].InnerText.Trim());
                                                                            }
                                                                            break;
                                                                        }
                                                                        flag4 = false;
                                                                    }
                                                                }
                                                                else if (text2 == "<>")
                                                                {
                                                                    foreach (string value in array)
                                                                    {
                                                                        if (rowNode.ChildNodes[num13].InnerText.Trim() != value)
                                                                        {
                                                                            flag4 = true;
                                                                            if (text == "sum")
                                                                            {
                                                                                number = this.GetNumberFromString(rowNode.ChildNodes[num12].InnerText.Trim());
                                                                            }
                                                                            break;
                                                                        }
                                                                        flag4 = false;
                                                                    }
                                                                }
                                                                if (flag4)
                                                                {
                                                                    if (text == "sum")
                                                                    {
                                                                        num11 += number;
                                                                    }
                                                                    else if (text == "count")
                                                                    {
                                                                        num11 += 1m;
                                                                    }
                                                                }
                                                            }
                                                            printElement.Draw(g, num4, num11.ToString());
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    num7 = 0f;
                                                }
                                                if (!flag3 && !flag)
                                                {
                                                    flag = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The page end sits right after the table's height on
                                            // this page, not at the bottom edge of the paper.
                                            num4 = num + num2 + num3;
                                            foreach (XmlNode xmlNode4 in xmlNode2.ChildNodes)
                                            {
                                                printElement = new Text(xmlNode4);
                                                if (xmlNode4.Attributes["totalflag"] == null)
                                                {
                                                    printElement.Draw(g, num4, "");
                                                }
                                                else if (xmlNode4.Attributes["totalflag"].Value != "true")
                                                {
                                                    printElement.Draw(g, num4, "");
                                                }
                                                else
                                                {
                                                    text = xmlNode4.Attributes["totaltype"].InnerText.Trim();
                                                    num12 = Convert.ToInt32(xmlNode4.Attributes["totallinename"].InnerText);
                                                    num13 = Convert.ToInt32(xmlNode4.Attributes["operatorlinename"].InnerText);
                                                    text2 = xmlNode4.Attributes["operator"].InnerText;
                                                    string innerText2 = xmlNode4.Attributes["operatevalue"].InnerText;
                                                    array = innerText2.Split(new char[]
                                                    {
                                                        '|'
                                                    });
                                                    flag4 = false;
                                                    num11 = 0m;
                                                    // Page totals cover only the rows drawn on this
                                                    // page, from the Table.count value before drawing
                                                    // (num10) up to count2.
                                                    for (int i = num10; i < count2; i++)
                                                    {
                                                        XmlNode xmlNode5 = this.doc["root"]["reporttable"]["table"].ChildNodes[i];
                                                        string a = text2;
                                                        if (a != null)
                                                        {
                                                            if (a == "=")
                                                            {
                                                                string[] array2 = array;
                                                                for (int j = 0; j < array2.Length; j++)
                                                                {
                                                                    string b = array2[j];
                                                                    if (xmlNode5.ChildNodes[num13].InnerText.Trim() == b)
                                                                    {
                                                                        flag4 = true;
                                                                        if (text == "sum")
                                                                        {
                                                                            number = this.GetNumberFromString(xmlNode5.ChildNodes[num12].InnerText.Trim());
                                                                        }
                                                                        break;
                                                                    }
                                                                    flag4 = false;
                                                                }
                                                            }
                                                            else if (a == "<>")
                                                            {
                                                                string[] array3 = array;
                                                                for (int k = 0; k < array3.Length; k++)
                                                                {
                                                                    string b2 = array3[k];
                                                                    if (xmlNode5.ChildNodes[num13].InnerText.Trim() != b2)
                                                                    {
                                                                        flag4 = true;
                                                                        if (text == "sum")
                                                                        {
                                                                            number = this.GetNumberFromString(xmlNode5.ChildNodes[num12].InnerText.Trim());
                                                                        }
                                                                        break;
                                                                    }
                                                                    flag4 = false;
                                                                }
                                                            }
                                                        }
                                                        if (flag4)
                                                        {
                                                            string text3 = text;
                                                            if (text3 != null)
                                                            {
                                                                if (text3 == "sum")
                                                                {
                                                                    num11 += number;
                                                                }
                                                                else if (text3 == "count")
                                                                {
                                                                    num11 += 1m;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    printElement.Draw(g, num4, num11.ToString());
                                                }
                                            }
                                        }
                                    }
                                    else if (this.TableNotEnd)
                                    {
                                        printElement = new Table(xmlNode2);
                                        num4 = num + num2;
                                        // Table.count is static and read before and after Draw, so
                                        // it gives the range of rows printed on this page; zero
                                        // after Draw is taken to mean all rows.
                                        num10 = Table.count;
                                        // Draw returns true while more rows remain and, through
                                        // ref, may shrink num3 to the height it actually used.
                                        flag = printElement.Draw(g, num4, ref num3);
                                        if (Table.count != 0)
                                        {
                                            count2 = Table.count;
                                        }
                                        else
                                        {
                                            count2 = xmlNode2.ChildNodes.Count;
                                        }
                                        this.TableNotEnd = flag;
                                    }
                                }
                                else
                                {
                                    foreach (XmlNode headNode in xmlNode2.ChildNodes)
                                    {
                                        printElement = new Text(headNode);
                                        num4 = num;
                                        printElement.Draw(g, num4, "");
                                    }
                                }
                            }
                            else if (flag2)
                            {
                                foreach (XmlNode reportHeadNode in xmlNode2.ChildNodes)
                                {
                                    printElement = new Text(reportHeadNode);
                                    printElement.Draw(g, 0f, "");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing section cancels the job rather than printing on without it.
                        this.label1.Text = ex.Message;
                        ev.Cancel = true;
                    }
                }
                if (this.HasPageNum)
                {
                    Font font = new Font("黑体", 12f);
                    Brush brush = new SolidBrush(Color.Black);
                    // The page number is placed about 30 units left of the margin centre and 60
                    // units above the bottom of the page.
                    g.DrawString("PAGE: " + Pages.ToString(), font, brush, (float)(ev.MarginBounds.Width / 2 + ev.MarginBounds.Left - 30), (float)(ev.PageBounds.Height - 60));
                    font.Dispose();
                    brush.Dispose();
                }
                // The counter only advances when another page follows, so after the last page it
                // holds the final page number.
                if (flag)
                {
                    Pages++;
                }
                ev.HasMorePages = flag;
            }
        }

        private void btnPageSetting_Click(object sender, EventArgs e)
        {
            this.pageSetupDialog1.ShowDialog();
            // Settings are copied back even when the dialog is cancelled, which is harmless
            // because the dialog edits the document's own settings.
            this.printDocument1.DefaultPageSettings = this.pageSetupDialog1.PageSettings;
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            try
            {
                // Preview drives the same PrintPage handler, so the state is reset here as well as
                // in BeginPrint.
                Pages = 1;
                this.TableNotEnd = true;
                this.printPreviewDialog1.Document = this.printDocument1;
                this.printPreviewDialog1.SetDesktopBounds(5, 5, 950, 700);
                this.printPreviewDialog1.ShowDialog();
            }
            catch (Exception ex)
            {
                this.label1.Text = ex.Message;
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(this.PrinterName))
                {
                    // An empty PrinterName keeps the system default printer.
                    this.printDocument1.PrinterSettings.PrinterName = this.PrinterName;
                }
                if (!this.printDocument1.PrinterSettings.IsValid)
                {
                    MessageBox.Show(CGetDescription.GetFaceTextDescription("FrmDepartPrint_NotFoundPrinter", this.strLanguage));
                }
                else
                {
                    Pages = 1;
                    this.TableNotEnd = true;
                    this.printDocument1.Print();
                }
            }
            catch (Exception ex)
            {
                this.label1.Text = ex.Message;
            }
        }

        public void ExcelImport(string OutPutPath)
        {
            try
            {
                ToExcel.ToExcel toExcel = new ToExcel.ToExcel();
                toExcel.HasPageNum = this._hasPageNum;
                toExcel.BuildExcel(OutPutPath, this.doc);
                MessageBox.Show("写入成功!");
            }
            catch (Exception ex)
            {
                this.label1.Text = ex.Message;
            }
            finally
            {
                // A forced collection after exporting, presumably to release the spreadsheet
                // objects that ToExcel holds.
                GC.Collect();
            }
        }

        private void BtnOutput_Click(object sender, EventArgs e)
        {
            Pages = 1;
            this.TableNotEnd = true;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = "c:\\";
            saveFileDialog.Filter = "excel files (*.xls)|*.xls";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // CheckFileExists is the dialog's option flag, true by default, not a test of
                // whether the file exists; File.Delete does nothing when the file is missing.
                if (saveFileDialog.CheckFileExists)
                {
                    File.Delete(saveFileDialog.FileName);
                }
                this.ExcelImport(saveFileDialog.FileName);
            }
        }

        private void printDocument1_BeginPrint(object sender, PrintEventArgs e)
        {
            Pages = 1;
            this.TableNotEnd = true;
            Table.count = 0;
        }

        /// <summary>
        /// Reads only the leading digits and dots, so "12.5kg" gives 12.5. An empty string or text
        /// that begins with another character makes Convert.ToDecimal throw, and "1.2.3" throws as
        /// well.
        /// </summary>
        private decimal GetNumberFromString(string InputString)
        {
            string text = "0123456789.";
            string text2 = "";
            for (int i = 0; i < InputString.Length; i++)
            {
                if (text.IndexOf(InputString.Substring(i, 1)) != -1)
                {
                    text2 += InputString.Substring(i, 1);
                }
                else
                {
                    break;
                }
            }
            return Convert.ToDecimal(text2);
        }
	}
}
