/*
 * Drives the game clock through GameTimeHandler. It adds hours and checks that they carry into
 * days, months and years. It then writes the clock to a temporary file and reads it back over a
 * fresh clock. Finally it binds a DateTimeElement to four text fields and checks what they show.
 */
using System.IO;
using GameTime;
using GameTime.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GameTimeTests : HostTest
    {
        [Fact]
        public void ClockCarriesHoursIntoDaysMonthsAndYearsSavesAndShowsThem()
        {
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime();
            var now = GameTimeHandler.CurrentDateTime;
            // 744 hours is 31 days, so month 0 fills and with 20 more hours the clock stands at
            // 20:00 on day 0 of month 1, which counts as night.
            now.Hours += 24 * 31 + 20;
            Assert.Equal((20, 0, 1, 0), (now.Hours, now.Days, now.Months, now.Years));
            Assert.False(now.Daytime);
            // The 16 extra hours push 20:00 past midnight to 12:00 and add a day; together with
            // the 28 days this ends month 1, giving day 1 of month 2.
            now.Hours += 24 * 28 + 16;
            Assert.Equal((12, 1, 2, 0), (now.Hours, now.Days, now.Months, now.Years));
            Assert.True(now.Daytime);
            now.Hours += 24 * 365;
            Assert.Equal((12, 1, 2, 1), (now.Hours, now.Days, now.Months, now.Years));
            // Total days elapsed: 31 and 28 for the two months, 1 for the carried day and 365 for
            // the year, 425 in all.
            Assert.Equal(31 + 28 + 1 + 365, now.PureDays);

            string path = Path.GetTempFileName();
            using (var file = File.Create(path))
                GameTimeHandler.Save(file);
            GameTimeHandler.CurrentDateTime = new GameTime.DateTime();
            using (var file = File.OpenRead(path))
                GameTimeHandler.Load(file);
            File.Delete(path);
            Assert.Equal((12, 1, 2, 1), (GameTimeHandler.CurrentDateTime.Hours, GameTimeHandler.CurrentDateTime.Days,
                GameTimeHandler.CurrentDateTime.Months, GameTimeHandler.CurrentDateTime.Years));

            var clock = new GameObject("Clock");
            Text Field(string name) => new GameObject(name).AddComponent<Text>();
            Text hour = Field("hour"), day = Field("day"), month = Field("month"), year = Field("year");
            Host.Add<DateTimeElement>(clock, ("hourField", hour), ("dayField", day), ("monthField", month), ("yearField", year));
            // The fields show day, month and year one above the stored values; 12 plus 13 hours
            // gives hour 1 of the next day once a step lets the element refresh.
            Assert.Equal(("12", "2", "3", "2"), (hour.text, day.text, month.text, year.text));
            GameTimeHandler.CurrentDateTime.Hours += 13;
            Host.Step();
            Assert.Equal(("1", "3"), (hour.text, day.text));
        }
    }
}
