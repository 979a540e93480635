/*
 * Keeps a DateTime as ticks; its Kind is lost, so ToDateTime returns Unspecified.
 */
using System;

[Serializable]
public class SerializableDateTime
{
    public long ticks;

    public SerializableDateTime(DateTime date)
    {
        ticks = date.Ticks;
    }

    public DateTime ToDateTime()
    {
        return new DateTime(ticks);
    }
}
