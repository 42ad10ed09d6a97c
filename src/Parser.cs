/*
 * Maps an XML node to a print element by its tag name: "text" and "table" get their own classes,
 * and any other name yields a plain PrintElement.
 */
using System.Xml;

namespace ObteRio.Print
{
   public  class Parser
    {
        public Parser()
        { }
        public static PrintElement CreateElement(XmlNode element)
        {
            PrintElement Element=null;
            switch (element.Name)
            {
                case "text":
                    Element = new Text(element);
                    break;
                case "table":
                    Element = new Table(element);
                    break;
                // Unknown tags still produce an object, so this method never returns null.
                default:
                    Element = new PrintElement();
                    break;
            }
            return Element;
        }
    }


}
