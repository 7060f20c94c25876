/*
 * Holds fixed lookup tables of technical media labels (aspect ratios, age ratings, frame rates,
 * containers, resolutions, audio and video codecs, channel layouts, HDR types and a large catalog
 * of additional item types) plus one method that maps free text onto an entry of such a table.
 * Most tables are TechnicalLogo arrays turned into dictionaries keyed by each logo's FriendlyName;
 * the audio codec and channel tables are plain string arrays. GetBestOrDefault takes one of those
 * dictionaries and a raw name, splits the name through Converter.SplitAndCleanup, and returns the
 * FriendlyName of the first logo whose Match accepts the pieces, or the raw name when none does.
 * All tables are built once by static field initializers and are shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.EditMedia
{
    /// <summary>
    /// Being static, the class has no instances and all of its state lives in the readonly fields
    /// below. They are filled during type initialization, in the order they appear in the source,
    /// the first time any member is touched. If any initializer throws, for example because
    /// ToDictionary meets two logos with the same FriendlyName, the runtime reports a
    /// TypeInitializationException. Every later access to any member of this class, including
    /// GetBestOrDefault, then fails the same way for the rest of the process. A bad table entry
    /// therefore disables the whole class, not just one list.
    /// </summary>
    public static class MediaDictionary
    {
        /// <summary>
        /// Normalizes a free-text value against one of the dictionary tables in this class, or any
        /// other dictionary of the same shape. The caller picks the table: passing FramerateList
        /// compares against frame-rate logos, passing ContainerList against container logos, and so
        /// on. Only the dictionary's values are consulted, never its keys, so the text does not
        /// have to equal a key for a hit. A null dictionary is not guarded, and reading Values from
        /// it throws NullReferenceException once name has passed the null check. The result is
        /// never null: either an empty string, a FriendlyName, or the caller's own text.
        /// </summary>
        public static string GetBestOrDefault(Dictionary<string, TechnicalLogo> list, string name)
        {
            // A null name short-circuits to an empty string before the dictionary is read, so
            // SplitAndCleanup and Match never see null. An empty but non-null name does not take
            // this path; it goes through the split and match steps like any other text.
            if (name is null)
                return string.Empty;

            // The cleaned pieces are computed once here and reused for every logo tested below.
            // SplitAndCleanup is not called again per entry, so its cost is paid once per lookup
            // however large the table is; the catalog of additional item types holds a few hundred
            // logos.
            var values = Assets.Scripts.Business.Converter.SplitAndCleanup(name);
            // Scans the logos in the dictionary's enumeration order and stops at the first one
            // whose Match returns true; later logos are not tested. When more than one logo would
            // accept the same pieces, the one reached first wins, so the position of an entry
            // relative to broader entries can change the result. Match is called once per logo
            // until a hit, so a table with no matching logo costs one Match call per entry. The
            // leading entries created from empty strings and an empty array in several tables are
            // scanned like any other logo.
            var item = list.Values.FirstOrDefault(k => k.Match(values));

            // When a logo matched, its FriendlyName is returned, which is also the key it was
            // stored under. When nothing matched, the caller's original name comes back unchanged,
            // not the cleaned pieces from the split. For example, text that no logo accepts, such
            // as "foo", is returned as "foo". Callers therefore cannot tell from the result alone
            // whether a match happened; they can test whether the returned text is a key of the
            // same dictionary, though unmatched text that happens to equal a key passes that test
            // too.
            return item?.FriendlyName ?? name;
        }

        /// <summary>
        /// Aspect ratios written as width-to-height text, listed from the widest, 2.89:1, down to
        /// the narrowest, 1.33:1. Every ratio uses the one-argument Create overload, while the
        /// first entry uses the three-argument form with two empty strings and an empty alias
        /// array, the same shape the frame-rate, container, resolution, video codec and HDR tables
        /// start with. ToDictionary keys each logo by its FriendlyName, so no two entries here may
        /// report the same FriendlyName. The field is readonly, but that only stops reassignment;
        /// the shared dictionary can still be changed by Add or Remove, and any change is seen by
        /// every caller.
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> RatioList = new TechnicalLogo[]
        {
            TechnicalLogo.Create("", "", Array.Empty<string>()),
            TechnicalLogo.Create("2.89:1"),
            TechnicalLogo.Create("2.40:1"),
            TechnicalLogo.Create("2.39:1"),
            TechnicalLogo.Create("2.35:1"),
            TechnicalLogo.Create("2.20:1"),
            TechnicalLogo.Create("2.00:1"),
            TechnicalLogo.Create("1.90:1"),
            TechnicalLogo.Create("1.85:1"),
            TechnicalLogo.Create("1.81:1"),
            TechnicalLogo.Create("1.78:1"),
            TechnicalLogo.Create("1.66:1"),
            TechnicalLogo.Create("1.38:1"),
            TechnicalLogo.Create("1.37:1"),
            TechnicalLogo.Create("1.33:1")
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Age-rating labels built with the one-argument Create overload only. Unlike the ratio,
        /// frame-rate, container, resolution, video codec and HDR tables, this one has no leading
        /// entry made from empty strings, so every entry carries a visible label such as "NR" or
        /// "13+". Keys come from FriendlyName through ToDictionary, so adding a rating whose
        /// FriendlyName repeats an existing one throws during type initialization. The labels are
        /// listed in rising age order after "NR".
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> AmericanCertificationList = new TechnicalLogo[]
{
            TechnicalLogo.Create("NR"),
            TechnicalLogo.Create("3+"),
            TechnicalLogo.Create("7+"),
            TechnicalLogo.Create("10+"),
            TechnicalLogo.Create("13+"),
            TechnicalLogo.Create("14+"),
            TechnicalLogo.Create("16+"),
            TechnicalLogo.Create("17+"),
            TechnicalLogo.Create("18+")
}.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Frame rates, each built from three parts: display text such as "24 Hz", a hyphenated
        /// lowercase form such as "24-000-hz", and an array of bare numeric spellings. The arrays
        /// spell one rate several ways, differing by trailing zeros or precision: 24 is listed as
        /// "24", "24.00" and "24.000", and 23.976 as "23.97" and "23.976". A spelling that is
        /// absent from every array, such as "23.9760", has nothing extra here to be compared
        /// against. Rates run in ascending order after the empty leading entry.
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> FramerateList = new TechnicalLogo[]
        {
            TechnicalLogo.Create("", "", Array.Empty<string>()),
            TechnicalLogo.Create("23.976 Hz", "23-976-hz", new[] { "23.97", "23.976" }),
            TechnicalLogo.Create("24 Hz", "24-000-hz", new[] { "24", "24.00", "24.000" }),
            TechnicalLogo.Create("25 Hz", "25-000-hz", new[] { "25", "25.00", "25.000" }),
            TechnicalLogo.Create("29.97 Hz", "29-97-hz", new[] { "29.97", "29.970" }),
            TechnicalLogo.Create("50 Hz", "50-000-hz", new[] { "50", "50.00", "50.000" }),
            TechnicalLogo.Create("59.94 Hz", "59-94-hz", new[] { "59.94", "59.940" }),
            TechnicalLogo.Create("60 Hz", "60-000-hz", new[] { "60", "60.00", "60.000" })
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Container and disc formats, built with one of three Create shapes: three arguments with
        /// an alias array, two arguments with no array, or the empty leading entry. Alias arrays
        /// hold lowercase spellings, mostly with separators removed: the Blu-ray entry lists
        /// "m2ts", "bluray" and "4kultrahd", and the HD DVD entry lists "hddvd". Entries built with
        /// two arguments, such as "MKV", carry no alias array. "MP4" and "DivX" also appear in
        /// CodecVideoList; that is allowed because keys only need to be unique within one
        /// dictionary.
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> ContainerList = new TechnicalLogo[]
        {
            TechnicalLogo.Create("", "", Array.Empty<string>()),
            TechnicalLogo.Create("MKV", "mkv"),
            TechnicalLogo.Create("Blu-ray", "blu-ray", new[] { "m2ts", "bluray", "4kultrahd" }),
            TechnicalLogo.Create("Blu-ray 3D", "blu-ray-3d"),
            TechnicalLogo.Create("DVD", "dvd", new[] { "vob", "dvd" }),
            TechnicalLogo.Create("MP4", "mp4"),
            TechnicalLogo.Create("MOV", "mov"),
            TechnicalLogo.Create("AVI", "avi"),
            TechnicalLogo.Create("DivX", "divx"),
            TechnicalLogo.Create("HD DVD", "hd-dvd", new[] { "hddvd" }),
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Resolution and video-standard labels. Some carry aliases: "1080p" also lists "1080", and
        /// "720p" lists "720", while "1080i" has no alias array. "PAL" and "NTSC" pair a pixel-size
        /// form with the standard's own name as an alias, for example "720x576" with "pal". Like
        /// the other dictionary tables it begins with the entry built from two empty strings and an
        /// empty array, and each FriendlyName must be distinct within the table for ToDictionary to
        /// succeed.
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> ResolutionList = new TechnicalLogo[]
        {
            TechnicalLogo.Create("", "", Array.Empty<string>()),
            TechnicalLogo.Create("UHD", "uhd"),
            TechnicalLogo.Create("4K", "4k"),
            TechnicalLogo.Create("1080p", "1080p", new[] { "1080" }),
            TechnicalLogo.Create("1080i", "1080i"),
            TechnicalLogo.Create("720p", "720p", new[] { "720" }),
            TechnicalLogo.Create("SD", "sd"),
            TechnicalLogo.Create("PAL", "720x576", new[] { "pal" }),
            TechnicalLogo.Create("NTSC", "720x480-640x480", new[] { "ntsc" })
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Audio codec names kept as a plain string array rather than a dictionary of logos, so
        /// GetBestOrDefault cannot take it and there is no alias data to match against: each string
        /// is simply one choice. Related names are separate entries with no link between them here,
        /// for example "Dolby Digital" and "AC-3", or "AAC", "HE-AAC" and "HE-AACv2". The order is
        /// not alphabetical, and readers get entries in exactly the sequence written. Readonly
        /// stops the field being reassigned, but array elements can still be overwritten by any
        /// caller, and every caller shares the same array.
        /// </summary>
        public static readonly string[] CodecAudioList = new[]
        {
            "Dolby Atmos",
            "Dolby TrueHD",
            "Dolby Digital",
            "AC-3",
            "E-AC-3",
            "Dolby Digital Plus",
            "DTS-HD Master Audio",
            "DTS-HD High Resolution Audio",
            "DTS:X",
            "DTS",
            "DTS-ES Matrix",
            "DTS Express",
            "DTS-ES Discrete",
            "AAC",
            "MPEG Audio",
            "MP3",
            "WMA",
            "PCM",
            "ADPCM",
            "Vorbis",
            "HE-AAC",
            "HE-AACv2",
            "Monkey's Audio",
            "Opus",
            "FLAC",
            "Auro-3D",
        };

        /// <summary>
        /// Speaker layouts written as dot-separated counts, either two parts such as "5.1" or three
        /// parts such as "7.1.4". Being a plain string array rather than a dictionary, it is not
        /// checked for unique values and cannot be passed to GetBestOrDefault. Entries are grouped
        /// by layout size, smallest first, ending with "17.2.13". Like the audio codec array, its
        /// elements are shared and can be overwritten by any caller, since readonly only stops the
        /// field being reassigned.
        /// </summary>
        public static readonly string[] ChannelsList = new[]
        {
            "1.0",
            "2.0",
            "2.1",
            "5.1",
            "6.1",
            "7.1",
            "5.1.4",
            "7.1.4",
            "7.1.6",
            "9.1.2",
            "9.1.4",
            "9.1.6",
            "9.1.6",
            "11.1.4",
            "11.1.6",
            "11.1.8",
            "13.1.4",
            "13.1.6",
            "13.1.8",
            "15.1.4",
            "15.1.6",
            "15.1.8",
            "17.2.13"
        };

        /// <summary>
        /// Video codec logos. The more specific HEVC entries, 10-bit and 8-bit, come before the
        /// general "H.265 HEVC" entry, whose alias array also holds the bare "hevc". The alias
        /// arrays cover several spellings of the same codec, with and without dots and prefixes:
        /// the H.264 entry lists "avc", "h264", "x264", "h.264", "x.264", "h264avc" and "h.264avc".
        /// Two entries, "MP4" and "DivX", repeat labels from ContainerList; that is allowed because
        /// the two dictionaries are separate, and keys only have to be unique within this one.
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> CodecVideoList = new TechnicalLogo[]
        {
            TechnicalLogo.Create("", "", Array.Empty<string>()),
            TechnicalLogo.Create("H.265 HEVC 10 bits", "hevc-10-bit", new[] { "hevc10", "hevc10bit" }),
            TechnicalLogo.Create("H.265 HEVC 8 bits", "hevc-8-bit", new[] { "hevc8", "hevc8bit" }),
            TechnicalLogo.Create("H.265 HEVC", "hevc", new[] { "h265hevc", "h.265hevc", "x265", "h265", "hevc" }),
            TechnicalLogo.Create("H.264 AVC", "h264-avc", new[] { "x.264", "avc", "h264avc", "h264", "x264", "h.264", "h.264avc", }),
            TechnicalLogo.Create("VC-1", "vc-1", new[] { "vc1", }),
            TechnicalLogo.Create("VP9", "vp9"),
            TechnicalLogo.Create("MPEG-4", "mpeg4", new[] { "mpeg4visual" }),
            TechnicalLogo.Create("MPEG-2", "mpeg2"),
            TechnicalLogo.Create("MP4", "mp4"),
            TechnicalLogo.Create("DivX", "divx"),
            TechnicalLogo.Create("XviD", "xvid"),
            TechnicalLogo.Create("WMV9", "wmv9", new[] { "wmvhd" })
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Combined resolution and dynamic-range labels, such as "4K UHD HDR" and "4K UHD Dolby
        /// Vision". Unlike most other alias arrays in this class, these aliases keep hyphens
        /// between words and come in both "uhd-" and "4k-" forms, for example "uhd-hdr" and
        /// "4k-hdr". The HDR 10+ entry lists each form twice more, once with a literal "+" and once
        /// with the word "plus": "uhd-hdr-10+" and "uhd-hdr-10-plus". Like the other dictionaries
        /// it starts with the entry built from two empty strings and an empty alias array.
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> ResolutionHDRList = new TechnicalLogo[]
        {
            TechnicalLogo.Create("", "", Array.Empty<string>()),
            TechnicalLogo.Create("4K UHD HDR", "hdr-uhd", new[] { "4k-hdr", "uhd-hdr"}),
            TechnicalLogo.Create("4K UHD HLG", "hlg-uhd", new[] { "uhd-hlg", "4k-hlg"}),
            TechnicalLogo.Create("4K UHD HDR 10+", "hdr10plus-uhd", new[] { "uhd-hdr-10+", "uhd-hdr-10-plus", "4k-hdr-10+", "4k-hdr-10-plus"}),
            TechnicalLogo.Create("4K UHD Dolby Vision", "dolby-vision-uhd", new[] { "uhd-dolby-vision", "4k-dolby-vision"})
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Dynamic-range types without resolution, kept apart from ResolutionHDRList. Only the
        /// first non-empty entry carries an alias, "hdr-10"; "Dolby Vision", "HDR 10+" and "HLG"
        /// are built with the two-argument Create form and no alias array. Because the two HDR
        /// tables are separate dictionaries, a label may appear in both without a key clash;
        /// uniqueness of FriendlyName only has to hold within this table, which ToDictionary
        /// enforces when the type is initialized.
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> HDRList = new TechnicalLogo[]
        {
            TechnicalLogo.Create("", "", Array.Empty<string>()),
            TechnicalLogo.Create("HDR", "hdr10", new[] { "hdr-10" }),
            TechnicalLogo.Create("Dolby Vision", "dolby-vision"),
            TechnicalLogo.Create("HDR 10+", "hdr10plus"),
            TechnicalLogo.Create("HLG", "hlg")
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// The largest table, cataloguing additional item types in blocks: 4K UHD, Blu-ray, DVD,
        /// Formats, Franchises, Streaming, Studios, Various and Versions. The first three entries
        /// pass ToString of an AdditionalItemType member to the one-argument Create. Every other
        /// entry passes the member itself, a display label, and a path made of a block prefix, a
        /// slash and a label, as in "Blu-ray/BDREMUX". Within a block, longer variants sit before
        /// the general entry they extend: numbered Bonus Disc entries precede plain Bonus Disc, and
        /// "4K Ultra HD Ultimate Cut" precedes "4K Ultra HD". Each FriendlyName must be unique
        /// here, or type initialization fails.
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> AdditionalItemTypeList = new TechnicalLogo[]
        {
            TechnicalLogo.Create(AdditionalItemType.NONE.ToString()),
            TechnicalLogo.Create(AdditionalItemType.Fichier.ToString()),
            TechnicalLogo.Create(AdditionalItemType.Audio.ToString()),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Previously_Unseen_Directors_Cut, "4K Previously Unseen Director's Cut", "4K UHD/4K Previously Unseen Director's Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Academy_Award__Winner, "4K UHD Academy Award' Winner", "4K UHD/4K UHD Academy Award' Winner"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Black__White_Version, "4K UHD Black & White Version", "4K UHD/4K UHD Black & White Version"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Classics_Remastered, "4K UHD Classics Remastered", "4K UHD/4K UHD Classics Remastered"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Collectors_Edition_Disc1, "4K UHD Collector's Edition Disc-1", "4K UHD/4K UHD Collector's Edition Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Collectors_Edition_Disc2, "4K UHD Collector's Edition Disc-2", "4K UHD/4K UHD Collector's Edition Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Collectors_Edition, "4K UHD Collector's Edition", "4K UHD/4K UHD Collector's Edition"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Colorized_Version, "4K UHD Colorized Version", "4K UHD/4K UHD Colorized Version"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_DEMO, "4K UHD DEMO", "4K UHD/4K UHD DEMO"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Digitally_Remastered, "4K UHD Digitally Remastered", "4K UHD/4K UHD Digitally Remastered"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Directors_Cut, "4K UHD Director's Cut", "4K UHD/4K UHD Director's Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_DolbyVision_HDR10plus, "4K UHD Dolby Vision & HDR10+", "4K UHD/4K UHD Dolby Vision & HDR10+"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_DolbyVision, "4K UHD Dolby Vision", "4K UHD/4K UHD Dolby Vision"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Extended_Directors_Cut, "4K UHD Extended Director's Cut", "4K UHD/4K UHD Extended Director's Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Extended_Edition_Disc1, "4K UHD Extended Edition Disc-1", "4K UHD/4K UHD Extended Edition Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Extended_Edition_Disc2, "4K UHD Extended Edition Disc-2", "4K UHD/4K UHD Extended Edition Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Extended_Edition, "4K UHD Extended Edition", "4K UHD/4K UHD Extended Edition"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Extreme_Cut, "4K UHD Extreme Cut", "4K UHD/4K UHD Extreme Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Final_Cut, "4K UHD Final Cut", "4K UHD/4K UHD Final Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_HDR10plus, "4K UHD HDR10+", "4K UHD/4K UHD HDR10+"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_HFR_Version, "4K UHD HFR Version", "4K UHD/4K UHD HFR Version"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_IMAX_Enhanced_Grey, "4K UHD IMAX Enhanced Grey", "4K UHD/4K UHD IMAX Enhanced Grey"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_IMAX_Enhanced, "4K UHD IMAX Enhanced", "4K UHD/4K UHD IMAX Enhanced"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_IMAX, "4K UHD IMAX", "4K UHD/4K UHD IMAX"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_International_Theatrical_Cut, "4K UHD International Theatrical Cut", "4K UHD/4K UHD International Theatrical Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Limited_Edition_Disc1, "4K UHD Limited Edition Disc-1", "4K UHD/4K UHD Limited Edition Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Limited_Edition_Disc2, "4K UHD Limited Edition Disc-2", "4K UHD/4K UHD Limited Edition Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_New_Restoration, "4K UHD New Restoration", "4K UHD/4K UHD New Restoration"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Original_Cut, "4K UHD Original Cut", "4K UHD/4K UHD Original Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Original_Theatrical_Version, "4K UHD Original Theatrical Version", "4K UHD/4K UHD Original Theatrical Version"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Original_Unrated_Cut, "4K UHD Original Unrated Cut", "4K UHD/4K UHD Original Unrated Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Special_Edition, "4K UHD Special Edition", "4K UHD/4K UHD Special Edition"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Steelbook_Special_Edition, "4K UHD Steelbook Special Edition", "4K UHD/4K UHD Steelbook Special Edition"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_The_Directors_Edition, "4K UHD The Director's Edition", "4K UHD/4K UHD The Director's Edition"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Theatrical_Version, "4K UHD Theatrical Version", "4K UHD/4K UHD Theatrical Version"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Ultimate_Fan_Edition, "4K UHD Ultimate Fan Edition", "4K UHD/4K UHD Ultimate Fan Edition"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Uncut_Edition, "4K UHD Uncut Edition", "4K UHD/4K UHD Uncut Edition"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Unrated_Directors_Cut, "4K UHD Unrated Director's Cut", "4K UHD/4K UHD Unrated Director's Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Unrated_Edition, "4K UHD Unrated Edition", "4K UHD/4K UHD Unrated Edition"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Unrated_Producers_Cut, "4K UHD Unrated Producer's Cut", "4K UHD/4K UHD Unrated Producer's Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Unrated_Special_Edition, "4K UHD Unrated Special Edition", "4K UHD/4K UHD Unrated Special Edition"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Urated_Extreme_Edition, "4K UHD Urated Extreme Edition", "4K UHD/4K UHD Urated Extreme Edition"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_US_Theatrical_Cut, "4K UHD US Theatrical Cut", "4K UHD/4K UHD US Theatrical Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Ultimate_Cut, "4K Ultra HD Ultimate Cut", "4K UHD/4K Ultra HD Ultimate Cut"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD, "4K Ultra HD", "4K UHD/4K Ultra HD"),
            TechnicalLogo.Create(AdditionalItemType.BlurayDisc2_Disc1, "2 Blu-ray Discs - Disc-1", "Blu-ray/2 Blu-ray Discs - Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.BlurayDisc2_Disc2, "2 Blu-ray Discs - Disc-2", "Blu-ray/2 Blu-ray Discs - Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_BDREMUX, "BDREMUX", "Blu-ray/BDREMUX"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_BDRip, "BDRip", "Blu-ray/BDRip"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_2K_Digitally_Remastered, "Blu-ray 2K Digitally Remastered", "Blu-ray/Blu-ray 2K Digitally Remastered"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_2K_Digitally_Restored, "Blu-ray 2K Digitally Restored", "Blu-ray/Blu-ray 2K Digitally Restored"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Blu_ray_Disc1, "Blu-ray 3D Disc-1", "Blu-ray/Blu-ray 3D Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Blu_ray_Disc2, "Blu-ray 3D Disc-2", "Blu-ray/Blu-ray 3D Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.BlurayDisc_3D_IMAX, "Blu-ray 3D Imax", "Blu-ray/Blu-ray 3D Imax"),
            TechnicalLogo.Create(AdditionalItemType.Blurayt_3D, "Blu-ray 3D", "Blu-ray/Blu-ray 3D"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_4K_Digitally_Remastered, "Blu-ray 4K Digitally Remastered", "Blu-ray/Blu-ray 4K Digitally Remastered"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_4K_Digitally_Restored, "Blu-ray 4K Digitally Restored", "Blu-ray/Blu-ray 4K Digitally Restored"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_6K_Digitally_Remastered, "Blu-ray 6K Digitally Remastered", "Blu-ray/Blu-ray 6K Digitally Remastered"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_6K_Digitally_Restored, "Blu-ray 6K Digitally Restored", "Blu-ray/Blu-ray 6K Digitally Restored"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_8K_Digitally_Remastered, "Blu-ray 8K Digitally Remastered", "Blu-ray/Blu-ray 8K Digitally Remastered"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_8K_Digitally_Restored, "Blu-ray 8K Digitally Restored", "Blu-ray/Blu-ray 8K Digitally Restored"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Black, "Blu-ray Black", "Blu-ray/Blu-ray Black"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Bonus_Disc1, "Blu-ray Bonus Disc-1", "Blu-ray/Blu-ray Bonus Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Bonus_Disc2, "Blu-ray Bonus Disc-2", "Blu-ray/Blu-ray Bonus Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Bonus_Disc3, "Blu-ray Bonus Disc-3", "Blu-ray/Blu-ray Bonus Disc-3"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Bonus_Disc4, "Blu-ray Bonus Disc-4", "Blu-ray/Blu-ray Bonus Disc-4"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Bonus_Disc5, "Blu-ray Bonus Disc-5", "Blu-ray/Blu-ray Bonus Disc-5"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Bonus_Disc6, "Blu-ray Bonus Disc-6", "Blu-ray/Blu-ray Bonus Disc-6"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Bonus_Disc7, "Blu-ray Bonus Disc-7", "Blu-ray/Blu-ray Bonus Disc-7"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Bonus, "Blu-ray Bonus Disc", "Blu-ray/Blu-ray Bonus Disc"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Brand_New_4K_Restoration, "Blu-ray Brand New 4K Restoration", "Blu-ray/Blu-ray Brand New 4K Restoration"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Brand_New_Restoration, "Blu-ray Brand New Restoration", "Blu-ray/Blu-ray Brand New Restoration"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_DEMO, "Blu-ray Demo Disc", "Blu-ray/Blu-ray Demo Disc"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Digitally_Remastered, "Blu-ray Digitally Remastered", "Blu-ray/Blu-ray Digitally Remastered"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Digitally_Restored, "Blu-ray Digitally Restored", "Blu-ray/Blu-ray Digitally Restored"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Disc1, "Blu-ray Disc-1", "Blu-ray/Blu-ray Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Disc2, "Blu-ray Disc-2", "Blu-ray/Blu-ray Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Disc3, "Blu-ray Disc-3", "Blu-ray/Blu-ray Disc-3"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Disc4, "Blu-ray Disc-4", "Blu-ray/Blu-ray Disc-4"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Dolby_Atmos, "Blu-ray Dolby Atmos", "Blu-ray/Blu-ray Dolby Atmos"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_DTS_X, "Blu-ray DTS X", "Blu-ray/Blu-ray DTS X"),
            TechnicalLogo.Create(AdditionalItemType.Blurayt_Imax, "Blu-ray Imax", "Blu-ray/Blu-ray Imax"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Remux, "Blu-ray Remux", "Blu-ray/Blu-ray Remux"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Restored_Edition, "Blu-ray Restored Edition", "Blu-ray/Blu-ray Restored Edition"),
            TechnicalLogo.Create(AdditionalItemType.BluRay, "Blu-ray", "Blu-ray/Blu-ray"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Special_Edition_Disc1, "Special Edition - Disc-1", "Blu-ray/Special Edition - Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Special_Edition_Disc2, "Special Edition - Disc-2", "Blu-ray/Special Edition - Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Special_Edition_Disc3, "Special Edition - Disc-3", "Blu-ray/Special Edition - Disc-3"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Special_Edition_Disc4, "Special Edition - Disc-4", "Blu-ray/Special Edition - Disc-4"),
            TechnicalLogo.Create(AdditionalItemType.Bluray_Special_Edition_Disc5, "Special Edition - Disc-5", "Blu-ray/Special Edition - Disc-5"),
            TechnicalLogo.Create(AdditionalItemType.DVD2_Disc1, "2 DVD Discs - Disc-1", "DVD/2 DVD Discs - Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.DVD2_Disc2, "2 DVD Discs - Disc-2", "DVD/2 DVD Discs - Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.DVD_16_9, "DVD 16-9", "DVD/DVD 16-9"),
            TechnicalLogo.Create(AdditionalItemType.DVD_3D, "DVD 3D", "DVD/DVD 3D"),
            TechnicalLogo.Create(AdditionalItemType.DVD_4_3, "DVD 4-3", "DVD/DVD 4-3"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Audio, "DVD Audio", "DVD/DVD Audio"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Bonus_Disc1, "DVD Bonus Disc-1", "DVD/DVD Bonus Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Bonus_Disc2, "DVD Bonus Disc-2", "DVD/DVD Bonus Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Bonus_Disc3, "DVD Bonus Disc-3", "DVD/DVD Bonus Disc-3"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Bonus_Disc4, "DVD Bonus Disc-4", "DVD/DVD Bonus Disc-4"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Bonus_Disc5, "DVD Bonus Disc-5", "DVD/DVD Bonus Disc-5"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Bonus_Disc6, "DVD Bonus Disc-6", "DVD/DVD Bonus Disc-6"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Bonus_Disc7, "DVD Bonus Disc-7", "DVD/DVD Bonus Disc-7"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Bonus_Disc, "DVD Bonus Disc", "DVD/DVD Bonus Disc"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Classics_Disney, "DVD Classics Disney", "DVD/DVD Classics Disney"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Classics, "DVD Classics", "DVD/DVD Classics"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Directors_Cut_Limited_Edition, "DVD Director's Cut Limited Edition", "DVD/DVD Director's Cut Limited Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Directors_Edition, "DVD Director's Edition", "DVD/DVD Director's Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Disc1, "DVD Disc-1", "DVD/DVD Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Disc2, "DVD Disc-2", "DVD/DVD Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Disc3, "DVD Disc-3", "DVD/DVD Disc-3"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Disc4, "DVD Disc-4", "DVD/DVD Disc-4"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Disc5, "DVD Disc-5", "DVD/DVD Disc-5"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Limited_Edition, "DVD Limited Edition", "DVD/DVD Limited Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Rip_Remux, "DVD RIP REMUX", "DVD/DVD RIP REMUX"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Rip, "DVD Rip", "DVD/DVD Rip"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Speial_Edition_Disc1, "DVD Special Edition Disc-1", "DVD/DVD Special Edition Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Speial_Edition_Disc2, "DVD Special Edition Disc-2", "DVD/DVD Special Edition Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Speial_Edition_Disc3, "DVD Special Edition Disc-3", "DVD/DVD Special Edition Disc-3"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Speial_Edition_Disc4, "DVD Special Edition Disc-4", "DVD/DVD Special Edition Disc-4"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Speial_Edition_Disc5, "DVD Special Edition Disc-5", "DVD/DVD Special Edition Disc-5"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Special_Edition, "DVD Special Edition", "DVD/DVD Special Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Superbit, "DVD Superbit", "DVD/DVD Superbit"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Theatrical_Version, "DVD Theatrical Version", "DVD/DVD Theatrical Version"),
            TechnicalLogo.Create(AdditionalItemType.DVD_THX, "DVD THX", "DVD/DVD THX"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Ultimate_Edition, "DVD Ultimate Edition", "DVD/DVD Ultimate Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Unrated_Edition, "DVD Unrated Edition", "DVD/DVD Unrated Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD, "DVD", "DVD/DVD"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Editor_Archive_Collection, "Editor Archive Collection", "DVD/Editor Archive Collection"),
            TechnicalLogo.Create(AdditionalItemType.DVD_RenéChateau, "Rene Chateau", "DVD/Rene Chateau"),
            TechnicalLogo.Create(AdditionalItemType.Format_3D, "3D", "Formats/3D"),
            TechnicalLogo.Create(AdditionalItemType.Format_4K, "4K", "Formats/4K"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_8K_Ultra_HD, "8K Ultra HD", "Formats/8K Ultra HD"),
            TechnicalLogo.Create(AdditionalItemType.Format_Auro_3D, "Auro 3D", "Formats/Auro 3D"),
            TechnicalLogo.Create(AdditionalItemType.Format_AVCHD, "AVCHD", "Formats/AVCHD"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_AVI, "AVI", "Formats/AVI"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_Betacam_sp, "betacam sp", "Formats/betacam sp"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_Betacam_SX, "Betacam SX", "Formats/Betacam SX"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_Betacam, "Betacam", "Formats/Betacam"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_Betamax, "Betamax", "Formats/Betamax"),
            TechnicalLogo.Create(AdditionalItemType.Format_Blu_ray_Pure_Audio, "Blu-ray Pure Audio", "Formats/Blu-ray Pure Audio"),
            TechnicalLogo.Create(AdditionalItemType.DVD_CD_Video, "CD Video", "Formats/CD Video"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_CD_i, "CD-i", "Formats/CD-i"),
            TechnicalLogo.Create(AdditionalItemType.Format_D_Theater, "D-Theater", "Formats/D-Theater"),
            TechnicalLogo.Create(AdditionalItemType.Format_D_VHS, "D-VHS", "Formats/D-VHS"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Digital_Betacam, "Digital Betacam", "Formats/Digital Betacam"),
            TechnicalLogo.Create(AdditionalItemType.Format_DIVX, "DIVX", "Formats/DIVX"),
            TechnicalLogo.Create(AdditionalItemType.Format_Dolby_Atmos, "Dolby Atmos", "Formats/Dolby Atmos"),
            TechnicalLogo.Create(AdditionalItemType.Format_Dolby_True_HD, "Dolby True HD", "Formats/Dolby True HD"),
            TechnicalLogo.Create(AdditionalItemType.Format_Dolby_Vision, "Dolby Vision", "Formats/Dolby Vision"),
            TechnicalLogo.Create(AdditionalItemType.Format_DTS_X, "DTS X", "Formats/DTS X"),
            TechnicalLogo.Create(AdditionalItemType.Format_DTS_HD, "DTS-HD", "Formats/DTS-HD"),
            TechnicalLogo.Create(AdditionalItemType.Format_Full_HD, "Full HD", "Formats/Full HD"),
            TechnicalLogo.Create(AdditionalItemType.Format_HD_DVD, "HD DVD", "Formats/HD DVD"),
            TechnicalLogo.Create(AdditionalItemType.Format_HDR10plus, "HDR10+", "Formats/HDR10+"),
            TechnicalLogo.Create(AdditionalItemType.Format_HDV, "HDV", "Formats/HDV"),
            TechnicalLogo.Create(AdditionalItemType.Format_IMAX_3D, "IMAX 3D", "Formats/IMAX 3D"),
            TechnicalLogo.Create(AdditionalItemType.Format_IMAX_Enhanced, "IMAX Enhanced", "Formats/IMAX Enhanced"),
            TechnicalLogo.Create(AdditionalItemType.Format_IMAX, "IMAX", "Formats/IMAX"),
            TechnicalLogo.Create(AdditionalItemType.Format_Laserdisc, "Laserdisc", "Formats/Laserdisc"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_M2TS, "M2TS", "Formats/M2TS"),
            TechnicalLogo.Create(AdditionalItemType.Format_MKV_3D, "MKV 3D", "Formats/MKV 3D"),
            TechnicalLogo.Create(AdditionalItemType.Format_MKV, "MKV", "Formats/MKV"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_MOV, "MOV", "Formats/MOV"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_MP4, "MP4", "Formats/MP4"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_S_VHS_C, "S-VHS C", "Formats/S-VHS C"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_S_VHS, "S-VHS", "Formats/S-VHS"),
            TechnicalLogo.Create(AdditionalItemType.Format_SD, "SD", "Formats/SD"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_Super_8, "Super 8", "Formats/Super 8"),
            TechnicalLogo.Create(AdditionalItemType.Format_Trinnov, "Trinnov", "Formats/Trinnov"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_VCR, "VCR", "Formats/VCR"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_VHS, "VHS", "Formats/VHS"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_Video2000, "Video2000", "Formats/Video2000"),
            TechnicalLogo.Create(AdditionalItemType.Format_VMV_HD, "VMV HD", "Formats/VMV HD"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Format_W_VHS, "W-VHS", "Formats/W-VHS"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_007, "007", "Franchises/007"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Alien, "Alien", "Franchises/Alien"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Asterix, "Asterix", "Franchises/Asterix"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Barbie, "Barbie", "Franchises/Barbie"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Batman_Dark_Knight, "Batman Dark Knight", "Franchises/Batman Dark Knight"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Batman, "Batman", "Franchises/Batman"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_DC, "DC", "Franchises/DC"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Die_Hard, "Die Hard", "Franchises/Die Hard"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Disney, "Disney", "Franchises/Disney"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Fast_Furious, "Fast & Furious", "Franchises/Fast & Furious"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Freddy, "Freddy", "Franchises/Freddy"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Friday_The_13Th, "Friday The 13Th", "Franchises/Friday The 13Th"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Ghostbusters, "Ghostbusters", "Franchises/Ghostbusters"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Halloween, "Halloween", "Franchises/Halloween"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Indiana_Jones, "Indiana Jones", "Franchises/Indiana Jones"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_John_Wick, "John Wick", "Franchises/John Wick"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Jurassic_Park, "Jurassic Park", "Franchises/Jurassic Park"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_King_Kong, "King Kong", "Franchises/King Kong"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Lego, "Lego", "Franchises/Lego"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Mad_Max, "Mad Max", "Franchises/Mad Max"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Marvel, "Marvel", "Franchises/Marvel"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Mission_Impossible, "Mission Impossible", "Franchises/Mission Impossible"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Pirates_of_the_Caribbean, "Pirates of the Caribbean", "Franchises/Pirates of the Caribbean"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Planet_of_the_Apes, "Planet of the Apes", "Franchises/Planet of the Apes"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Predator, "Predator", "Franchises/Predator"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Rambo, "Rambo", "Franchises/Rambo"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Resident_Evil, "Resident Evil", "Franchises/Resident Evil"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Rocky, "Rocky", "Franchises/Rocky"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_SAW, "SAW", "Franchises/SAW"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Scream, "Scream", "Franchises/Scream"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Shrek, "Shrek", "Franchises/Shrek"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Spiderman, "Spiderman", "Franchises/Spiderman"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Star_Trek, "Star Trek", "Franchises/Star Trek"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Star_Wars, "Star Wars", "Franchises/Star Wars"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Superman, "Superman", "Franchises/Superman"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Taxi, "Taxi", "Franchises/Taxi"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Terminator, "Terminator", "Franchises/Terminator"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_The_Conjuring, "The Conjuring", "Franchises/The Conjuring"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_The_Lord_of_the_Rings, "The Lord of the Rings", "Franchises/The Lord of the Rings"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_The_Matrix, "The Matrix", "Franchises/The Matrix"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Transformers, "Transformers", "Franchises/Transformers"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Twilight, "Twilight", "Franchises/Twilight"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Underworld, "Underworld", "Franchises/Underworld"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_Wizarding_World, "Wizarding World", "Franchises/Wizarding World"),
            TechnicalLogo.Create(AdditionalItemType.Franchise_X_Men, "X-Men", "Franchises/X-Men"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Streaming_FourK_Web_WebDL, "4K Web-DL", "Streaming/4K Web-DL"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Streaming_FourK_WEBRip_WEBMux, "4K WEBRip", "Streaming/4K WEBRip"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_6Play, "6play", "Streaming/6play"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Apple_TV_Plus, "Apple TV+", "Streaming/Apple TV+"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Arte_TV, "arte.tv", "Streaming/arte.tv"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_BBC, "BBC", "Streaming/BBC"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Binge, "Binge", "Streaming/Binge"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_CBS_All_Acces, "CBS All Access", "Streaming/CBS All Access"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_DisneyPlus, "Disney+", "Streaming/Disney+"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Epix, "Epix", "Streaming/Epix"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_ESPN, "ESPN", "Streaming/ESPN"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_France_TV, "France TV", "Streaming/France TV"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_HBO_Max, "HBO Max", "Streaming/HBO Max"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Hulu, "hulu", "Streaming/hulu"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Movistar_plus, "Movistar Plus", "Streaming/Movistar Plus"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_My_TF1, "My TF1", "Streaming/My TF1"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_myCanal, "myCanal", "Streaming/myCanal"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Netflix, "Netflix", "Streaming/Netflix"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Pamamount_Plus, "Pamamount+", "Streaming/Pamamount+"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Peacock, "peacock", "Streaming/peacock"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Amazon_Prime_Video, "Prime Video", "Streaming/Prime Video"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_SAJE, "SAJE+", "Streaming/SAJE+"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Showtime, "Showtime", "Streaming/Showtime"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Sling, "Sling", "Streaming/Sling"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Stan, "Stan", "Streaming/Stan"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Star, "Star", "Streaming/Star"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_3D, "Streaming 3D", "Streaming/Streaming 3D"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_4K, "Streaming 4K", "Streaming/Streaming 4K"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_8K, "Streaming 8K", "Streaming/Streaming 8K"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_HD, "Streaming HD", "Streaming/Streaming HD"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_HQ, "Streaming HQ", "Streaming/Streaming HQ"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_SD, "Streaming SD", "Streaming/Streaming SD"),
            TechnicalLogo.Create(AdditionalItemType.Streaming, "Streaming", "Streaming/Streaming"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Vudu, "Vudu", "Streaming/Vudu"),
            TechnicalLogo.Create(AdditionalItemType.Streaming_Youtube, "YouTube", "Streaming/YouTube"),
            TechnicalLogo.Create(AdditionalItemType.Studio_20stCentury_Fox, "20st Century Fox", "Studios/20st Century Fox"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Alliance, "Alliance", "Studios/Alliance"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Bad_Robot, "Bad Robot", "Studios/Bad Robot"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Carlotta, "Carlotta", "Studios/Carlotta"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Carolco, "Carolco", "Studios/Carolco"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Coin_de_Mire, "Coin de Mire", "Studios/Coin de Mire"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Columbia_Pictures, "Columbia Pictures", "Studios/Columbia Pictures"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Constantin_Film, "Constantin Film", "Studios/Constantin Film"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Criterion, "Criterion", "Studios/Criterion"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Davis_Entertainment, "Davis Entertainment", "Studios/Davis Entertainment"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Dimension_Films, "Dimension Films", "Studios/Dimension Films"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Dreamworks, "Dreamworks", "Studios/Dreamworks"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Europa_Corp, "Europa Corp", "Studios/Europa Corp"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Filmdistrict, "Filmdistrict", "Studios/Filmdistrict"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Focus, "Focus", "Studios/Focus"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Hollywood_Pictures, "Hollywood Pictures", "Studios/Hollywood Pictures"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Inferno, "Inferno", "Studios/Inferno"),
            TechnicalLogo.Create(AdditionalItemType.Studio_LAHD, "LAHD", "Studios/LAHD"),
            TechnicalLogo.Create(AdditionalItemType.Studio_LD_Entertainment, "LD Entertainment", "Studios/LD Entertainment"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Lionsgate, "Lionsgate", "Studios/Lionsgate"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Magnolia__Pictures, "Magnolia  Pictures", "Studios/Magnolia  Pictures"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Mandalay, "Mandalay", "Studios/Mandalay"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Metropolitan_FilmExport, "Metropolitan FilmExport", "Studios/Metropolitan FilmExport"),
            TechnicalLogo.Create(AdditionalItemType.Studio_MGM, "MGM", "Studios/MGM"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Miramax, "Miramax", "Studios/Miramax"),
            TechnicalLogo.Create(AdditionalItemType.Studio_National_Geographic, "National Geographic", "Studios/National Geographic"),
            TechnicalLogo.Create(AdditionalItemType.Studio_New_Line_Cinema, "New-Line Cinema", "Studios/New-Line Cinema"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Overture, "Overture", "Studios/Overture"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Paramount, "Paramount", "Studios/Paramount"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Pixar, "Pixar", "Studios/Pixar"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Reliance_Enterainment, "Reliance Enterainment", "Studios/Reliance Enterainment"),
            TechnicalLogo.Create(AdditionalItemType.Studio_SAJE_Distribution, "SAJE Distribution", "Studios/SAJE Distribution"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Scott_Free, "Scott Free", "Studios/Scott Free"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Screen_Gems, "Screen Gems", "Studios/Screen Gems"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Sony_Pictures, "Sony Pictures", "Studios/Sony Pictures"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Spyglass, "Spyglass", "Studios/Spyglass"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Studio_Canal, "Studio Canal", "Studios/Studio Canal"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Weinstein_Company, "The Weinstein Company", "Studios/The Weinstein Company"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Touchstone, "Touchstone", "Studios/Touchstone"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Tristar_Pictures, "Tristar Pictures", "Studios/Tristar Pictures"),
            TechnicalLogo.Create(AdditionalItemType.Studio_United_Artists, "United Artists", "Studios/United Artists"),
            TechnicalLogo.Create(AdditionalItemType.Studio_United_International_Pictures, "United International Pictures", "Studios/United International Pictures"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Universal, "Universal", "Studios/Universal"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Village_Roadshow_Pictures, "Village Roadshow Pictures", "Studios/Village Roadshow Pictures"),
            TechnicalLogo.Create(AdditionalItemType.Studio_Warner, "Warner", "Studios/Warner"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_100Th_Anniversary, "4K UHD 100Th Anniversary", "Various/4K UHD 100Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_10Th_Anniversary, "4K UHD 10Th Anniversary", "Various/4K UHD 10Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_15Th_Anniversary, "4K UHD 15Th Anniversary", "Various/4K UHD 15Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_20Th_Anniversary, "4K UHD 20Th Anniversary", "Various/4K UHD 20Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_25Th_Anniversary, "4K UHD 25Th Anniversary", "Various/4K UHD 25Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_30Th_Anniversary, "4K UHD 30Th Anniversary", "Various/4K UHD 30Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_40Th_Anniversary, "4K UHD 40Th Anniversary", "Various/4K UHD 40Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_50Th_Anniversary, "4K UHD 50Th Anniversary", "Various/4K UHD 50Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_60Th_Anniversary, "4K UHD 60Th Anniversary", "Various/4K UHD 60Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_70Th_Anniversary, "4K UHD 70Th Anniversary", "Various/4K UHD 70Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_80Th_Anniversary, "4K UHD 80Th Anniversary", "Various/4K UHD 80Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_90Th_Anniversary, "4K UHD 90Th Anniversary", "Various/4K UHD 90Th Anniversary"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Collectible_Steelbook, "4K UHD Collectible Steelbook", "Various/4K UHD Collectible Steelbook"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_DEMO1, "4K UHD Demo 1", "Various/4K UHD Demo 1"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_DEMO2, "4K UHD Demo 2", "Various/4K UHD Demo 2"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_DEMO3, "4K UHD Demo 3", "Various/4K UHD Demo 3"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_DEMO_Clip1, "4K UHD Demo Clip 1", "Various/4K UHD Demo Clip 1"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_DEMO_Clip2, "4K UHD Demo Clip 2", "Various/4K UHD Demo Clip 2"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_DEMO_Clip3, "4K UHD Demo Clip 3", "Various/4K UHD Demo Clip 3"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_DEMO_Disc, "4K UHD Demo Disc", "Various/4K UHD Demo Disc"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Disc1, "4K UHD Disc-1", "Various/4K UHD Disc-1"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Disc2, "4K UHD Disc-2", "Various/4K UHD Disc-2"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Part1, "4K UHD Part 1", "Various/4K UHD Part 1"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Part2, "4K UHD Part 2", "Various/4K UHD Part 2"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Part3, "4K UHD Part 3", "Various/4K UHD Part 3"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Steelbook_Edition, "4K UHD Steelbook Edition", "Various/4K UHD Steelbook Edition"),
            TechnicalLogo.Create(AdditionalItemType.FourK_UHD_Vistavision, "4K UHD Vistavision", "Various/4K UHD Vistavision"),
            TechnicalLogo.Create(AdditionalItemType.Clip1, "Clip 1", "Various/Clip 1"),
            TechnicalLogo.Create(AdditionalItemType.Clip2, "Clip 2", "Various/Clip 2"),
            TechnicalLogo.Create(AdditionalItemType.Clip3, "Clip 3", "Various/Clip 3"),
            TechnicalLogo.Create(AdditionalItemType.Clips, "Clips", "Various/Clips"),
            TechnicalLogo.Create(AdditionalItemType.Concert, "Concert", "Various/Concert"),
            TechnicalLogo.Create(AdditionalItemType.DEMO1, "Demo 1", "Various/Demo 1"),
            TechnicalLogo.Create(AdditionalItemType.DEMO2, "Demo 2", "Various/Demo 2"),
            TechnicalLogo.Create(AdditionalItemType.DEMO3, "Demo 3", "Various/Demo 3"),
            TechnicalLogo.Create(AdditionalItemType.DEMO, "Demo", "Various/Demo"),
            TechnicalLogo.Create(AdditionalItemType.Documentary, "Documentary", "Various/Documentary"),
            TechnicalLogo.Create(AdditionalItemType.Makingof, "Making-of", "Various/Making-of"),
            TechnicalLogo.Create(AdditionalItemType.Onemanshow, "One Man Show", "Various/One Man Show"),
            TechnicalLogo.Create(AdditionalItemType.Part1, "Part 1", "Various/Part 1"),
            TechnicalLogo.Create(AdditionalItemType.Part2, "Part 2", "Various/Part 2"),
            TechnicalLogo.Create(AdditionalItemType.Part3, "Part 3", "Various/Part 3"),
            TechnicalLogo.Create(AdditionalItemType.Personalmovie, "Personal Movie", "Various/Personal Movie"),
            TechnicalLogo.Create(AdditionalItemType.Theater, "Theater", "Various/Theater"),
            TechnicalLogo.Create(AdditionalItemType.Trailer, "Trailer", "Various/Trailer"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_3D_Side, "3D Side by Side", "Versions/3D Side by Side"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_3D_Top, "3D Top Bottom", "Versions/3D Top Bottom"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_4K_Light, "4K Light", "Versions/4K Light"),
            TechnicalLogo.Create(AdditionalItemType.Version_FourK_REMUX, "4K REMUX", "Versions/4K REMUX"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_4K_Ultra_HD_AI_Upscaled, "4K Ultra HD AI Upscaled", "Versions/4K Ultra HD AI Upscaled"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_4K_Ultra_HD_Digitally_Upscaled, "4K Ultra HD Digitally Upscaled", "Versions/4K Ultra HD Digitally Upscaled"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_4K_Ultra_HD_Extra_Bonus_Disc, "4K Ultra HD Extra Bonus Disc", "Versions/4K Ultra HD Extra Bonus Disc"),
            TechnicalLogo.Create(AdditionalItemType.Version_FourK_SDR, "4K Ultra HD SDR", "Versions/4K Ultra HD SDR"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_60p_4K, "60p 4K", "Versions/60p 4K"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_60p_8K, "60p 8K", "Versions/60p 8K"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Black__White_Version, "Black & White Version", "Versions/Black & White Version"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_CAMRip, "CAMRip", "Versions/CAMRip"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Classics_Remastered, "Classics Remastered", "Versions/Classics Remastered"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Colorized_Version, "Colorized Version", "Versions/Colorized Version"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Directors_Cut, "Director's Cut", "Versions/Director's Cut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Extended_Directors_Cut, "Extended Director's Cut", "Versions/Extended Director's Cut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Extended_Edition, "Extended Edition", "Versions/Extended Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Extreme_Cut, "Extreme Cut", "Versions/Extreme Cut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Final_Cut, "Final Cut", "Versions/Final Cut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_HDLight, "HDLight", "Versions/HDLight"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_HDRip, "HDRip", "Versions/HDRip"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_International_Theatrical_Cut, "International Theatrical Cut", "Versions/International Theatrical Cut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Limited_Collectors_Edition, "Limited Collector's Edition", "Versions/Limited Collector's Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_MKV_4K, "MKV 4K", "Versions/MKV 4K"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Original_Cut, "Original Cut", "Versions/Original Cut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Original_Theatrical_Version, "Original Theatrical Version", "Versions/Original Theatrical Version"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Original_Unrated_Cut, "Original Unrated Cut", "Versions/Original Unrated Cut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Previously_Unseen_Directors_Cut, "Previously Unseen Director's Cut", "Versions/Previously Unseen Director's Cut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Remux, "Remux", "Versions/Remux"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Special_Collectors_Edition, "Special Collector's Edition", "Versions/Special Collector's Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Special_Edition, "Special Edition", "Versions/Special Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Telesync, "Telesync", "Versions/Telesync"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Theatrical_Version, "Theatrical Version", "Versions/Theatrical Version"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_THX, "THX", "Versions/THX"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_TVRip, "TVRip", "Versions/TVRip"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Ultimate_Cut, "Ultimate Cut", "Versions/Ultimate Cut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Ultimate_Edition, "Ultimate Edition", "Versions/Ultimate Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Ultimate_Fan_Edition, "Ultimate Fan Edition", "Versions/Ultimate Fan Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Uncut, "Uncut", "Versions/Uncut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Unrated_Directors_Cut, "Unrated Director's Cut", "Versions/Unrated Director's Cut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Unrated_Edition, "Unrated Edition", "Versions/Unrated Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Unrated_Extreme_Edition, "Unrated Extreme Edition", "Versions/Unrated Extreme Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Unrated_Producers_Cut, "Unrated Producer's Cut", "Versions/Unrated Producer's Cut"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_Unrated_Special_Edition, "Unrated Special Edition", "Versions/Unrated Special Edition"),
            TechnicalLogo.Create(AdditionalItemType.DVD_Version_US_Theatrical_Cut, "US Theatrical Cut", "Versions/US Theatrical Cut")
        }.ToDictionary(k => k.FriendlyName, k => k);
    }
}
