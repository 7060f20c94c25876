/*
 * Turns a media item's technical information into logos. Each ITechnicalInformationLogo class
 * wraps one TechnicalInfo and answers three questions: whether there is a value to show, what text
 * to display, and the resource path of a matching sprite. A sprite path is built by cleaning the
 * raw value with Converter.SplitAndCleanup, taking the first MediaDictionary entry whose Match
 * accepts it, and appending that entry's SpriteName to a folder for its category. The audio
 * channel and audio codec classes report no logo available, and the colour depth class has display
 * text but no sprite. TechnicalInformationComparer lets logos be de-duplicated by type and
 * property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.EditMedia;
using Rvolution.Api.Common;
using UnityEngine;

public class TechnicalInformationComparer : IEqualityComparer<TechnicalInformationLogo>
{
    public bool Equals(TechnicalInformationLogo x, TechnicalInformationLogo y)
    {
        // Returns false if either side is null, even when both are.
        if (x == null || y == null)
        {
            return false;
        }
        return (x.Type == y.Type) && (x.Properties?.Name == y.Properties?.Name);
    }

    public int GetHashCode(TechnicalInformationLogo obj)
    {
        // Hashes only Properties.Name, treating null as empty. Items that are equal under Equals
        // share a name and therefore a hash; items of different types with the same name simply
        // collide.
        var hashCode = "";
        if (obj?.Properties != null)
        {
            hashCode = obj.Properties.Name ?? "";
        }
        return hashCode.GetHashCode();
    }
}

public class AudioChannelLogo : ITechnicalInformationLogo
{
    private TechnicalInfo _technicalInfo;

    public AudioChannelLogo(TechnicalInfo infos)
    {
        _technicalInfo = infos;
    }

    public string GetDisplayValue()
    {
        return null;
    }

    public string GetSpritePath()
    {
        return null;
    }

    public bool IsLogoAvailable()
    {
        return false;
    }
}

public class AudioCodecLogo : ITechnicalInformationLogo
{
    private TechnicalInfo _technicalInfo;

    public AudioCodecLogo(TechnicalInfo infos)
    {
        _technicalInfo = infos;
    }

    public string GetDisplayValue()
    {
        return "";
    }

    public string GetSpritePath()
    {
        return "";
    }

    public bool IsLogoAvailable()
    {
        return false;
    }

    private string GetBestAudioCodecMatch(string format, string formatProfile)
    {
        return "";
    }
}

public class ContainerLogo : ITechnicalInformationLogo
{
    private TechnicalInfo _technicalInfo;

    public ContainerLogo(TechnicalInfo infos)
    {
        _technicalInfo = infos;
    }

    public string GetDisplayValue()
    {
        return _technicalInfo?.Container;
    }

    public string GetSpritePath()
    {
        var name = Converter.SplitAndCleanup(_technicalInfo.Container);
        if (name == null)
        {
            return null;
        }

        // The first match wins, so list order decides when several entries accept the same name.
        var key = MediaDictionary.ContainerList.Values.FirstOrDefault(k => k.Match(name));
        if (key == null || key.SpriteName == null)
        {
            return null;
        }

        return "component/Themes/Logos/Container/" + key.SpriteName;
    }

    public bool IsLogoAvailable()
    {
        return _technicalInfo != null && !string.IsNullOrWhiteSpace(_technicalInfo.Container);
    }
}

public class HdrLogo : ITechnicalInformationLogo
{
    private TechnicalInfo _technicalInfo;

    public HdrLogo(TechnicalInfo infos)
    {
        _technicalInfo = infos;
    }

    public string GetDisplayValue()
    {
        // Unlike ContainerLogo, this reads _technicalInfo without a null check; IsLogoAvailable is
        // the test that it is set.
        return _technicalInfo.HDR;
    }

    public string GetSpritePath()
    {
        var hdr = Converter.SplitAndCleanup(_technicalInfo.HDR);
        if (string.IsNullOrWhiteSpace(hdr))
        {
            return null;
        }

        var key = MediaDictionary.HDRList.Values.FirstOrDefault(k => k.Match(hdr));
        if (key == null || string.IsNullOrWhiteSpace(key.SpriteName))
        {
            return null;
        }

        return "component/Themes/Logos/HDR/" + key.SpriteName;
    }

    public bool IsLogoAvailable()
    {
        return _technicalInfo != null && !string.IsNullOrWhiteSpace(_technicalInfo.HDR);
    }
}

public class VideoCodecLogo : ITechnicalInformationLogo
{
    private TechnicalInfo _technicalInfo;

    public VideoCodecLogo(TechnicalInfo infos)
    {
        _technicalInfo = infos;
    }

    public string GetDisplayValue()
    {
        return _technicalInfo?.VideoCodec;
    }

    public string GetSpritePath()
    {
        var codec = Converter.SplitAndCleanup(_technicalInfo.VideoCodec);
        if (codec == null)
        {
            return null;
        }

        // Any cleaned codec beginning with divx, such as divx5, is reduced to divx before lookup.
        if (codec.StartsWith("divx"))
        {
            codec = "divx";
        }

        var key = MediaDictionary.CodecVideoList.Values.FirstOrDefault(k => k.Match(codec));
        if (key == null || key.SpriteName == null)
        {
            return null;
        }

        return "component/Themes/Logos/VideoCodec/" + key.SpriteName;
    }

    public bool IsLogoAvailable()
    {
        return _technicalInfo != null && !string.IsNullOrWhiteSpace(_technicalInfo.VideoCodec);
    }
}

public class VideoColorDepthLogo : ITechnicalInformationLogo
{
    private TechnicalInfo _technicalInfo;

    public VideoColorDepthLogo(TechnicalInfo infos)
    {
        _technicalInfo = infos;
    }

    public string GetDisplayValue()
    {
        // A depth of 10 displays as 10-bit; a null depth or null info gives null.
        return _technicalInfo?.VideoColorDepth == null ? null : _technicalInfo.VideoColorDepth + "-bit";
    }

    public string GetSpritePath()
    {
        return null;
    }

    public bool IsLogoAvailable()
    {
        return _technicalInfo?.VideoColorDepth != null;
    }
}

public class VideoFramerateLogo : ITechnicalInformationLogo
{
    private TechnicalInfo _technicalInfo;

    public VideoFramerateLogo(TechnicalInfo infos)
    {
        _technicalInfo = infos;
    }

    public string GetDisplayValue()
    {
        string a = _technicalInfo?.VideoFramerate;
        if (string.IsNullOrEmpty(a))
        {
            // Null and empty values are returned unchanged.
            return a;
        }

        // Keep the first five characters of the framerate, ex. 24.997 -> 24.99Hz
        System.Text.RegularExpressions.Group x = new System.Text.RegularExpressions.Regex("[0-9]+(.)[0-9][0-9][0-9]").Match(a);
        // The pattern is unanchored but needs at least five characters to match, so Substring(0,
        // 5) stays in range. Anything past the fifth character is dropped, so 119.880 becomes
        // 119.8Hz.
        if (x.Success)
        {
            a = a.Substring(0, 5) + "Hz";
        }
        return a;
    }

    public string GetSpritePath()
    {
        // This dereferences _technicalInfo directly, so it relies on the same non-null condition
        // that IsLogoAvailable checks.
        var framerate = Converter.SplitAndCleanup(_technicalInfo.VideoFramerate);
        if (framerate == null)
        {
            return null;
        }

        var key = MediaDictionary.FramerateList.Values.FirstOrDefault(k => k.Match(framerate));
        if (key == null || key.SpriteName == null)
        {
            return null;
        }

        return "component/Themes/Logos/Framerate/" + key.SpriteName;
    }

    public bool IsLogoAvailable()
    {
        return _technicalInfo != null && !string.IsNullOrWhiteSpace(_technicalInfo.VideoFramerate);
    }
}
