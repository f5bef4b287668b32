using System;

[Serializable]
public class TimedEvent
{
    public enum TimedEventID
    {
        None,
        Halloween,
        Christmas
    }

    public TimedEventID ID;

    /// <summary>
    /// The first and the day after the last, UTC, as "yyyy-MM-dd".
    /// </summary>
    public string Start;
    public string End;
}
