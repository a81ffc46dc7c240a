/*
 * Checks GameUtils number and time formatting against fixed expected strings, with no game set-up.
 */
using Xunit;

public class GameUtilsRulesTest
{
    [Fact]
    public void UnitFormattingTruncatesIntoThousandsUnits()
    {
        Assert.Equal("999", GameUtils.FloatToUnit(999f));
        Assert.Equal("1K", GameUtils.FloatToUnit(1000f));
        Assert.Equal("1.5K", GameUtils.FloatToUnit(1500f));
        // 1999 gives 1.9K, not 2.0K, so the fraction is cut off rather than rounded; 123456
        // likewise gives 123.4K.
        Assert.Equal("1.9K", GameUtils.FloatToUnit(1999f));
        Assert.Equal("123.4K", GameUtils.FloatToUnit(123456f));
        Assert.Equal("2.5B", GameUtils.FloatToUnit(2.5e9f));

        Assert.Equal("12.345K", GameUtils.FloatToUnit3(12345f));
        Assert.Equal("123.45K", GameUtils.FloatToUnit3(123456f));
        Assert.Equal("3M", GameUtils.FloatToUnit3(3e6f));

        // 200.7 shows as 200, because the fraction is cut below a thousand.
        Assert.Equal("200", GameUtils.DoubleToUnit3(200.7));
        Assert.Equal("10.500K", GameUtils.DoubleToUnit3(10500));
        Assert.Equal("1.234M", GameUtils.DoubleToUnit3(1234567));
        Assert.Equal("456.78M", GameUtils.DoubleToUnit3(456789012));

        Assert.Equal(1500f, GameUtils.UnitToFloat("1.5K"));
        Assert.Equal(250f, GameUtils.UnitToFloat("250"));
        Assert.Equal(2e6f, GameUtils.UnitToFloat("2M"));
    }

    [Fact]
    public void TimeStringsArePaddedAndClampNegatives()
    {
        // 10071 ms gives 10:07: whole seconds, then hundredths, so the last millisecond digit is
        // dropped.
        Assert.Equal("10:07", GameUtils.ParseMillisecond(10071));
        Assert.Equal("05:00", GameUtils.ParseMillisecond(5000));
        Assert.Equal("01:02", GameUtils.ParseSecondToHHMM(3725));
        Assert.Equal("00:00", GameUtils.ParseSecondToHHMM(-90));
        Assert.Equal("02:05", GameUtils.ParseSecondToMMSS(125));
        Assert.Equal("00:00", GameUtils.ParseSecondToMMSS(-5));
        Assert.Equal("01:02:05", GameUtils.ParseSecondToHHMMSS(3725));
        // 93659 s is 26 h, 0 min, 59 s. Hours run past 24 and are not folded into days.
        Assert.Equal("26:00:59", GameUtils.ParseSecondToHHMMSS(93659));
        // GetTimeUnixDate takes the target time's ticks. The extra minute and half-minute fall
        // below the shown units, and under a day the result lists hours and minutes with a
        // trailing space.
        Assert.Equal("2d 3h", GameUtils.GetTimeUnixDate(System.DateTime.Now.AddDays(2).AddHours(3).AddMinutes(1).Ticks));
        Assert.Equal("5h 30m ", GameUtils.GetTimeUnixDate(System.DateTime.Now.AddHours(5).AddMinutes(30).AddSeconds(30).Ticks));
    }
}
