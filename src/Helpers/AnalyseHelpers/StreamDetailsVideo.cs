/*
 * XML-bound video stream description in which every value is kept as a string, including numeric
 * ones such as width, height and colour depth. HDR_Format, colorDepth and MultiView_Count keep
 * their exact mixed-case element names.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    [Serializable]
    public class StreamDetailsVideo
    {
        [XmlElement("codec")]
        public string Codec;

        [XmlElement("duration")]
        public string Duration;

        [XmlElement("framerate")]
        public string FrameRate;

        [XmlElement("height")]
        public string Height;

        [XmlElement("width")]
        public string Width;

        [XmlElement("HDR_Format")]
        public string HDR;

        [XmlElement("scantype")]
        public string ScanType;

        [XmlElement("colorDepth")]
        public string ColorDepth;

        [XmlElement("MultiView_Count")]
        public string MultiViewCount;
    }
}
