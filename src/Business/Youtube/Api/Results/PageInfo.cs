/*
 * Total result count and results per page for a YouTube search response.
 */
namespace Assets.Scripts.Business.Youtube.Api.Results
{
	public class PageInfo
	{
		public int totalResults { get; set; }
		public int resultsPerPage { get; set; }
	}
}
