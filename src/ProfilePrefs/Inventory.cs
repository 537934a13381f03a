/*
 * Tracks the egg balance and the names of bought chickens, and persists both through
 * SecurePlayerPrefs. Load reads each chicken's bought flag from the chicken panel's list, so the
 * main manager and its panel must exist first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ProfilePrefs
{
    public class Inventory
    {
        private Int m_eggs = 0;
        private List<string> m_boughtChickens = new List<string>();

        public int BoughtChickensCount { get { return m_boughtChickens.Count; } }

        public int Eggs
        {
            get { return m_eggs; }
            set { m_eggs.Value = value; }
        }

        public void Load()
        {
            // A new profile starts with 250 eggs.
            Eggs = SecurePlayerPrefs.PlayerPrefs.GetInt("Inventory.Eggs", 250);
            // Load appends without clearing the list, so each call adds the names again.
            foreach (ChickenPanel.ChickenData chicken in SingletonGameObject<MainManager>.Instance.ChickenPanel.ChickenSprites)
            {
                if (SecurePlayerPrefs.PlayerPrefs.GetInt("Inventory." + chicken.Name, 0) == 0)
                    continue;

                m_boughtChickens.Add(chicken.Name);
            }
        }

        public void Save()
        {
            SecurePlayerPrefs.PlayerPrefs.SetInt("Inventory.Eggs", Eggs);
            // Writes only a flag of 1 for owned chickens; no flag is ever reset to 0.
            foreach (string chickenName in m_boughtChickens)
                SecurePlayerPrefs.PlayerPrefs.SetInt("Inventory." + chickenName, 1);
        }

        public bool Have(ChickenPanel.ChickenData data)
        {
            // Find returns null when no name matches, which gives false.
            return m_boughtChickens.Find(bc => bc == data.Name) != null;
        }

        public bool CanBuy(ChickenPanel.ChickenData data)
        {
            return Eggs >= data.EggsPrice;
        }

        /// <summary>
        /// Does not check CanBuy; callers check first, or Eggs goes below zero.
        /// </summary>
        public void Buy(ChickenPanel.ChickenData data)
        {
            Eggs -= data.EggsPrice;
            m_boughtChickens.Add(data.Name);
        }
    }
}
