/*
 * Each call parses every event's Start and End text as UTC with the invariant culture and scans in
 * array order, so on overlap the earlier entry wins.
 */
using System;
using System.Globalization;

public class TimeLockManager : SingletonInstance<TimeLockManager>
{
    public TimedEvent[] TimedEvents;

    /// <summary>
    /// The first event running now, or null.
    /// </summary>
    public TimedEvent GetCurrentTimedEvent()
    {
        DateTime now = DateTime.UtcNow;
        for (int i = 0; i < TimedEvents.Length; i++)
        {
            // A string that does not parse throws FormatException and stops the scan.
            DateTime start = DateTime.Parse(TimedEvents[i].Start, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            DateTime end = DateTime.Parse(TimedEvents[i].End, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
            if (start <= now && now < end)
            {
                return TimedEvents[i];
            }
        }
        return null;
    }
}
