// Stand-in for the phone that hosts the app: starts the real App on the platform stand-in and
// shows its screen as text; commands typed on standard input stand in for the touches.
using System;
using System.Linq;
using Clock;
using Xamarin.Forms;

namespace FormsHost
{
    static class Program
    {
        static void Main()
        {
            var platform = FormsPlatform.Init();
            var app = new App();
            app.SendStart();
            var said = 0;
            var line = "";
            do
            {
                var page = ((NavigationPage)app.MainPage).CurrentPage;
                var command = line.Split(' ', 2)[0];
                var text = line.Length > command.Length ? line.Substring(command.Length + 1) : "";
                var elements = FormsPlatform.Walk(page).ToList();
                switch (command)
                {
                    case "":
                        break;
                    case "tap":
                        var item = page.ToolbarItems.FirstOrDefault(t => t.Text == text);
                        if (item != null)
                            ((IMenuItemController)item).Activate();
                        else
                            elements.OfType<Button>().FirstOrDefault(b => b.Text == text)?.SendClicked();
                        break;
                    case "type":
                        elements.OfType<Entry>().First().Text = text;
                        break;
                    case "pick":
                        elements.OfType<Picker>().First().SelectedIndex = int.Parse(text) - 1;
                        break;
                    case "back":
                        page.Navigation.PopAsync();
                        break;
                    case "wait":
                        platform.Run(TimeSpan.FromSeconds(double.Parse(text)), () => false);
                        break;
                    default:
                        Console.WriteLine("Commands: tap TEXT, type TEXT, pick N, back, wait N, quit");
                        break;
                }
                platform.Run(TimeSpan.FromSeconds(30));
                foreach (var message in FormsPlatform.Said.Skip(said))
                    Console.WriteLine(message);
                said = FormsPlatform.Said.Count;
                Show(((NavigationPage)app.MainPage).CurrentPage);
            }
            while ((line = Console.ReadLine()?.Trim()) != null && line != "quit");
        }

        static void Show(Page page)
        {
            Console.WriteLine($"==== {page.Title} ====  {string.Join("  ", page.ToolbarItems.Select(t => "[" + t.Text + "]"))}");
            foreach (var element in FormsPlatform.Walk(page))
            {
                switch (element)
                {
                    case Entry entry:
                        Console.WriteLine($"Entry ({entry.Placeholder}): {entry.Text}");
                        break;
                    case Button button:
                        Console.WriteLine($"Button <{button.Text}>");
                        break;
                    case Picker picker:
                        Console.WriteLine($"Picker {picker.Title}: " +
                            string.Join(", ", picker.Items.Select((city, i) => $"{i + 1}. {city}")));
                        break;
                    case ActivityIndicator _:
                        Console.WriteLine("(working...)");
                        break;
                    case ListView list:
                        foreach (var row in FormsPlatform.Rows(list))
                            Console.WriteLine("  | " + string.Join(" | ", row.Where(t => !string.IsNullOrEmpty(t))));
                        break;
                }
            }
        }
    }
}
