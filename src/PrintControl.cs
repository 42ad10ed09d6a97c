/*
 * Turns a report XML into printed pages, a print preview or an export, from a small strip of
 * buttons. FillControlWithData loads a DataSet's XML into doc and enables the buttons. Each button
 * resets the static page counter and TableNotEnd before starting its job. printDocument1 drives
 * printing: BeginPrint resets the counters and Table.count, then pd_PrintPage runs once per page.
 * It measures the section heights under root/reporttable, draws each section with Text or Table
 * elements, and sets HasMorePages until the table rows and the report end are placed. Pages and
 * Table.count are static, so every instance in the process shares them.
 */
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

        /// <summary>
        /// Printer name that btnPrint_Click applies to printDocument1 only when it is non-empty;
        /// otherwise the document keeps the printer it already has.
        /// </summary>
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
        private LanguageVersion language = LanguageVersion.SimpleChinese;
        /// <summary>
        /// 是否有页码
        /// </summary>
        public bool HasPageNum
        {
            // HasPageNum controls the "PAGE: n" footer in pd_PrintPage and is also handed to the
            // export in ExcelImport.
            get { return _hasPageNum; }
            set { _hasPageNum = value; }
        }
        /// <summary>
        /// 自定义页面
        /// </summary>
        public bool CustomPageSize
        {
            // CustomPageSize is read only in PrintControl_Load, so it has an effect only if it is
            // set before the control first loads.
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
        /// True while table rows remain to be drawn. Each job start sets it back to true, and
        /// pd_PrintPage sets it from the table's Draw result. Once it is false, later pages count
        /// the table height as zero and leave the table undrawn, so only the report end still has
        /// to be placed.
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
            // pd_PrintPage is attached only after InitializeComponent, because printDocument1 is
            // created there. BeginPrint is wired inside InitializeComponent instead.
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

        /// <summary>
        /// All four buttons start disabled and are enabled together in FillControlWithData.
        /// BtnOutput also starts hidden, so a caller must make it visible before export can be used
        /// from the button.
        /// </summary>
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
            // The login's language picks the localized button captions; the same language later
            // selects the missing-printer message in btnPrint_Click.
            language = (LanguageVersion)LoginInfo.LoginEntity.Language;
            btnPageSetting.Text = CGetDescription.GetFaceTextDescription("FrmDepartPrint_PageSetting", language);
            btnPreview.Text = CGetDescription.GetFaceTextDescription("FrmDepartPrint_Preview", language);
            btnPrint.Text = CGetDescription.GetFaceTextDescription("FrmDepartPrint_Print", language);
            BtnOutput.Text = CGetDescription.GetFaceTextDescription("FrmDepartPrint_Output", language);
            // SettingPrinter reads doc, so FillControlWithData must already have run when the
            // control loads. On an empty XmlDocument, doc["root"] is null and the chained indexer
            // throws.
            if (this.CustomPageSize == true)
            {
                SettingPrinter();
            }
        }

        public void FillControlWithData(DataSet DSFilledModel)
        {
            // DataSet.GetXml names the root element after the DataSet, so the DataSet must be
            // named "root" for the doc["root"] lookups used throughout the control to succeed.
            this.doc.LoadXml(DSFilledModel.GetXml());
            this.btnPageSetting.Enabled = true;
            this.btnPreview.Enabled = true;
            this.btnPrint.Enabled = true;
            this.BtnOutput.Enabled = true;
        }

        public void SettingPrinter()
        {
            // Applies orientation and paper size from the optional root/pagesetting node. If that
            // node is absent, the printer defaults are left as they are.
            XmlNode pageSetting = this.doc["root"]["pagesetting"];
            if (pageSetting != null)
            {
                this.printDocument1.DefaultPageSettings.Landscape = bool.Parse(pageSetting["Landscape"].InnerText);
                string paperName = pageSetting["paperkind"].InnerText;
                bool paperFound = false;
                // The loop does not stop at the first hit, so if the printer lists a paper name
                // twice, the last matching entry is the one kept.
                foreach (PaperSize paperSize in this.printDocument1.PrinterSettings.PaperSizes)
                {
                    if (paperName == paperSize.PaperName)
                    {
                        this.printDocument1.DefaultPageSettings.PaperSize = paperSize;
                        paperFound = true;
                    }
                }
                if (!paperFound)
                {
                    // No printer paper matched the name, so a custom size is built from paperwidth
                    // and paperheight; PaperSize takes these in hundredths of an inch.
                    this.printDocument1.DefaultPageSettings.PaperSize = new PaperSize("Custom", int.Parse(pageSetting["paperwidth"].InnerText), int.Parse(pageSetting["paperheight"].InnerText));
                }
            }
        }

        /// <summary>
        /// Lays out one page in order: the report head (first page only), then the page head, the
        /// table, the page end, and the report end on the last page.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs ev)
        {
            Graphics g = ev.Graphics;
            bool hasMorePages = false;
            PrintElement printElement = null;
            float reportHeadHeight = 0f;
            float pageHeadHeight = 0f;
            float tableHeight = 0f;
            float locationY = 0f;
            float pageHeight = 0f;
            float templateTableHeight = 0f;
            float reportEndHeight = 0f;
            float pageEndHeight = 0f;
            bool printReportHead = false;
            bool reportEndFits = false;
            float availableHeight = 0f;
            int firstRowIndex = 0;
            int endRowIndex = 0;
            decimal total = 0m;
            decimal rowValue = 0m;
            bool rowMatches = false;
            int totalColumnIndex = 0;
            int operatorColumnIndex = 0;
            string totalType = "";
            string totalOperator = "";
            string[] operateValues = null;
            // pageHeight is the y attribute of reporttable, in the same units as the section
            // heights and the element coordinates read below.
            pageHeight = Convert.ToInt32(this.doc["root"]["reporttable"].Attributes["y"].InnerText.Trim());
            // The first pass only measures: it records each section's height from its y attribute,
            // so the fit checks can run before anything is drawn.
            foreach (XmlNode sectionNode in this.doc["root"]["reporttable"].ChildNodes)
            {
                string name = sectionNode.Name;
                if (name != null)
                {
                    if (name != "ReportHead")
                    {
                        if (name != "PageHead")
                        {
                            if (name != "table")
                            {
                                if (name != "ReportEnd")
                                {
                                    if (name == "PageEnd")
                                    {
                                        pageEndHeight = Convert.ToInt32(sectionNode.Attributes["y"].InnerText.Trim());
                                    }
                                }
                                else
                                {
                                    reportEndHeight = Convert.ToInt32(sectionNode.Attributes["y"].InnerText.Trim());
                                }
                            }
                            else if (this.TableNotEnd)
                            {
                                // Once the table has finished on an earlier page, its height
                                // counts as zero, which leaves the whole body free for the report
                                // end.
                                templateTableHeight = Convert.ToInt32(sectionNode.Attributes["y"].InnerText.Trim());
                            }
                            else
                            {
                                templateTableHeight = 0f;
                            }
                        }
                        else
                        {
                            pageHeadHeight = Convert.ToInt32(sectionNode.Attributes["y"].InnerText.Trim());
                        }
                    }
                    else if (Pages == 1)
                    {
                        // Pages is still 1 only on the first page, so the report head is measured
                        // and drawn there alone. Later pages start the page head at the top.
                        reportHeadHeight = Convert.ToInt32(sectionNode.Attributes["y"].InnerText.Trim());
                        printReportHead = true;
                    }
                    else
                    {
                        reportHeadHeight = 0f;
                    }
                }
            }
            // When a check fails, nothing is drawn and HasMorePages keeps its default of false, so
            // the job ends after this page.
            if (reportHeadHeight + pageHeadHeight + pageEndHeight >= pageHeight)
            {
                MessageBox.Show("模板设定错误,页头,页尾和报表头高度和已经大于页面高度!");
            }
            else if (reportEndHeight + pageHeadHeight + pageEndHeight >= pageHeight)
            {
                MessageBox.Show("模板设定错误,页头,页尾和报表尾高度和已经大于页面高度!");
            }
            else
            {
                // Worked example: with a page of 1000 and a report head of 150, page head of 50
                // and page end of 50, availableHeight is 750. A template table of 800 is then
                // capped at 750.
                availableHeight = pageHeight - reportHeadHeight - pageHeadHeight - pageEndHeight;
                if (availableHeight >= templateTableHeight)
                {
                    tableHeight = templateTableHeight;
                }
                else
                {
                    tableHeight = availableHeight;
                }
                // The second pass draws in node order, and that order matters. The PageEnd totals
                // and the ReportEnd fit test use firstRowIndex, endRowIndex and tableHeight, which
                // are set only after the table node has been handled.
                foreach (XmlNode sectionNode in this.doc["root"]["reporttable"].ChildNodes)
                {
                    try
                    {
                        string name = sectionNode.Name;
                        if (name != null)
                        {
                            if (name != "ReportHead")
                            {
                                if (name != "PageHead")
                                {
                                    if (name != "table")
                                    {
                                        if (name != "PageEnd")
                                        {
                                            if (name == "ReportEnd")
                                            {
                                                // Worked example: with availableHeight 750, the
                                                // table shrinking tableHeight to 600 and a report
                                                // end of 100, 100 <= 150, so it fits.
                                                if (reportEndHeight <= availableHeight - tableHeight)
                                                {
                                                    reportEndFits = true;
                                                }
                                                // The report end is drawn only on the page where the
                                                // table finishes. If it does not fit, hasMorePages
                                                // is forced true below. The next page then has
                                                // TableNotEnd false and a table height of zero, so
                                                // the report end fits there.
                                                if (reportEndFits && !hasMorePages)
                                                {
                                                    // The report end sits below the page end, which
                                                    // itself starts right after the table.
                                                    locationY = reportHeadHeight + pageHeadHeight + tableHeight + pageEndHeight;
                                                    foreach (XmlNode reportEndNode in sectionNode.ChildNodes)
                                                    {
                                                        printElement = new Text(reportEndNode);
                                                        if (reportEndNode.Attributes["totalflag"] == null)
                                                        {
                                                            printElement.Draw(g, locationY, "");
                                                        }
                                                        else if (reportEndNode.Attributes["totalflag"].Value != "true")
                                                        {
                                                            printElement.Draw(g, locationY, "");
                                                        }
                                                        else
                                                        {
                                                            totalType = reportEndNode.Attributes["totaltype"].InnerText.Trim();
                                                            totalColumnIndex = Convert.ToInt32(reportEndNode.Attributes["totallinename"].InnerText);
                                                            operatorColumnIndex = Convert.ToInt32(reportEndNode.Attributes["operatorlinename"].InnerText);
                                                            totalOperator = reportEndNode.Attributes["operator"].InnerText;
                                                            string operateValue = reportEndNode.Attributes["operatevalue"].InnerText;
                                                            operateValues = operateValue.Split(new char[]
                                                            {
                                                                '|'
                                                            });
                                                            rowMatches = false;
                                                            total = 0m;
                                                            // Report-end totals scan every row of the table
                                                            // node, not just the rows on this page, so they
                                                            // cover the whole report.
                                                            for (int i = 0; i < this.doc["root"]["reporttable"]["table"].ChildNodes.Count; i++)
                                                            {
                                                                XmlNode rowNode = this.doc["root"]["reporttable"]["table"].ChildNodes[i];
                                                                if (totalOperator == "=")
                                                                {
                                                                    // With operatevalue "A|B" and a row whose operator
                                                                    // column is "B", the first value does not match and
                                                                    // the second does, so rowMatches ends true. A sum
                                                                    // then adds that row's number; a count adds 1.
                                                                    foreach (string value in operateValues)
                                                                    {
                                                                        if (rowNode.ChildNodes[operatorColumnIndex].InnerText.Trim() == value)
                                                                        {
                                                                            rowMatches = true;
                                                                            if (totalType == "sum")
                                                                            {
                                                                                // rowValue keeps its last value between rows and is
                                                                                // only added when the row matches, so the reset of
                                                                                // rowMatches inside the loop is what keeps rows from
                                                                                // being counted twice.
                                                                                rowValue = this.GetNumberFromString(rowNode.ChildNodes[totalColumnIndex].InnerText.Trim());
                                                                            }
                                                                            break;
                                                                        }
                                                                        rowMatches = false;
                                                                    }
                                                                }
                                                                else if (totalOperator == "<>")
                                                                {
                                                                    foreach (string value in operateValues)
                                                                    {
                                                                        if (rowNode.ChildNodes[operatorColumnIndex].InnerText.Trim() != value)
                                                                        {
                                                                            rowMatches = true;
                                                                            if (totalType == "sum")
                                                                            {
                                                                                rowValue = this.GetNumberFromString(rowNode.ChildNodes[totalColumnIndex].InnerText.Trim());
                                                                            }
                                                                            break;
                                                                        }
                                                                        rowMatches = false;
                                                                    }
                                                                }
                                                                if (rowMatches)
                                                                {
                                                                    if (totalType == "sum")
                                                                    {
                                                                        total += rowValue;
                                                                    }
                                                                    else if (totalType == "count")
                                                                    {
                                                                        total += 1m;
                                                                    }
                                                                }
                                                            }
                                                            // total.ToString() is never empty (zero prints as
                                                            // "0"), so Text.Draw always shows the computed total
                                                            // instead of the node's own text.
                                                            printElement.Draw(g, locationY, total.ToString());
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    reportEndHeight = 0f;
                                                }
                                                if (!reportEndFits && !hasMorePages)
                                                {
                                                    hasMorePages = true;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The page end starts right after the table, using
                                            // tableHeight as the table's Draw call left it, so it
                                            // follows the rows actually printed.
                                            locationY = reportHeadHeight + pageHeadHeight + tableHeight;
                                            foreach (XmlNode pageEndNode in sectionNode.ChildNodes)
                                            {
                                                printElement = new Text(pageEndNode);
                                                if (pageEndNode.Attributes["totalflag"] == null)
                                                {
                                                    printElement.Draw(g, locationY, "");
                                                }
                                                else if (pageEndNode.Attributes["totalflag"].Value != "true")
                                                {
                                                    printElement.Draw(g, locationY, "");
                                                }
                                                else
                                                {
                                                    totalType = pageEndNode.Attributes["totaltype"].InnerText.Trim();
                                                    totalColumnIndex = Convert.ToInt32(pageEndNode.Attributes["totallinename"].InnerText);
                                                    operatorColumnIndex = Convert.ToInt32(pageEndNode.Attributes["operatorlinename"].InnerText);
                                                    totalOperator = pageEndNode.Attributes["operator"].InnerText;
                                                    string operateValue = pageEndNode.Attributes["operatevalue"].InnerText;
                                                    operateValues = operateValue.Split(new char[]
                                                    {
                                                        '|'
                                                    });
                                                    rowMatches = false;
                                                    total = 0m;
                                                    // Page totals cover only the rows drawn on this
                                                    // page, from the Table.count value before drawing
                                                    // (firstRowIndex) up to endRowIndex.
                                                    for (int i = firstRowIndex; i < endRowIndex; i++)
                                                    {
                                                        XmlNode rowNode = this.doc["root"]["reporttable"]["table"].ChildNodes[i];
                                                        if (totalOperator == "=")
                                                        {
                                                            foreach (string value in operateValues)
                                                            {
                                                                if (rowNode.ChildNodes[operatorColumnIndex].InnerText.Trim() == value)
                                                                {
                                                                    rowMatches = true;
                                                                    if (totalType == "sum")
                                                                    {
                                                                        rowValue = this.GetNumberFromString(rowNode.ChildNodes[totalColumnIndex].InnerText.Trim());
                                                                    }
                                                                    break;
                                                                }
                                                                rowMatches = false;
                                                            }
                                                        }
                                                        else if (totalOperator == "<>")
                                                        {
                                                            foreach (string value in operateValues)
                                                            {
                                                                if (rowNode.ChildNodes[operatorColumnIndex].InnerText.Trim() != value)
                                                                {
                                                                    rowMatches = true;
                                                                    if (totalType == "sum")
                                                                    {
                                                                        rowValue = this.GetNumberFromString(rowNode.ChildNodes[totalColumnIndex].InnerText.Trim());
                                                                    }
                                                                    break;
                                                                }
                                                                rowMatches = false;
                                                            }
                                                        }
                                                        if (rowMatches)
                                                        {
                                                            if (totalType == "sum")
                                                            {
                                                                total += rowValue;
                                                            }
                                                            else if (totalType == "count")
                                                            {
                                                                total += 1m;
                                                            }
                                                        }
                                                    }
                                                    printElement.Draw(g, locationY, total.ToString());
                                                }
                                            }
                                        }
                                    }
                                    else if (this.TableNotEnd)
                                    {
                                        printElement = new Table(sectionNode);
                                        locationY = reportHeadHeight + pageHeadHeight;
                                        // Table.count is read before drawing to mark the first row
                                        // this page prints, for the page-end totals.
                                        firstRowIndex = Table.count;
                                        // Draw returns true while more rows remain and, through
                                        // ref, may shrink tableHeight to the height it actually used.
                                        hasMorePages = printElement.Draw(g, locationY, ref tableHeight);
                                        // When Table.count reads zero after drawing, the page-end
                                        // range runs to the last child of the table node.
                                        if (Table.count != 0)
                                        {
                                            endRowIndex = Table.count;
                                        }
                                        else
                                        {
                                            endRowIndex = sectionNode.ChildNodes.Count;
                                        }
                                        // The table's result decides whether later pages still
                                        // draw rows; the first pass on the next page reads this to
                                        // zero out the table height.
                                        this.TableNotEnd = hasMorePages;
                                    }
                                }
                                else
                                {
                                    foreach (XmlNode headNode in sectionNode.ChildNodes)
                                    {
                                        printElement = new Text(headNode);
                                        // Each page-head element is placed relative to the bottom
                                        // of the report head. On pages after the first, that
                                        // offset is 0.
                                        locationY = reportHeadHeight;
                                        printElement.Draw(g, locationY, "");
                                    }
                                }
                            }
                            else if (printReportHead)
                            {
                                foreach (XmlNode reportHeadNode in sectionNode.ChildNodes)
                                {
                                    printElement = new Text(reportHeadNode);
                                    // Report-head elements are drawn with a section top of 0, so
                                    // their own y attributes place them from the top of the page.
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
                    // The label is centred roughly on the margin area and sits 60 units above the
                    // bottom edge of the page. Worked example: with a margin width of 650 and a
                    // left margin of 100, it starts at x = 325 + 100 - 30 = 395.
                    g.DrawString("PAGE: " + Pages.ToString(), font, brush, ev.MarginBounds.Width / 2 + ev.MarginBounds.Left - 30, ev.PageBounds.Height - 60);
                    font.Dispose();
                    brush.Dispose();
                }
                if (hasMorePages)
                {
                    // Counting the page here, before HasMorePages is returned, is what makes the
                    // next call see Pages above 1 and skip the report head.
                    Pages++;
                }
                ev.HasMorePages = hasMorePages;
            }
        }

        private void btnPageSetting_Click(object sender, EventArgs e)
        {
            this.pageSetupDialog1.ShowDialog();
            this.printDocument1.DefaultPageSettings = this.pageSetupDialog1.PageSettings;
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            try
            {
                // Resets the shared counters so the preview restarts at page 1. The preview
                // renders through printDocument1, which also raises BeginPrint.
                Pages = 1;
                this.TableNotEnd = true;
                this.printPreviewDialog1.Document = this.printDocument1;
                // Fixes the preview window at 950 by 700, five units from the top-left corner of
                // the screen.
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
                // An empty PrinterName leaves printDocument1 on its current printer, normally the
                // system default.
                if (!string.IsNullOrEmpty(this.PrinterName))
                {
                    this.printDocument1.PrinterSettings.PrinterName = this.PrinterName;
                }
                // IsValid is false when the named printer is not installed. The user then gets a
                // localized message and nothing prints.
                if (!this.printDocument1.PrinterSettings.IsValid)
                {
                    MessageBox.Show(CGetDescription.GetFaceTextDescription("FrmDepartPrint_NotFoundPrinter", this.language));
                }
                else
                {
                    // Counters are reset before Print() so a repeated print starts again from page
                    // 1 with the full table.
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

        /// <summary>
        /// Hands the loaded report XML, the output path and the page-number flag to ToExcel. A
        /// failure is shown in label1 instead of being thrown to the caller.
        /// </summary>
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
                GC.Collect();
            }
        }

        private void BtnOutput_Click(object sender, EventArgs e)
        {
            // Resets the same shared print state as the other buttons before exporting.
            Pages = 1;
            this.TableNotEnd = true;
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = "c:\\";
            saveFileDialog.Filter = "excel files (*.xls)|*.xls";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            // Only an OK result exports; cancelling the save dialog leaves everything untouched.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (saveFileDialog.CheckFileExists)
                {
                    File.Delete(saveFileDialog.FileName);
                }
                this.ExcelImport(saveFileDialog.FileName);
            }
        }

        private void printDocument1_BeginPrint(object sender, PrintEventArgs e)
        {
            // Runs at the start of every print or preview job, so each job begins with page 1, a
            // table still to draw and Table.count back at zero.
            Pages = 1;
            this.TableNotEnd = true;
            Table.count = 0;
        }

        /// <summary>
        /// Reads the leading run of digits and dots and stops at the first other character. Worked
        /// example: "12.5kg" gives "12.5", which becomes 12.5. If the first character is neither a
        /// digit nor a dot, numberText stays empty and Convert.ToDecimal throws a FormatException.
        /// Inside pd_PrintPage, the per-section catch then cancels the job.
        /// </summary>
        private decimal GetNumberFromString(string InputString)
        {
            string digits = "0123456789.";
            string numberText = "";
            for (int i = 0; i < InputString.Length; i++)
            {
                if (digits.IndexOf(InputString.Substring(i, 1)) != -1)
                {
                    numberText += InputString.Substring(i, 1);
                }
                else
                {
                    break;
                }
            }
            return Convert.ToDecimal(numberText);
        }
	}
}
