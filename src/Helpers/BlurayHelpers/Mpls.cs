/*
 * Reads a Blu-ray MPLS playlist into header, play-item and playlist-mark objects, and uses them to
 * find a disc's main feature. Mpls parses in its constructor: the header gives byte offsets of the
 * play-item and mark sections, and all multi-byte fields are big-endian. Times are 45 kHz ticks
 * truncated to whole seconds. MplsHelper scans BDMV/PLAYLIST, mounting an .iso first, and keeps
 * the longest playlist that does not repeat a clip. It then maps a time within the whole movie to
 * an M2TS file and an offset inside it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System;

namespace Assets.Scripts.Helpers.BlurayHelpers
{
    public class Mpls
    {
        private string _filePath;
        private byte[] _mplsData;

        public bool isValid { get; private set; }
        public bool SeemsToRepeatTrack;

        public MplsHeader Header { get; set; } = new MplsHeader();
        public MplsPlaylist Playlist { get; set; } = new MplsPlaylist();
        public MplsPlaylistMark PlaylistMark { get; set; } = new MplsPlaylistMark();

        public int TotalDurationInSeconds;

        public Mpls(string filePath)
        {
            _filePath = filePath;

            Parse();
        }

        private void Parse()
        {
            try
            {
                _mplsData = File.ReadAllBytes(_filePath);

                // Files under 320 bytes are left invalid without parsing. Any exception is
                // swallowed, so a partly filled object with isValid false can result.
                if (_mplsData == null || _mplsData.Length < 320)
                    return;

                // Sections parse in order and stop at the first failure, since the later ones use
                // offsets read by ParseHeader.
                isValid = ParseHeader() && ParsePlaylist() && ParsePlaylistMark();
            }
            catch { }
        }

        private bool ParseHeader()
        {
            Header.Type = Encoding.ASCII.GetString(_mplsData, 0, 4);

            if (Header.Type != "MPLS")
                return false;

            Header.Version = Encoding.ASCII.GetString(_mplsData, 4, 4);
            Header.PlayListStartPos = GetIntFromFourOctets(8); // PlayList internal address
            Header.PlayListMarkStartPos = GetIntFromFourOctets(12); // PlayList Marks internal address
            Header.ExtensionDataStartPos = GetIntFromFourOctets(16); // Extension Data internal address (Blu-ray BDAV / Blu-ray BDMV)
            Header.ApplicationInfoPlaylist = GetIntFromFourOctets(40); // Segment Playlist DataStructure length

            // Rejects the file when the bytes after offset 44 are fewer than eight per unit of the
            // value at offset 40. E.g. a 400-byte file passes for 10 (356 >= 80) but fails for 50
            // (356 < 400).
            if ((_mplsData.Length - 44) < Header.ApplicationInfoPlaylist * 8)
                return false;

            Header.PlaybackType = GetIntFromSingleOctet(45); // Playlist Type
            // The two-byte count at offset 46 is read only for playback types 2 and 3; otherwise
            // PlaybackCount stays 0.
            if (Header.PlaybackType == 2 || Header.PlaybackType == 3) // (Random, Shuffle)
            {
                Header.PlaybackCount = GetIntFromTwoOctets(46); // PlayList Date Auto Playing Count
            }
            Header.MiscellaneousFlags = GetIntFromSingleOctet(56);

            return true;
        }

        private bool ParsePlaylist()
        {
            Playlist.Length = GetIntFromFourOctets(Header.PlayListStartPos); // PlayList length
            Playlist.ItemCount = GetIntFromTwoOctets(Header.PlayListStartPos + 6); // How many file are in there
            Playlist.SubPathCount = GetIntFromTwoOctets(Header.PlayListStartPos + 8);

            // Items start 10 bytes into the section: after the 4-byte length, two skipped bytes,
            // and the two 2-byte counts.
            var playItemStart = Header.PlayListStartPos + 10;
            for (int i = 0; i < Playlist.ItemCount; i++)
            {
                var playItem = ParsePlayItem(playItemStart);
                if (playItem == null)
                    return false;

                // A clip name seen earlier flags the playlist as repeating, but the item is still
                // kept and parsing continues.
                if (Playlist.MplsPlayItems.Any(k => k.Name == playItem.Name))
                    SeemsToRepeatTrack = true;

                Playlist.MplsPlayItems.Add(playItem);

                // The stored length excludes the item's own 2-byte length field, e.g. an item at
                // offset 100 with length 80 puts the next item at 182.
                playItemStart += playItem.Length + 2; // because not include "Length"
            }

            return true;
        }

        private MplsPlayItem ParsePlayItem(int index)
        {
            MplsPlayItem playItem = new MplsPlayItem();
            playItem.Length = GetIntFromTwoOctets(index);
            playItem.Name = Encoding.ASCII.GetString(_mplsData, index + 2, 5);
            playItem.Extension = Encoding.ASCII.GetString(_mplsData, index + 7, 4);

            // An item whose 4-character type is neither M2TS nor FMTS returns null, which makes
            // the whole playlist invalid.
            if (playItem.Extension != "M2TS" && playItem.Extension != "FMTS")
                return null; // this is not from a bluray!

            playItem.Id = GetIntFromSingleOctet(index + 13);

            // Durations are truncated per item before summing, e.g. InTime 0 and OutTime 5,400,000
            // give 120 s. Three items of 67,500 ticks (1.5 s each) therefore total 3 s, not 4.
            playItem.InTime = GetIntFromFourOctets(index + 14);
            playItem.OutTime = GetIntFromFourOctets(index + 18);
            playItem.DurationInSecond = ConvertBlurayTimeInSeconds(playItem.OutTime - playItem.InTime);
            TotalDurationInSeconds += playItem.DurationInSecond;
            Console.WriteLine("duration : " + TimeSpan.FromSeconds(playItem.DurationInSecond).ToString());

            var randomAccess = GetBitArrayFromByte(index + 22);
            // BitArray index 0 is the least significant bit of the byte at offset 22.
            playItem.IsRandomAccess = randomAccess[0];

            playItem.StillMode = GetIntFromSingleOctet(index + 23); // 1 == TRUE => Fige
            if (playItem.StillMode == 1) // Fige
            {
                // StillTime is read only when StillMode is 1; otherwise it stays 0.
                playItem.StillTime = GetIntFromTwoOctets(index + 24); // time
            }

            return playItem;
        }

        private bool ParsePlaylistMark()
        {
            PlaylistMark.Length = GetIntFromFourOctets(Header.PlayListMarkStartPos);
            PlaylistMark.Count = GetIntFromTwoOctets(Header.PlayListMarkStartPos + 4);

            var playlistItemStart = Header.PlayListMarkStartPos + 6;
            // Marks have a fixed 14-byte size and start 6 bytes into the section.
            // ParsePlaylistMarkItem never returns null, so only an exception, caught in Parse,
            // stops this loop early.
            for (int i = 0; i < PlaylistMark.Count; i++)
            {
                var playlistItem = ParsePlaylistMarkItem(playlistItemStart);
                if (playlistItem == null)
                    return false;

                PlaylistMark.MplsPlaylistMarkItems.Add(playlistItem);

                playlistItemStart += 14;
            }

            return true;
        }

        private MplsPlaylistMarkItem ParsePlaylistMarkItem(int index)
        {
            return new MplsPlaylistMarkItem
            {
                MarkType = GetIntFromSingleOctet(index + 1),
                PlayItemRef = GetIntFromTwoOctets(index + 2),
                TimeStampInSeconds = ConvertBlurayTimeInSeconds(GetIntFromFourOctets(index + 4)),
                EntryESPid = GetIntFromTwoOctets(index + 8),
                DurationInSeconds = ConvertBlurayTimeInSeconds(GetIntFromFourOctets(index + 10))
            };
        }

        public override string ToString()
        {
            return base.ToString();
        }

        private int GetIntFromSingleOctet(int start)
        {
            return ReadData(start, 1);
        }

        private int GetIntFromTwoOctets(int start)
        {
            return ReadData(start, 2);
        }

        private int GetIntFromFourOctets(int start)
        {
            return ReadData(start, 4);
        }

        /// <summary>
        /// Single bytes come back unsigned (0 to 255). Two- and four-byte values are reversed from
        /// big-endian before BitConverter reads them, which matches a little-endian host. They are
        /// signed, so two bytes of 0x8000 or more come back negative. Reading past the end throws
        /// from First or BitConverter, and any other count returns -1.
        /// </summary>
        private int ReadData(int start, int count, bool needInverse = true)
        {
            switch (count)
            {
                case 1:
                    return _mplsData.Skip(start).Take(1).First();
                case 2:
                    var twobytes = _mplsData.Skip(start).Take(count).ToArray();
                    return ReadInt16(twobytes);
                case 4:
                    var fourbytes = _mplsData.Skip(start).Take(count).ToArray();
                    return ReadInt32(fourbytes);
            }
            return -1;
        }

        private BitArray GetBitArrayFromByte(int bytePos)
        {
            byte byteValue = _mplsData.Skip(bytePos).Take(1).First();
            return new BitArray(new byte[] { byteValue });
        }

        private int ReadInt16(byte[] bytes)
        {
            Array.Reverse(bytes);
            return BitConverter.ToInt16(bytes, 0);
        }

        private int ReadInt32(byte[] bytes)
        {
            Array.Reverse(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }

        /// <summary>
        /// Converts 45 kHz ticks to whole seconds rounded down, e.g. 90,000 gives 2 and 134,999
        /// also gives 2.
        /// </summary>
        private int ConvertBlurayTimeInSeconds(int value)
        {
            return (int)Math.Floor(value / 45000f);
        }
    }

    /// <summary>
    /// Header fields filled by Mpls.ParseHeader; the StartPos values are byte offsets into the
    /// file.
    /// </summary>
    public class MplsHeader
    {
        public string Type { get; set; }
        public string Version { get; set; }
        public int PlayListStartPos { get; set; }
        public int PlayListMarkStartPos { get; set; }
        public int ExtensionDataStartPos { get; set; }
        public int ApplicationInfoPlaylist { get; set; }
        public int PlaybackType { get; set; }
        public int PlaybackCount { get; set; }
        public int MiscellaneousFlags { get; set; }
    }

    public class MplsHelper
    {
        private Mpls _bestPlaylist;

        /// <summary>
        /// Rounds up to a whole minute, e.g. 5,421 s is 90.35 min, whose ceiling of 91 gives 5,460.
        /// Returns 0 when no playlist was found.
        /// </summary>
        public int MovieDurationInSecondRoundedToUpperMinute
        {
            get
            {
                if (_bestPlaylist != null)
                    return (int)(Math.Ceiling(_bestPlaylist.TotalDurationInSeconds / 60d)) * 60;

                return 0;
            }
        }

        public void Init(string contextualFilePath)
        {
            // An .iso path is replaced by the path MountIso returns, and that path is passed to
            // UnmountIso once the playlist is chosen.
            var mounted = false;
            if (contextualFilePath.EndsWith(".iso", StringComparison.InvariantCultureIgnoreCase))
            {
                contextualFilePath = Helpers.MountIsoHelpers.MountFactoryHelper.MountIso(contextualFilePath);
                mounted = true;
            }

            if (Directory.Exists(contextualFilePath))
                _bestPlaylist = GetBestPlaylist(Path.Combine(contextualFilePath, "BDMV", "PLAYLIST"));

            if (mounted)
                Helpers.MountIsoHelpers.MountFactoryHelper.UnmountIso(contextualFilePath);
        }

        private Mpls GetBestPlaylist(string folderPath)
        {
            if (String.IsNullOrWhiteSpace(folderPath))
                return null;

            if (!Directory.Exists(folderPath))
                return null;

            // Only a strictly longer playlist replaces the best, so ties keep the first in
            // directory order. Playlists that repeat a clip are skipped, and with no playlist over
            // 0 s the result is null.
            var biggestTime = 0;
            Mpls biggestMpls = null;
            foreach (var path in Directory.GetFiles(folderPath))
            {
                if (path.StartsWith("."))
                    continue;

                var mpls = new Mpls(path);

                if (mpls.SeemsToRepeatTrack)
                    continue;

                if (mpls.TotalDurationInSeconds > biggestTime)
                {
                    biggestTime = mpls.TotalDurationInSeconds;
                    biggestMpls = mpls;
                }
            }

            return biggestMpls;
        }

        public MplsInformationFromGlobalTimer GetFileAndTimer(string folderPath, int originalTime)
        {
            try
            {
                // The playlist is found on the first call; later calls reuse it even for a
                // different folderPath.
                if (_bestPlaylist == null)
                    Init(folderPath);

                var playItems = _bestPlaylist?.Playlist?.MplsPlayItems;

                if (playItems == null)
                    return null;

                var cumulative = 0;
                foreach (var item in playItems)
                {
                    // Walks items until the running total reaches originalTime. E.g. with items of
                    // 600 s and 1200 s, 900 gives the second item at 300 s, and exactly 600 gives
                    // the first item at 600 s. A time past the end leaves the loop and returns
                    // null, as does any exception.
                    if (cumulative + item.DurationInSecond < originalTime)
                    {
                        cumulative += item.DurationInSecond;
                        continue;
                    }

                    var innerTime = originalTime - cumulative;

                    // The path joins folderPath as given with the lower-cased clip name, e.g.
                    // folderPath/BDMV/STREAM/00001.m2ts.
                    return new MplsInformationFromGlobalTimer
                    {
                        M2tsFileName = Path.Combine(folderPath, "BDMV", "STREAM", item.NameWithExtension),
                        RelativeTimerInSeconds = innerTime,
                        MplsInformation = _bestPlaylist
                    };
                }
            }
            catch
            { }

            return null;
        }
    }

    public class MplsInformationFromGlobalTimer
    {
        public string M2tsFileName;
        public int RelativeTimerInSeconds;
        public Mpls MplsInformation;
    }

    public class MplsPlayItem
    {
        public int Length { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        /// <summary>
        /// E.g. name 00001 and extension M2TS give 00001.m2ts.
        /// </summary>
        public string NameWithExtension { get { return (Name + "." + Extension).ToLowerInvariant(); } }
        public int Id { get; set; }
        public int InTime { get; set; }
        public int OutTime { get; set; }
        public int DurationInSecond { get; set; }
        public bool IsRandomAccess { get; set; }
        public int StillMode { get; set; }
        public int StillTime { get; set; }
    }

    public class MplsPlaylist
    {
        public int Length { get; set; }
        public int ItemCount { get; set; }
        public int SubPathCount { get; set; }
        public List<MplsPlayItem> MplsPlayItems { get; set; } = new List<MplsPlayItem>();
    }

    public class MplsPlaylistMark
    {
        public int Length { get; set; }
        public int Count { get; set; }
        public List<MplsPlaylistMarkItem> MplsPlaylistMarkItems { get; set; } = new List<MplsPlaylistMarkItem>();
    }

    /// <summary>
    /// One 14-byte mark entry; both time fields hold whole seconds.
    /// </summary>
    public class MplsPlaylistMarkItem
    {
        public int MarkType { get; set; }
        public int PlayItemRef { get; set; }
        public int TimeStampInSeconds { get; set; }
        public int EntryESPid { get; set; }
        public int DurationInSeconds { get; set; }
    }
}
