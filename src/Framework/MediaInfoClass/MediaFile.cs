/*
 * Exposes a media file's per-kind stream lists on top of GeneralStream, which is opened either
 * from a file path or from a System.IO.Stream read in chunks. Each of the six kind properties
 * hides the base member of the same name. On first read it builds a dictionary keyed by zero-based
 * stream index, using the base's mediaInfo handle and that kind's count. Later reads return that
 * same dictionary.
 */
using System.Collections.Generic;
using Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass;

namespace Assets.Scripts.Framework.MediaInfoClass
{
    public sealed class MediaFile : GeneralStream
    {
        public MediaFile(string filePath)
            : base(filePath)
        {
        }

        /// <summary>
        /// Without an explicit size, chunkSize is 65536, which is handed unchanged to the base
        /// constructor.
        /// </summary>
        public MediaFile(System.IO.Stream stream, int chunkSize = 65536)
            : base(stream, chunkSize)
        {
        }

        /// <summary>
        /// Stays null until Video is first read. videoCount is read at that moment only, so the
        /// dictionary is never rebuilt.
        /// </summary>
        IDictionary<int, VideoStream> _Video;
        /// <summary>
        /// Declared new, so code holding a GeneralStream reference reaches the base member, not
        /// this dictionary.
        /// </summary>
        public new IDictionary<int, VideoStream> Video
        {
            get
            {
                if (_Video == null)
                {
                    // The count doubles as initial capacity; a count of zero yields an empty
                    // dictionary, not null.
                    _Video = new Dictionary<int, VideoStream>(videoCount);
                    for (int i = 0; i < videoCount; i++)
                    {
                        // Keys run from 0 to videoCount-1; for example, two video streams give
                        // keys 0 and 1, each wrapper bound to its own index in mediaInfo.
                        _Video.Add(i, new VideoStream(mediaInfo, i));
                    }
                }
                return _Video;
            }
        }

        IDictionary<int, AudioStream> _Audio;
        public new IDictionary<int, AudioStream> Audio
        {
            get
            {
                if (_Audio == null)
                {
                    _Audio = new Dictionary<int, AudioStream>(audioCount);
                    for (int i = 0; i < audioCount; i++)
                    {
                        _Audio.Add(i, new AudioStream(mediaInfo, i));
                    }
                }
                return _Audio;
            }
        }

        IDictionary<int, TextStream> _Text;
        public new IDictionary<int, TextStream> Text
        {
            get
            {
                if (_Text == null)
                {
                    _Text = new Dictionary<int, TextStream>(textCount);
                    for (int i = 0; i < textCount; i++)
                    {
                        _Text.Add(i, new TextStream(mediaInfo, i));
                    }
                }
                return _Text;
            }
        }

        IDictionary<int, ImageStream> _Image;
        public new IDictionary<int, ImageStream> Image
        {
            get
            {
                if (_Image == null)
                {
                    _Image = new Dictionary<int, ImageStream>(imageCount);
                    for (int i = 0; i < imageCount; i++)
                    {
                        _Image.Add(i, new ImageStream(mediaInfo, i));
                    }
                }
                return _Image;
            }
        }

        IDictionary<int, ChapterStream> _Chapter;
        public new IDictionary<int, ChapterStream> Chapter
        {
            get
            {
                if (_Chapter == null)
                {
                    _Chapter = new Dictionary<int, ChapterStream>(chapterCount);
                    for (int i = 0; i < chapterCount; i++)
                    {
                        _Chapter.Add(i, new ChapterStream(mediaInfo, i));
                    }
                }
                return _Chapter;
            }
        }

        IDictionary<int, MenuStream> _Menu;
        /// <summary>
        /// Menu follows the same lazy pattern as the other five kinds. The dictionary is built once
        /// and handed to every later caller, so changes a caller makes to it persist.
        /// </summary>
        public new IDictionary<int, MenuStream> Menu
        {
            get
            {
                if (_Menu == null)
                {
                    _Menu = new Dictionary<int, MenuStream>(menuCount);
                    for (int i = 0; i < menuCount; i++)
                    {
                        _Menu.Add(i, new MenuStream(mediaInfo, i));
                    }
                }
                return _Menu;
            }
        }
    }
}
