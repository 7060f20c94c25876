/*
 * Fields deserialized from a player's JSON discovery reply in RvolutionNetworkAnalyse.
 */
namespace Assets.Scripts.Business.Results
{
	public class RvolutionNetworkAnalyseResult
	{
		public string FriendlyName { get; set; }
		public string IpAdress { get; set; }
		public string ModelName { get; set; }
	}
}
