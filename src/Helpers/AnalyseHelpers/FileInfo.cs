/*
 * XML-serializable holder for a streamdetails element, plus a MediaType string that XmlSerializer
 * skips.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    [System.Serializable]
    public class FileInfo
    {
        [XmlElement("streamdetails")]
        public StreamDetails StreamDetails;

        [XmlIgnore]
        public string MediaType;
    }
}
