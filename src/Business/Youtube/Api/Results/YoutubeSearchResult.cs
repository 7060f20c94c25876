/*
 * Top level of a YouTube search response, holding the paging token, region, page info and the list
 * of items. nextPageToken goes into the next request's pageToken.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Business.Youtube.Api.Results
{
	public class YoutubeSearchResult
	{
		public string kind { get; set; }
		public string etag { get; set; }
		public string nextPageToken { get; set; }
		public string regionCode { get; set; }
		public PageInfo pageInfo { get; set; }
		public List<Item> items { get; set; }
	}
}
