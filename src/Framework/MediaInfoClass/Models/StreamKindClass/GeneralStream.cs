using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass
{
    /// <summary>
    /// One stream of a MediaInfo XML report (the output of "mediainfo --Output=XML", as the
    /// MediaInfo helpers write it). Opened on a report, it is the General stream and counts the
    /// streams of each kind.
    /// </summary>
    public abstract class GeneralStream
    {
        /// <summary>
        /// The whole report.
        /// </summary>
        protected readonly XDocument mediaInfo;

        /// <summary>
        /// Reads the report at filePath.
        /// </summary>
        protected GeneralStream(string filePath)
            : this(XDocument.Load(filePath))
        {
        }

        /// <summary>
        /// Reads the report from stream, chunkSize bytes at a time.
        /// </summary>
        protected GeneralStream(Stream stream, int chunkSize)
            : this(XDocument.Load(new BufferedStream(stream, chunkSize)))
        {
        }

        /// <summary>
        /// A stream of the report; MediaFile's callers read no field of a stream.
        /// </summary>
        protected GeneralStream(XDocument mediaInfo)
        {
            this.mediaInfo = mediaInfo;
        }

        protected int videoCount
        {
            get { return Tracks("Video").Count(); }
        }

        protected int audioCount
        {
            get { return Tracks("Audio").Count(); }
        }

        protected int textCount
        {
            get { return Tracks("Text").Count(); }
        }

        protected int imageCount
        {
            get { return Tracks("Image").Count(); }
        }

        protected int chapterCount
        {
            get { return Tracks("Chapters").Count(); }
        }

        protected int menuCount
        {
            get { return Tracks("Menu").Count(); }
        }

        /// <summary>
        /// Tracks of one kind in report order; element names are matched without their namespace.
        /// </summary>
        private IEnumerable<XElement> Tracks(string kind)
        {
            return mediaInfo.Descendants().Where(k => k.Name.LocalName == "track" && (string)k.Attribute("type") == kind);
        }
    }

    public sealed class VideoStream : GeneralStream
    {
        public VideoStream(XDocument mediaInfo, int index)
            : base(mediaInfo)
        {
        }
    }

    public sealed class AudioStream : GeneralStream
    {
        public AudioStream(XDocument mediaInfo, int index)
            : base(mediaInfo)
        {
        }
    }

    public sealed class TextStream : GeneralStream
    {
        public TextStream(XDocument mediaInfo, int index)
            : base(mediaInfo)
        {
        }
    }

    public sealed class ImageStream : GeneralStream
    {
        public ImageStream(XDocument mediaInfo, int index)
            : base(mediaInfo)
        {
        }
    }

    public sealed class ChapterStream : GeneralStream
    {
        public ChapterStream(XDocument mediaInfo, int index)
            : base(mediaInfo)
        {
        }
    }

    public sealed class MenuStream : GeneralStream
    {
        public MenuStream(XDocument mediaInfo, int index)
            : base(mediaInfo)
        {
        }
    }
}
