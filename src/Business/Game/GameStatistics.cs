/*
 * Tracks score, answer counts, the best streak of good answers, and the time between StartGame and
 * EndGame.
 */
using System;

namespace Assets.Scripts.Business.Game
{
	public class GameStatistics
	{
		private int _currentComboGood;

		private DateTime _startTime;
		private DateTime _endTime;
		/// <summary>
		/// Computed from the last StartGame and EndGame times. Until both have run, at least one
		/// side is DateTime's default value.
		/// </summary>
		public TimeSpan GameDuration { get { return _endTime - _startTime; } }
		public int BestComboGood { get; private set; }

		public int Score;
		public int GoodAnswers;
		public int BadAnswers;
		public int TotalRounds;
		public int RealTotalRounds;
		/// <summary>
		/// Counts only answered rounds, so it can differ from TotalRounds and RealTotalRounds.
		/// </summary>
		public int RoundsPlayed {
			get { return GoodAnswers + BadAnswers; }
		}

		public void StartGame()
		{
			_startTime = DateTime.Now;
		}

		public void EndGame()
		{
			ResetGoodCombo();
			_endTime = DateTime.Now;
		}

		public void AddGoodCombo()
		{
			_currentComboGood++;
		}

		/// <summary>
		/// Folds the running streak into BestComboGood before zeroing it. EndGame calls this so
		/// that a streak still running at the end is counted.
		/// </summary>
		public void ResetGoodCombo()
		{
			if (_currentComboGood >= BestComboGood)
			{
				BestComboGood = _currentComboGood;
			}
			_currentComboGood = 0;
		}
	}
}
