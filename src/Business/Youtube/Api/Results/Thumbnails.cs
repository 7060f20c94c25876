/*
 * Three thumbnail sizes; @default escapes the C# keyword so the name matches the JSON field.
 */
namespace Assets.Scripts.Business.Youtube.Api.Results
{
	public class Thumbnails
	{
		public Default @default { get; set; }
		public Medium medium { get; set; }
		public High high { get; set; }
	}
}
