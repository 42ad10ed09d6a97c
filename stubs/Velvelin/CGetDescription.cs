// Stand-in for the host application's framework: the face texts that PrintControl asks for, in
// Simplified Chinese only.
using System.Collections.Generic;
using Velvelin.CommonUtility.PublicDefinition;

namespace Velvelin.CommonUtility.PublicDefinition
{
    /// <summary>
    /// 语言版本
    /// </summary>
    public enum LanguageVersion
    {
        SimpleChinese = 0
    }
}

namespace Velvelin.CommonUtility
{
    public class CGetDescription
    {
        private static Dictionary<string, string> SimpleChinese = new Dictionary<string, string>
        {
            { "FrmDepartPrint_PageSetting", "页面设置" },
            { "FrmDepartPrint_Preview", "打印预览" },
            { "FrmDepartPrint_Print", "打印" },
            { "FrmDepartPrint_Output", "转档" },
            { "FrmDepartPrint_NotFoundPrinter", "找不到打印机!" }
        };

        /// <summary>
        /// 取界面文字; a key that is not held comes back as the key
        /// </summary>
        public static string GetFaceTextDescription(string Key, LanguageVersion Language)
        {
            string text;
            if (Language == LanguageVersion.SimpleChinese && SimpleChinese.TryGetValue(Key, out text))
            {
                return text;
            }
            return Key;
        }
    }
}
