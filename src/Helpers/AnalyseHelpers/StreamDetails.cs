/*
 * XML-serializable container for the streams of one media report. It holds lists of audio,
 * subtitle, video and general entries, each bound to repeated elements of a lowercase name and
 * starting empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    [Serializable]
    public class StreamDetails
    {
        [XmlElement("audio")]
        public List<StreamDetailsAudio> Audios = new List<StreamDetailsAudio>();

        [XmlElement("subtitle")]
        public List<StreamDetailsSubtitle> Subtitles = new List<StreamDetailsSubtitle>();

        [XmlElement("video")]
        public List<StreamDetailsVideo> Videos = new List<StreamDetailsVideo>();

        [XmlElement("general")]
        public List<StreamDetailsGeneral> General = new List<StreamDetailsGeneral>();
    }
}
