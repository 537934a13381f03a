/*
 * Best score and games played, masked in memory and persisted through SecurePlayerPrefs. The
 * banner counter is kept only for the session.
 */
using UnityEngine;

namespace ProfilePrefs
{
    public class Statistic
    {
        private Float m_bestScores = 0f;
        private Int m_totalPlayedGames = 0;

        /// <summary>
        /// Not saved; Load resets it to 1. MainManager shows an ad when it is a multiple of 3, then
        /// adds one, so restarts 1 and 2 skip and 3 shows.
        /// </summary>
        public float BannerShowedCount { get; set; }

        public float BestScores
        {
            get { return m_bestScores; }
            // Keeps the highest value; e.g. setting 50 when 80 is stored leaves 80.
            set { m_bestScores.Value = Mathf.Max(m_bestScores, value); }
        }

        public int TotalPlayedGames
        {
            get { return m_totalPlayedGames; }
            set { m_totalPlayedGames.Value = value; }
        }

        public void Load()
        {
            BannerShowedCount = 1f;
            BestScores = SecurePlayerPrefs.PlayerPrefs.GetFloat("Statistic.BestScores", 0f);
            TotalPlayedGames = SecurePlayerPrefs.PlayerPrefs.GetInt("Statistic.TotalPlayedGames", 0);
        }

        public void Save()
        {
            SecurePlayerPrefs.PlayerPrefs.SetFloat("Statistic.BestScores", BestScores);
            SecurePlayerPrefs.PlayerPrefs.SetInt("Statistic.TotalPlayedGames", TotalPlayedGames);
        }
    }
}
