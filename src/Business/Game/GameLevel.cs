/*
 * Plain data holding one game level's tuning: round, alter and survival timing values and a score
 * multiplier, with no behaviour.
 */
namespace Assets.Scripts.Business.Game
{
	public class GameLevel
	{
		public string Name;
		//Round
		public float RoundDuration;
		public int AnswersCount;
		//Alter
		public float AlterDuration;
		public int AlterCount;
		//Survival
		public int StartTimeLimitSurvival;
		public int TimeLimitBonusSurvival;
		public int PenaltyTimeSurvival;

		//Multiplier
		public float Multiplier;
	}
}
