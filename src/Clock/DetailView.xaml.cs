/*
 * Shows the saved cities with each one's current local time. Each time the page appears, the saved
 * JSON is read through FileHelper and rebuilt into a fresh collection. Entries with a zone id get
 * their date, time, zone name and offset filled in, and the list is then bound to ItemsListView.
 */
using Clock.Controls;
using NewClock.Data;
using NewClock.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Clock
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailView : ContentPage
    {
        string IDs = "";
        DateTime utcDatetime;
        const string Key = "MyList";
        ObservableCollection<CityDetail> appList = new ObservableCollection<CityDetail>();

        public DetailView(DateTime utctime)
        {
            InitializeComponent();
            utcDatetime = utctime;
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                Title = "World Clock - Detail";
                // Any exception from loading or parsing is swallowed by the empty catch, so the
                // page shows without a refreshed list.
                PopulateList();
            }
            catch (Exception)
            { }
        }
        private void PopulateList()
        {
            var saved = JsonConvert.DeserializeObject<List<CityDetail>>(FileHelper.ReadData());
            appList = new ObservableCollection<CityDetail>(saved);
            foreach (var item in appList)
            {
                // Entries with no zone id keep whatever values were saved.
                if (!string.IsNullOrEmpty(item.ZN) )
                {
                    try
                    {
                        var tzi = TimeZoneInfo.FindSystemTimeZoneById(item.ZN);
                        // Times come from the system clock at the moment the list is populated.
                        var localTime = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, tzi);
                       
                        // A local time of 14:05 gives "... 02:05 PM" here and "14:05" on the next
                        // line.
                        item.CurrDate = localTime.ToString("dd MMM yyyy hh:mm tt");
                        item.CurrTime = localTime.ToString("HH:mm");
                        item.DisplayName = tzi.StandardName;
                        // This is the base offset without daylight saving, so UTC+05:30 gives
                        // "330".
                        item.dstOffset = tzi.BaseUtcOffset.TotalMinutes.ToString();
                    }
                    catch
                    {
                        // An unknown zone id marks only this row as "Error" and the loop goes on.
                        item.CurrDate = "";
                        item.CurrTime = "Error";
                    }
                }
            }
            ItemsListView.ItemsSource = appList;
        }
    }
}
