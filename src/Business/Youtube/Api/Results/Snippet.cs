/*
 * Descriptive part of a search hit: title, description, channel, publish time as text, live status
 * and thumbnails at three sizes.
 */
namespace Assets.Scripts.Business.Youtube.Api.Results
{
	public class Snippet
	{
		public string publishedAt { get; set; }
		public string channelId { get; set; }
		public string title { get; set; }
		public string description { get; set; }
		public Thumbnails thumbnails { get; set; }
		public string channelTitle { get; set; }
		public string liveBroadcastContent { get; set; }
	}
}
