// Stand-in for Xamarin.Essentials' Launcher, Browser, PhoneDialer, Share and TextToSpeech: the phone prints what it would open, dial, share or say.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public enum BrowserTitleMode
    {
        Default,
        Show
    }

    public class BrowserLaunchOptions
    {
        public BrowserLaunchMode LaunchMode { get; set; }

        public BrowserTitleMode TitleMode { get; set; }

        public System.Drawing.Color? PreferredToolbarColor { get; set; }

        public System.Drawing.Color? PreferredControlColor { get; set; }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("[phone] opens " + uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(Uri uri) => OpenAsync(uri?.ToString());
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine("[phone] browser opens " + uri);
            return Task.CompletedTask;
        }

        public static Task OpenAsync(string uri, BrowserLaunchOptions options) => OpenAsync(uri, options?.LaunchMode ?? BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode) => OpenAsync(uri?.ToString(), launchMode);

        public static async Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            await OpenAsync(uri?.ToString(), options);
            return true;
        }
    }

    public static class PhoneDialer
    {
        /// <summary>
        /// Prints the number even when it is null or empty; the real dialer throws
        /// ArgumentNullException then.
        /// </summary>
        public static void Open(string number)
        {
            Console.WriteLine("[phone] dials " + number);
        }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }

        public string Subject { get; set; }

        public string Text { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine("[phone] shares \"" + request?.Title + "\": " + request?.Subject + " " + request?.Text);
            return Task.CompletedTask;
        }
    }

    public class Locale
    {
        public Locale(string language, string country, string name, string id)
        {
            Language = language;
            Country = country;
            Name = name;
            Id = id;
        }

        public string Language { get; }

        public string Country { get; }

        public string Name { get; }

        public string Id { get; }
    }

    public class SpeechOptions
    {
        public Locale Locale { get; set; }

        public float? Volume { get; set; }
    }

    public static class TextToSpeech
    {
        // The phone's voices: one for each language the app offers.
        public static Task<IEnumerable<Locale>> GetLocalesAsync()
        {
            // A fixed list of three voices; the real call returns the voices installed on the
            // device.
            IEnumerable<Locale> locales = new[]
            {
                new Locale("en", "US", "English (United States)", "en-US"),
                new Locale("es", "ES", "Spanish (Spain)", "es-ES"),
                new Locale("ko", "KR", "Korean (South Korea)", "ko-KR"),
            };
            return Task.FromResult(locales);
        }

        /// <summary>
        /// Volume is ignored here, so there is no range check; the real call throws
        /// ArgumentOutOfRangeException for a volume outside 0 to 1.
        /// </summary>
        public static Task SpeakAsync(string text, SpeechOptions settings)
        {
            Console.WriteLine("[phone] says" + (settings?.Locale == null ? "" : " in " + settings.Locale.Name) + ": " + text);
            return Task.CompletedTask;
        }
    }
}
