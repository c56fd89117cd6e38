// Stands in for the phone running the app: starts the headless platform and the app, then is a text screen driven from standard input.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garsania.Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            HeadlessForms.Init(PhoneSettings.DataFolder);
            Console.WriteLine("[phone] data folder " + PhoneSettings.DataFolder + ", API " + PhoneSettings.ApiBase);
            var screen = new Screen();
            // the app's pages come into the build with the next issue: then this becomes new App()
            screen.Start(() => new Application { MainPage = new NavigationPage(StandInPage()) });
            Console.Write(screen.Render());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                Console.WriteLine("> " + line.Trim());
                if (!ScreenCommands.Execute(screen, line, Console.Out))
                {
                    break;
                }
            }
            return 0;
        }

        // Something to show until the app's pages are in the build.
        static ContentPage StandInPage()
        {
            var greeting = new Label { Text = "Hello from the phone stand-in" };
            var name = new Entry { Placeholder = "Your name" };
            var button = new Button { Text = "Say hello" };
            var page = new ContentPage
            {
                Title = "Phone stand-in",
                Content = new StackLayout { Children = { greeting, name, button } },
            };
            button.Clicked += async (sender, e) =>
            {
                bool accepted = await page.DisplayAlert("Hello", "Hello " + name.Text + "!", "OK", "Cancel");
                await Task.Delay(500);
                greeting.Text = accepted ? "Greeted " + name.Text : "Not greeted";
            };
            return page;
        }
    }
}
