/*
 * One search result entry, holding its kind, etag, id and snippet.
 */
namespace Assets.Scripts.Business.Youtube.Api.Results
{
	public class Item
	{
		public string kind { get; set; }
		public string etag { get; set; }
		public Id id { get; set; }
		public Snippet snippet { get; set; }
	}
}
