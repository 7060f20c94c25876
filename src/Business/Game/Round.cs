/*
 * Plain data for one quiz round: a hash, the offered answers and the correct answer.
 */
namespace Assets.Scripts.Business.Game
{
	public class Round
	{
		public string Hash;
		public string[] Answers;
		public string CorrectAnswer;
	}
}
