/*
 * A discovered player: its address packed into a uint, its display name and its model.
 */
namespace Assets.Scripts.Business.Results
{
	public class Player4KInfoResult
	{
		public uint Ip { get; set; }
		public string Name { get; set; }
		public string PlayerModel { get; set; }

	}
}
