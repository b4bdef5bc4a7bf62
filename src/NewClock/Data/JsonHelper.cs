/*
 * Loads city lists from JSON files embedded as manifest resources in the assembly that holds
 * Clock.MainPage, using Json.NET to turn them into CityDetail objects. GetAllCity and DefaltData
 * each parse one resource into a list, while DefaltDataString returns the default resource as raw
 * text. Each call opens and reads its resource anew, and nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace NewClock.Data
{
    public class JsonHelper
    {
        public static string fileextension = ".json";
        public static string Folderpath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        public JsonHelper()
        {
        }

        public static List<CityDetail> GetAllCity()
        {
            List<CityDetail> cities;
            // The name must match the embedded resource's manifest name exactly; an unmatched name
            // gives a null stream, and the StreamReader constructor then throws.
            var resourceName = "NewClock.Data.CityData.json";
            var assembly = typeof(Clock.MainPage).GetTypeInfo().Assembly;
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                // The whole text is parsed at once, so a resource containing JSON null yields null
                // here rather than an empty list.
                cities = JsonConvert.DeserializeObject<List<CityDetail>>(reader.ReadToEnd());
            }
            return cities;
        }

        public static List<CityDetail> DefaltData()
        {
            List<CityDetail> cities;
            var resourceName = "NewClock.Data.CityDefault.json";
            var assembly = typeof(Clock.MainPage).GetTypeInfo().Assembly;
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                cities = JsonConvert.DeserializeObject<List<CityDetail>>(reader.ReadToEnd());
            }
            return cities;
        }

        /// <summary>
        /// Returns the same text that DefaltData parses, without deserializing it.
        /// </summary>
        public static string DefaltDataString()
        {
            string json;
            var resourceName = "NewClock.Data.CityDefault.json";
            var assembly = typeof(Clock.MainPage).GetTypeInfo().Assembly;
            using (var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)))
            {
                json = reader.ReadToEnd();
            }
            return json;
        }
    }
}
