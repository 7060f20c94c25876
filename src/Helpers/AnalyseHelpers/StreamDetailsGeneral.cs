/*
 * XML-bound general section of a media report, holding album, track name, duration, performer,
 * genre, year, comment and cover data as raw strings. Format carries XmlIgnore, so it is never
 * read from or written to XML.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    [Serializable]
    public class StreamDetailsGeneral
    {
        [XmlElement("album")]
        public string Album;

        [XmlElement("trackname")]
        public string TrackName;

        [XmlElement("tracknameposition")]
        public string TrackNamePosition;

        [XmlElement("duration")]
        public string Duration;

        [XmlElement("performer")]
        public string Performer;

        [XmlElement("genre")]
        public string Genre;

        [XmlElement("year")]
        public string Year;

        [XmlElement("comment")]
        public string Comment;

        [XmlElement("coverData")]
        public string CoverData;

        [XmlIgnore]
        public string Format;
    }
}
