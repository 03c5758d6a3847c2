namespace Acme.Cloud.DataService.Interfaces
{
    /// <summary>
    /// The player's saved values by key.
    /// </summary>
    public interface IDataService
    {
        int GetInt(string key);
        void SetInt(string key, int value);
        void SetLong(string key, long value);
        bool Has(string key);
        void Save();
    }
}
