// Stands in for the phone running the app: starts the headless platform and the app, then is a text screen driven from standard input.
using System;

namespace Garsania.Phone
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            HeadlessForms.Init(PhoneSettings.DataFolder);
            Console.WriteLine("[phone] data folder " + PhoneSettings.DataFolder + ", API " + PhoneSettings.ApiBase);
            AppAddresses.PointAt(PhoneSettings.ApiBase);
            var screen = new Screen();
            screen.Start(() => new App());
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
    }
}
