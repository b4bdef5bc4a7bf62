using Clock.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace Clock
{
    public partial class App : Application
    {
        public string FileName = "";

        public App()
        {
            // Loads the shared colours and styles, which must exist before OnStart builds pages
            // that use them.
            InitializeComponent();
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            MainPage = new NavigationPage(new MainPage() { Title = "World Clock" });
            GetDeviceInfo.PrepareInterstitialAd();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
