/*
 * Stores the player's values in Unity PlayerPrefs. Each call goes straight to PlayerPrefs, and
 * Save writes them out.
 */
using Acme.Cloud.DataService.Interfaces;
using UnityEngine;

namespace Acme.Cloud.DataService
{
    /// <summary>
    /// Keeps the values in PlayerPrefs; a long is kept as its text.
    /// </summary>
    public class PlayerPrefsDataService : IDataService
    {
        public int GetInt(string key)
        {
            // A key that was never set returns PlayerPrefs' default of 0.
            return PlayerPrefs.GetInt(key);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        public void SetLong(string key, long value)
        {
            // PlayerPrefs has no long type, so the value is stored as decimal text under its key.
            PlayerPrefs.SetString(key, value.ToString());
        }

        public bool Has(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
