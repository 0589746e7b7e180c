using System;
using mom10;
using Xunit;

// Public holidays the calendar colours and the debit-day shift (M10data.CheckHoliday) skips.
public class HolidayTests
{
    [Theory]
    [InlineData("2024-02-12", "振替休日")]       // 建国記念の日 on a Sunday
    [InlineData("2008-05-06", "振替休日")]       // Sunday 5/4 moves past 5/5 (from 2007)
    [InlineData("2026-09-22", "国民の休日")]     // between 敬老の日 and 秋分の日
    [InlineData("2006-05-04", "国民の休日")]     // before みどりの日 moved to 5/4
    [InlineData("2019-04-30", "国民の休日")]     // between 昭和の日 and 即位の日
    [InlineData("2024-03-20", "春分の日")]
    [InlineData("2026-09-23", "秋分の日")]
    [InlineData("1978-03-21", "春分の日")]       // formula before 1980
    [InlineData("2024-01-08", "成人の日")]       // second Monday
    [InlineData("2021-07-23", "スポーツの日")]   // Olympic year move
    [InlineData("2024-02-13", "")]
    [InlineData("2019-12-23", "")]               // 天皇誕生日 moved to 2/23
    public void Holiday_name(string day, string name)
    {
        DateTime d = DateTime.Parse(day);
        Holiday.HolidayInfo hi = Holiday.GetHoliday(d);
        Assert.Equal(name, hi.name);
        Assert.Equal(d.DayOfWeek, hi.week);
    }
}
