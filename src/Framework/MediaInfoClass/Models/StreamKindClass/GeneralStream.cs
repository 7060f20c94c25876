using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass
{
    /// <summary>
    /// One stream of a MediaInfo XML report (the output of "mediainfo --Output=XML", as the
    /// MediaInfo helpers write it): the fields of its "track" element, by element name. Opened on a
    /// report, it is the General stream and counts the streams of each kind.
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
            : this(XDocument.Load(filePath), "General", 0)
        {
        }

        /// <summary>
        /// Reads the report from stream, chunkSize bytes at a time.
        /// </summary>
        protected GeneralStream(Stream stream, int chunkSize)
            : this(XDocument.Load(new BufferedStream(stream, chunkSize)), "General", 0)
        {
        }

        /// <summary>
        /// The index-th stream of the kind ("Video", "Audio", ...); no fields when the report has
        /// no such stream.
        /// </summary>
        protected GeneralStream(XDocument mediaInfo, string kind, int index)
        {
            this.mediaInfo = mediaInfo;
            var track = Tracks(kind).ElementAtOrDefault(index);
            Properties = new Dictionary<string, string>();
            if (track != null)
            {
                // A field repeated in one track keeps its first value.
                foreach (var field in track.Elements())
                {
                    if (!Properties.ContainsKey(field.Name.LocalName))
                    {
                        Properties.Add(field.Name.LocalName, field.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Field values by name, e.g. "Format" gives "AVC".
        /// </summary>
        public IDictionary<string, string> Properties { get; private set; }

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
            : base(mediaInfo, "Video", index)
        {
        }
    }

    public sealed class AudioStream : GeneralStream
    {
        public AudioStream(XDocument mediaInfo, int index)
            : base(mediaInfo, "Audio", index)
        {
        }
    }

    public sealed class TextStream : GeneralStream
    {
        public TextStream(XDocument mediaInfo, int index)
            : base(mediaInfo, "Text", index)
        {
        }
    }

    public sealed class ImageStream : GeneralStream
    {
        public ImageStream(XDocument mediaInfo, int index)
            : base(mediaInfo, "Image", index)
        {
        }
    }

    /// <summary>
    /// MediaInfo names this kind "Chapters".
    /// </summary>
    public sealed class ChapterStream : GeneralStream
    {
        public ChapterStream(XDocument mediaInfo, int index)
            : base(mediaInfo, "Chapters", index)
        {
        }
    }

    public sealed class MenuStream : GeneralStream
    {
        public MenuStream(XDocument mediaInfo, int index)
            : base(mediaInfo, "Menu", index)
        {
        }
    }
}
