/*
 * Parses an XML string with no resolver, so no external resources are fetched, and collects the
 * text of every value element.
 */
using System.Collections.Generic;
using System.Xml;

namespace Assets.Scripts.Components.Subtitles
{
    static class ParsingXml
    {
        public static List<string> Parser(string xmlBrut)
        {
            List<string> listResult = new List<string>();
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(xmlBrut);

            // Elements come back in document order, and a nested value's text also appears inside
            // its parent's text. Malformed XML makes LoadXml throw.
            XmlNodeList list = xmldoc.GetElementsByTagName("value");
            foreach (XmlNode vals in list)
            {
                listResult.Add(vals.InnerText);
            }
            return listResult;
        }
    }
}
