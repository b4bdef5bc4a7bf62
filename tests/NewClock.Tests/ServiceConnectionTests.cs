using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Clock;
using NewClock.Data;
using Newtonsoft.Json;
using Xunit;

namespace NewClock.Tests
{
    public class ServiceConnectionTests
    {
        // 1 July 2026 12:00 UTC: New York keeps daylight saving then.
        const string Summer = "1782907200";

        /// <summary>
        /// Task.Run starts the call on the thread pool, so its awaits don't need the test thread,
        /// and Result then blocks that thread until the answer arrives.
        /// </summary>
        static T Call<T>(Func<Task<T>> call) => Task.Run(call).Result;

        [Fact]
        public void EncryptedPostAndGetGiveTheSameTimeInDaylightSaving()
        {
            using (new TestHost())
            {
                var post = Call(() => new ServiceConnection().GetTime(3, Summer));
                var get = Call(() => new ServiceConnection().GetTime_Service(3, Summer));
                var zone = TimeZoneInfo.FindSystemTimeZoneById("America/New_York");
                foreach (var answer in new[] { post, get })
                {
                    Assert.Equal("OK", answer.status);
                    Assert.Equal("New York", answer.city_name);
                    Assert.Equal("America/New_York", answer.timeZoneId);
                    Assert.Equal(zone.DaylightName, answer.timeZoneName);
                    // Offsets are in seconds: rawOffset is the standard offset of -18000, and the
                    // daylight hour comes separately in dstOffset.
                    Assert.Equal(-5 * 3600, answer.rawOffset);
                    Assert.Equal(3600, answer.dstOffset);
                }
            }
        }

        [Fact]
        public void CitiesAreFoundByNameAndByLastId()
        {
            using (new TestHost())
            {
                var found = Call(() => new ServiceConnection().GetCities("ZEALAND"));
                Assert.Equal("100", found.Status);
                Assert.Equal(new[] { "Auckland" }, JsonConvert.DeserializeObject<List<CityDetail>>(found.Data).Select(c => c.CT));

                // Given the last id 34, only the later ids, 35 and 36, come back.
                var updated = Call(() => new ServiceConnection().GetUpdatedCitiesData(34));
                Assert.Equal("100", updated.Status);
                Assert.Equal(new[] { 35, 36 }, JsonConvert.DeserializeObject<List<CityDetail>>(updated.Data).Select(c => c.ID));
            }
        }

        [Fact]
        public void AnUnknownCityAndAMissingServiceComeBackAsErrors()
        {
            using (new TestHost())
            {
                Assert.Equal("Error - 101", Call(() => new ServiceConnection().GetTime(999, Summer)).status);
            }
            // Without the service the URL still names the port, but nothing listens there, so the
            // connection fails.
            using (new TestHost(withService: false))
            {
                Assert.Equal("Error - 99", Call(() => new ServiceConnection().GetTime(3, Summer)).status);
                Assert.Equal("99", Call(() => new ServiceConnection().GetCities("york")).Status);
            }
        }
    }
}
