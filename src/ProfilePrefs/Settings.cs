/*
 * Player options and tutorial counters, stored as plain PlayerPrefs ints, with booleans saved as
 * 0/1 through PlayerPrefsExt. Load sets defaults for missing keys. Save only sets keys, and
 * Profile.Save flushes them.
 */
using UnityEngine;

namespace ProfilePrefs
{
    public class Settings
    {
        private int m_tutorialViews;
        private bool m_musicEnabled = true;
        private bool m_soundsEnabled = true;
        /// <summary>
        /// Only the selected chicken is masked in memory; the other fields are plain.
        /// </summary>
        private Int m_selectedChicken = 0;

        public bool MusicEnabled
        {
            get { return m_musicEnabled; }
            set { m_musicEnabled = value; }
        }

        public bool SoundsEnabled
        {
            get { return m_soundsEnabled; }
            set { m_soundsEnabled = value; }
        }

        public int SelectedChicken
        {
            get { return m_selectedChicken; }
            set { m_selectedChicken = value; }
        }

        /// <summary>
        /// MainManager starts the tutorial while this is below 3 and adds one each time it enters
        /// the tutorial.
        /// </summary>
        public int TutorialViews
        {
            get { return m_tutorialViews; }
            set { m_tutorialViews = value; }
        }

        /// <summary>
        /// MainManager clamps this to 0..2 when it writes it; Load does no clamping.
        /// </summary>
        public int TutorialButtonCounter { get; set; }

        public void Load()
        {
            // Music and sounds default to on when no key exists.
            MusicEnabled = PlayerPrefsExt.GetBool("Settings.MusicEnabled", true);
            SoundsEnabled = PlayerPrefsExt.GetBool("Settings.SoundsEnabled", true);
            SelectedChicken = PlayerPrefs.GetInt("Settings.SelectedChicken", 0);
            TutorialViews = PlayerPrefs.GetInt("Settings.TutorialViews", 0);
            TutorialButtonCounter = PlayerPrefs.GetInt("Settings.TutorialButtonCounter", 0);
        }

        public void Save()
        {
            PlayerPrefsExt.SetBool("Settings.MusicEnabled", MusicEnabled);
            PlayerPrefsExt.SetBool("Settings.SoundsEnabled", SoundsEnabled);
            PlayerPrefs.SetInt("Settings.SelectedChicken", SelectedChicken);
            PlayerPrefs.SetInt("Settings.TutorialViews", TutorialViews);
            PlayerPrefs.SetInt("Settings.TutorialButtonCounter", TutorialButtonCounter);
        }
    }
}
