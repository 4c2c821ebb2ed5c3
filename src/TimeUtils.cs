/// <summary>
/// Wall-clock time, so that building and piggies go on while the game is closed.
/// </summary>
public static class TimeUtils
{
    /// <summary>
    /// Milliseconds since 1970, by the wall clock.
    /// </summary>
    public static long Now()
    {
        return System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// hh:mm:ss, rounded up to the second: 3724.5 seconds is "01:02:05".
    /// </summary>
    public static string GetNiceTimeHMS(float seconds)
    {
        int s = (int)System.Math.Ceiling(seconds);
        return string.Format("{0:00}:{1:00}:{2:00}", s / 3600, s / 60 % 60, s % 60);
    }
}
