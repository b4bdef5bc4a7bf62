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
                FileHelper.SaveData("[{\"ID\":18,\"CN\":\"Nepal\",\"CT\":\"Kathmandu\",\"ZN\":\"Asia/Kathmandu\"}," +
                                    "{\"ID\":90,\"CN\":\"Nowhere\",\"CT\":\"Atlantis\",\"ZN\":\"Atlantis/Lost\"}]");
                var page = new DetailView(DateTime.UtcNow);
                page.SendAppearing();
                var zone = TimeZoneInfo.FindSystemTimeZoneById("Asia/Kathmandu");
                var local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, zone);
                var rows = FormsPlatform.Rows(TestHost.List(page));

                Assert.Equal("World Clock - Detail", page.Title);
                Assert.Equal(new[] { "", "Kathmandu", "Nepal", local.ToString("dd MMM yyyy hh:mm tt"), "Time Zone", zone.StandardName,
                                     "UTC Miniutes ", "345", local.ToString("HH:mm") }, rows[0]);
                Assert.Equal("Atlantis", rows[1][1]);
                Assert.Equal("Error", rows[1].Last());
            }
        }
    }
}
