/*
 * Base for printable report elements: three Draw overloads that do nothing and return false;
 * subclasses such as Text override the one they use.
 */
using System.Drawing;

namespace ObteRio.Print
{
    /// <summary>
    /// 打印元素基类
    /// </summary>
    public class PrintElement
    {
        public PrintElement()
        {
        }

        public virtual bool Draw(Graphics g)
        {
            return false;
        }

        public virtual void Draw(Graphics g, float LocationY, string TextValue)
        {
        }

        public virtual bool Draw(Graphics g, float LocationY, ref float Height)
        {
            return false;
        }
    }
}
