using System;
using System.Linq;
using Clock;
using FormsHost;
using NewClock.Data;
using NewClock.Helpers;
using Xunit;

namespace NewClock.Tests
{
    public class DataTests
    {
        [Fact]
        public void BundledCitiesHaveKnownZonesAndHoldTheDefaults()
        {
            var cities = JsonHelper.GetAllCity();
            Assert.True(cities.Count >= 24);
            Assert.Equal(cities.Count, cities.Select(c => c.ID).Distinct().Count());
            Assert.All(cities, c => TimeZoneInfo.FindSystemTimeZoneById(c.ZN));
            var defaults = JsonHelper.DefaltData();
            Assert.Equal(4, defaults.Count);
            Assert.All(defaults, d => Assert.Contains(cities, c => c.ID == d.ID && c.CT == d.CT && c.ZN == d.ZN));
        }

        [Fact]
        public void DetailViewShowsEachSavedCityAndErrorForAnUnknownZone()
        {
            using (var host = new TestHost(withService: false))
            {
                // Atlantis/Lost is no system zone, so that row is expected to end in "Error".
                FileHelper.SaveData("[{\"ID\":18,\"CN\":\"Nepal\",\"CT\":\"Kathmandu\",\"ZN\":\"Asia/Kathmandu\"}," +
                                    "{\"ID\":90,\"CN\":\"Nowhere\",\"CT\":\"Atlantis\",\"ZN\":\"Atlantis/Lost\"}]");
                var since = DateTime.UtcNow;
                var page = new DetailView(since);
                page.SendAppearing();
                var rows = FormsPlatform.Rows(TestHost.List(page));

                Assert.Equal("World Clock - Detail", page.Title);
                // The first label of a row is empty, followed by the city and the country.
                Assert.Equal(new[] { "", "Kathmandu", "Nepal" }, rows[0].Take(3));
                Assert.Contains(rows[0][3], TestHost.LocalTimes(since, "Asia/Kathmandu", "dd MMM yyyy hh:mm tt"));
                // Kathmandu's offset is 5 h 45 min, which is 345 minutes. The label text "UTC
                // Miniutes " is matched exactly as the page shows it, trailing space included.
                Assert.Equal(new[] { "Time Zone", TimeZoneInfo.FindSystemTimeZoneById("Asia/Kathmandu").StandardName, "UTC Miniutes ", "345" },
                             rows[0].Skip(4).Take(4));
                Assert.Contains(rows[0][8], TestHost.LocalTimes(since, "Asia/Kathmandu", "HH:mm"));
                Assert.Equal("Atlantis", rows[1][1]);
                Assert.Equal("Error", rows[1].Last());
            }
        }
    }
}
