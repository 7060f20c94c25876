/*
 * Request and result data classes for the operations this API exposes, plus the Media, Menu and
 * TechnicalInfo shapes they carry. Most requests carry an ApiKey and most results report an
 * ErrorCode from the common API namespace. The Description attributes attach a readable summary to
 * each request type through System.ComponentModel. Media and Menu are the types ApiHelper.Convert
 * fills from the service's own models.
 */
using System;
using System.ComponentModel;
using Rvolution.Api.Common;

namespace Assets.Scripts.API
{
    [Description("Check if Valvatro Service app status on the player")]
    public class CheckRvolutionServiceRequest
    {
        public Guid ApiKey { get; set; }
    }

    public class CheckRvolutionServiceResult
    {
        public ErrorCode ErrorCode { get; set; }
    }

    [Description("Get user's login details")]
    public class ConnectionDetailsRequest
    {
        public Guid ApiKey { get; set; }
    }

    public class InstallRvolutionServiceResult
    {
        public ErrorCode ErrorCode { get; set; }
    }
    
    [Description("Open a popup that allow the user to install Valvatro Service, if not already installed")]
    public class InstallRvolutionServiceRequest
    {
        public Guid ApiKey { get; set; }
    }

    /// <summary>
    /// AuthKey, Collection, ServerIp and ServerPort are the same details StartVideoExRequest takes
    /// as AuthKey, Collection, Ip and Port.
    /// </summary>
    public class ConnectionDetailsResult
    {
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string ServerIp { get; set; }
        public int ServerPort { get; set; }
        public string Email { get; set; }
        public ErrorCode ErrorCode { get; set; }
    }

    /// <summary>
    /// Carries no fields; the request type alone selects the operation.
    /// </summary>
    [Description("Get server status")]
    public class IsAliveRequest
    {
    }

    public class IsAliveResult
    {
        public ErrorCode ErrorCode { get; set; }
    }

    [Description("Get informations about last media playback")]
    public class LastMediaRequest
    {
    }

    public class LastMediaResult
    {
        public Media Media { get; set; }
        public ErrorCode ErrorCode { get; set; }
    }

    public class LaunchAppRequest
    {
        public string ApplicationName { get; set; }
    }

    public class LaunchAppResult
    {
        public ErrorCode ErrorCode { get; set; }
    }

    /// <summary>
    /// Filled by ApiHelper.Convert. PosterUrl and BackgroundUrl are full URLs built from picture
    /// hashes, and are null when theme settings or the media type give no size.
    /// </summary>
    public class Media
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string PosterUrl { get; set; }
        public string BackgroundUrl { get; set; }
        public MediaType Type { get; set; }
        public SeenState SeenState { get; set; }
        public bool AllowedForChildren { get; set; }
        public int Episode { get; set; }
        public int Season { get; set; }
        public string TvShowName { get; set; }
        public string Synopsis { get; set; }
        public int Rating100 { get; set; }
        /// <summary>
        /// Nullable, so a missing release date is kept apart from a zero value.
        /// </summary>
        public long? ReleaseDate { get; set; }
        public string[] Actors { get; set; }
        public string[] Directors { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
    }
    /// <summary>
    /// Id names the media to look up. ApiHelper.Convert maps a null source media to null.
    /// </summary>
    [Description("Request media details for the current Valvatro Collection")]
    public class MediaRequest
    {
        public Guid ApiKey { get; set; }
        public Guid Id { get; set; }
    }

    public class MediaResult
    {
        public ErrorCode ErrorCode { get; set; }
        public Media Media { get; set; }
    }

    /// <summary>
    /// Buttons is null, not empty, when the service sent no button array.
    /// </summary>
    public class Menu
    {
        public Guid Id { get; set; }
        public Button[] Buttons { get; set; }
    }   

    [Description("Request the content of a menu for the current Valvatro Collection")]
    public class MenuRequest
    {
        public Guid ApiKey { get; set; }
        public Guid Id { get; set; }
        /// <summary>
        /// Local MenuType, which ApiHelper.Convert turns into the service's MenuType.
        /// </summary>
        public MenuType Type { get; set; }
    }

    public class MenuResult
    {
        public ErrorCode ErrorCode { get; set; }
        public Menu Menu { get; set; }
    }

    public class PictureRequest
    {
        public Guid ApiKey { get; set; }
        public string Hash { get; set; }
        /// <summary>
        /// Uses the business layer's Pictures.PictureTypeEnum, a different enum from the
        /// PictureType that ApiHelper uses to pick URL sizes.
        /// </summary>
        public Assets.Scripts.Business.Pictures.PictureTypeEnum Type { get; set; }
    }

    public class PictureResult
    {
        /// <summary>
        /// Raw image bytes, with no ErrorCode alongside.
        /// </summary>
        public byte[] Data { get; set; }  
    }

    public class PlaybackInformationRequest
    {
    }

    public class PlaybackInformationResult
    {
        /// <summary>
        /// Playback details come as an XML string rather than typed fields.
        /// </summary>
        public string XmlContent { get; set; }
    }

    [Description("Start Valvatro Service if not started yet")]
    public class StartRvolutionServiceRequest
    {
        public Guid ApiKey { get; set; }
    }

    public class StartRvolutionServiceResult
    {
        public ErrorCode ErrorCode { get; set; }
    }

    /// <summary>
    /// Unlike StartVideoRequest, which holds only a media id, this request also carries the
    /// connection details, a database path and a Folder.
    /// </summary>
    [Description("Start the playback")]
    public class StartVideoExRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Ip { get; set; }
        public int Port { get; set; }
        public Guid MediaId { get; set; }
        public string DatabasePath { get; set; }
        public Folder Folder { get; set; }
    }

    public class StartVideoExResult
    {
        public ErrorCode ErrorCode { get; set; }
    }

    [Description("Start the playback")]
    public class StartVideoRequest
    {
        public Guid MediaId { get; set; }
    }

    public class StartVideoResult
    {
        public ErrorCode ErrorCode { get; set; }
    }

    [Description("Request the swagger description of this service")]
    public class SwaggerRequest
    {
    }

    /// <summary>
    /// Copied field by field by ApiHelper.Convert. AudioTrackTechnicalInfos keeps the common API's
    /// element type.
    /// </summary>
    public class TechnicalInfo
    {
        public string Container { get; set; }
        public string VideoCodec { get; set; }
        public string VideoFramerate { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public AudioTrackTechnicalInfo[] AudioTrackTechnicalInfos { get; set; }
        public string Subtitles { get; set; }
        public int Runtime { get; set; }
        public string HDR { get; set; }
    }
}
