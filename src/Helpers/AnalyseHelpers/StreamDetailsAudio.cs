/*
 * XML-bound description of one audio track, with every value kept as raw text. Index has no
 * XmlElement attribute, so the serializer maps it to an element named Index rather than a
 * lowercase one.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    [Serializable]
    public class StreamDetailsAudio
    {
        public int Index;
        [XmlElement("channels")]
        public string Channels;

        [XmlElement("format")]
        public string Format;

        [XmlElement("format_profile")]
        public string FormatProfile;

        [XmlElement("language")]
        public string Language;

        [XmlElement("format_commercial")]
        public string FormatCommercial;

        [XmlElement("numberofdynamicobjects")]
        public string NumberOfDynamicObjects;

        [XmlElement("bedchannelcount")]
        public string BedChannelCount;
    }
}
