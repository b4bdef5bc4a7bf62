/*
 * Holds one clock entry: location and time-zone data as plain properties, plus display values
 * (color, image, time, date, bar visibility) that raise PropertyChanged when they change, so bound
 * views refresh. Only those five display properties notify; editing the others updates no binding.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Clock
{
    public class ClockMaster : INotifyPropertyChanged
    {
        public int ID { get; set; }
        public string country_name { get; set; }
        public string city_name { get; set; }
        public string time_zone { get; set; }
        public string Lat { get; set; }
        public string Lng { get; set; }
        public string isFixed { get; set; }
        public string timeZoneId { get; set; }
        public string timeZoneName { get; set; }
        public int rawOffset { get; set; }
        public int dstOffset { get; set; }
        private string colorIndicator = "White";
        /// <summary>
        /// Each notifying setter compares before assigning, so setting an equal value raises no
        /// event.
        /// </summary>
        public string ColorIndicator { get { return colorIndicator; } set { if (value != colorIndicator) { colorIndicator = value; NotifyPropertyChanged(); } }  }
        private string imageName = "blank.png";
        public string ImageName { get { return imageName; } set { if (value != imageName) { imageName = value; NotifyPropertyChanged(); } } }
        private string time;
        public string Time { get { return time; } set {if (value != time) { time = value; NotifyPropertyChanged(); } } }
        private string date;
        public string Date { get { return date; } set { if (value != date) { date = value; NotifyPropertyChanged(); } } }
        private bool showBar = true;
        public bool ShowBar { get { return showBar; } set { if (value != showBar) { showBar = value; NotifyPropertyChanged(); } } }
        public string Lng1 { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setting Time raises a change
        /// for "Time".
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // With no subscribers the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
