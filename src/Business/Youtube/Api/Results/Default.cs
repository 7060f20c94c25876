/*
 * URL, width and height of the default thumbnail in a YouTube search result.
 */
namespace Assets.Scripts.Business.Youtube.Api.Results
{
	public class Default
	{
		public string url { get; set; }
		public int width { get; set; }
		public int height { get; set; }
	}
}
