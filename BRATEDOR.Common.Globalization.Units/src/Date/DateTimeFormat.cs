namespace BRATEDOR.Common.Globalization.Date
{
    /// <summary>
    /// The shapes DateTimeUITool formats a date in.
    /// </summary>
    public enum DateTimeFormat
    {
        TimeWithDayName
    }
}
