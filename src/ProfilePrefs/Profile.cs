/*
 * Singleton owning the settings, inventory and statistics. Init loads them and DeInit saves them.
 * Save writes each section and the storage version, then flushes PlayerPrefs. Settings use plain
 * PlayerPrefs, while Inventory, Statistic and the version use SecurePlayerPrefs.
 */
using UnityEngine;

namespace ProfilePrefs
{
    public class Profile : SingletonGameObject<Profile>
    {
        private Int m_storageVersion = 1;

        public Settings Settings { get; private set; }
        public Inventory Inventory { get; private set; }
        public Statistic Statistic { get; set; }

        private Profile()
        {
            // The sections are built here so they exist before Init calls Load.
            Settings = new Settings();
            Inventory = new Inventory();
            Statistic = new Statistic();
        }

        protected override void Init()
        {
            base.Init();
            Load();
        }

        protected override void DeInit()
        {
            Save();
            base.DeInit();
        }

        public void Save()
        {
            Settings.Save();
            Inventory.Save();
            Statistic.Save();
            SecurePlayerPrefs.PlayerPrefs.SetInt("StorageVersion", m_storageVersion);
            // Flushes the writes so far to disk; the section Save calls only set keys.
            PlayerPrefs.Save();
        }

        protected void Load()
        {
            Settings.Load();
            Inventory.Load();
            Statistic.Load();
            // The version is read last, and defaults to 1 when absent.
            m_storageVersion = SecurePlayerPrefs.PlayerPrefs.GetInt("StorageVersion", 1);
        }

        /// <summary>
        /// Shown in the inspector's context menu; it deletes every PlayerPrefs key and flushes.
        /// </summary>
        [ContextMenu("ClearPlayerPrefs")]
        private void ClearPlayerPrefs()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            Debug.Log("Cleared");
        }
    }
}
