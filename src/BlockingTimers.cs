using System;
using Acme.Cloud.DataService.Interfaces;

/// <summary>
/// Saves when an offer's blocking timer ends, under "EndTimer." and its uid.
/// </summary>
public class BlockingTimers {

    private readonly IDataService _dataService;

    public BlockingTimers(IDataService dataService) {
        _dataService = dataService;
    }

    public void Set(string uid, int duration, bool inMinutes) {
        long unit = inMinutes ? TimeSpan.TicksPerMinute : TimeSpan.TicksPerSecond;
        _dataService.SetLong("EndTimer." + uid, DateTime.Now.Ticks + duration * unit);
        _dataService.Save();
    }
}
