/*
 * Plain data record for one city entry, filled by JSON deserialization; every property is a
 * settable string except the integer ID.
 */
namespace NewClock.Data
{
    public class CityDetail
    {
        public int ID { get; set; }
        public string CN { get; set; }
        public string CT { get; set; }
        public string ZN { get; set; }
        public string CurrTime { get; set; }
        public string CurrDate { get; set; }
        public string DisplayName { get; set; }
        public string dstOffset { get; set; }

        public CityDetail()
        {
        }
    }
}
