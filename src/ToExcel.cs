using System.IO;
using System.Xml;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ToExcel
{
    /// <summary>
    /// 报表转档为Excel
    /// </summary>
    public class ToExcel
    {
        private bool _hasPageNum = true;
        /// <summary>
        /// 是否有页码
        /// </summary>
        public bool HasPageNum
        {
            get { return _hasPageNum; }
            set { _hasPageNum = value; }
        }

        /// <summary>
        /// Writes root/reporttable to one sheet in document order: one row for each text section,
        /// one row for each tr of the table. Texts are written as the template holds them, and an
        /// existing file is overwritten.
        /// </summary>
        public void BuildExcel(string FileName, XmlDocument doc)
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            int rowIndex = 0;
            foreach (XmlNode xmlNode in doc["root"]["reporttable"].ChildNodes)
            {
                switch (xmlNode.Name)
                {
                    case "table":
                        foreach (XmlNode tr in xmlNode.ChildNodes)
                        {
                            WriteRow(sheet.CreateRow(rowIndex++), tr);
                        }
                        break;
                    case "ReportHead":
                    case "PageHead":
                    case "PageEnd":
                    case "ReportEnd":
                        WriteRow(sheet.CreateRow(rowIndex++), xmlNode);
                        break;
                }
            }
            if (this.HasPageNum)
            {
                sheet.Footer.Center = "PAGE: " + HSSFFooter.Page;
            }
            using (FileStream stream = new FileStream(FileName, FileMode.Create))
            {
                workbook.Write(stream);
            }
        }

        //一行，每个子节点一个单元格
        private void WriteRow(IRow row, XmlNode xmlNode)
        {
            int cellIndex = 0;
            foreach (XmlNode cellNode in xmlNode.ChildNodes)
            {
                row.CreateCell(cellIndex++).SetCellValue(cellNode.InnerText);
            }
        }
    }
}
