/*
 * Result holding an ErrorCode and the array of shared collections returned.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.Results
{
	public class GetSharedCollectionsResult
	{
		public ErrorCode ErrorCode { get; set; }
		public SharedCollectionResult[] SharedCollections { get; set; }
	}
}
