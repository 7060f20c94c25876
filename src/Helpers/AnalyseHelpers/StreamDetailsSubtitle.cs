/*
 * XML-bound subtitle stream, carrying only its language as raw text.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    public class StreamDetailsSubtitle
    {
        [XmlElement("language")]
        public string Language;
    }
}
