// Stand-in for the clock web service (.../clock/api/ClockInfo) that ServiceConnection calls: the
// project's own bundled cities, times from the machine's time zones, answered in the service's envelope.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Clock;
using NewClock.Data;
using Newtonsoft.Json;

namespace ClockService
{
    public class ClockServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly List<CityDetail> cities = JsonHelper.GetAllCity();

        /// <summary>
        /// Listens on prefix (such as http://127.0.0.1:5080/) and answers every path under it.
        /// </summary>
        public ClockServer(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Serve);
        }

        static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            using (new ClockServer(prefix))
            {
                Console.WriteLine("Clock service stand-in listening on " + prefix);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                var answer = Encoding.UTF8.GetBytes(Answer(context.Request));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        string Answer(HttpListenerRequest request)
        {
            var query = request.QueryString;
            try
            {
                string data;
                if (request.HttpMethod == "POST")
                {
                    var input = JsonConvert.DeserializeAnonymousType(Decrypt(request.Headers["payload"]), new { ID = 0, TimeStamp = "" });
                    data = Time(input.ID, long.Parse(input.TimeStamp));
                }
                else if (query["search"] != null)
                    data = JsonConvert.SerializeObject(cities.Where(c => Holds(c.CT, query["search"]) || Holds(c.CN, query["search"])));
                else if (query["LastID"] != null)
                    data = JsonConvert.SerializeObject(cities.Where(c => c.ID > int.Parse(query["LastID"])));
                else
                    data = Time(int.Parse(query["ID"]), long.Parse(query["TimeStamp"]));
                return JsonConvert.SerializeObject(new { ResponseStatus = "100", JSonData = data, ResponseMessage = "" });
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(new { ResponseStatus = "101", JSonData = "", ResponseMessage = ex.Message });
            }
        }

        static bool Holds(string name, string text) => name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;

        static string Decrypt(string payload)
        {
            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(EncryptionHelper.Key, EncryptionHelper.IV))
            {
                var bytes = Convert.FromBase64String(payload);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        /// <summary>
        /// The city's zone at the instant timeStamp (Unix seconds): its name then, its standard
        /// offset and the daylight saving then, in seconds.
        /// </summary>
        string Time(int id, long timeStamp)
        {
            var city = cities.FirstOrDefault(c => c.ID == id) ?? throw new KeyNotFoundException("No city with ID " + id);
            var zone = TimeZoneInfo.FindSystemTimeZoneById(city.ZN);
            var instant = DateTimeOffset.FromUnixTimeSeconds(timeStamp).UtcDateTime;
            return JsonConvert.SerializeObject(new GoogleAPIResponse()
            {
                status = "OK",
                ID = city.ID,
                country_name = city.CN,
                city_name = city.CT,
                timeZoneId = city.ZN,
                timeZoneName = zone.IsDaylightSavingTime(instant) ? zone.DaylightName : zone.StandardName,
                rawOffset = (int)zone.BaseUtcOffset.TotalSeconds,
                dstOffset = (int)(zone.GetUtcOffset(instant) - zone.BaseUtcOffset).TotalSeconds
            });
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
