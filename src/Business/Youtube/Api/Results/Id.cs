/*
 * Identifies a search hit by its kind and, for videos, its videoId.
 */
namespace Assets.Scripts.Business.Youtube.Api.Results
{
	public class Id
	{
		public string kind { get; set; }
		public string videoId { get; set; }
	}
}
