/*
 * Holds YouTube Data API search parameters as strings. The lower-case property names match the
 * API's query parameter names, such as part, q, pageToken and key. Each value is a string, so
 * callers format numbers, dates and flags themselves.
 */
namespace Assets.Scripts.Business.Youtube.Api.Requests
{
	public class YoutubeSearchRequest
	{
		public string part { get; set; }
		public string channelId { get; set; }
		public string channelType { get; set; }
		public string eventType { get; set; }
		public string forContentOwner { get; set; }
		public string forDeveloper { get; set; }
		public string forMine { get; set; }
		public string location { get; set; }
		public string locationRadius { get; set; }
		/// <summary>
		/// A string, so a count is given as text, e.g. "25".
		/// </summary>
		public string maxResults { get; set; }
		public string onBehalfOfContentOwner { get; set; }
		public string order { get; set; }
		/// <summary>
		/// Takes nextPageToken from the previous YoutubeSearchResult to fetch the next page.
		/// </summary>
		public string pageToken { get; set; }
		public string publishedAfter { get; set; }
		public string publishedBefore { get; set; }
		public string q { get; set; }
		public string regionCode { get; set; }
		public string relatedToVideoId { get; set; }
		public string relevanceLanguage { get; set; }
		public string safeSearch { get; set; }
		public string topicId { get; set; }
		public string type { get; set; }
		public string videoCaption { get; set; }
		public string videoCategoryId { get; set; }
		public string videoDefinition { get; set; }
		public string videoDimension { get; set; }
		public string videoDuration { get; set; }
		public string videoEmbeddable { get; set; }
		public string videoLicense { get; set; }
		public string videoSyndicated { get; set; }
		public string videoType { get; set; }
		public string key { get; set; }
	}
}
