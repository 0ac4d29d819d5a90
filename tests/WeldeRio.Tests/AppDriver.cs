using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using WeldeRio.Host;
using WeldeRio.Views;
using Xamarin.Forms;
using Xunit;

// The app's values live in statics, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeldeRio.Tests
{
    /// <summary>
    /// Starts the app as the host does and uses its pages as a person would.
    /// </summary>
    public static class AppDriver
    {
        public static Page Top => Platform.TopPage;

        public static App Start() => Platform.Start();

        public static T Find<T>(string name) where T : Element
            => Top.FindByName<T>(name) ?? throw new InvalidOperationException(name + " is not on " + Top.GetType().Name);

        /// <summary>
        /// Taps a button, or the first tap gesture of any other view.
        /// </summary>
        public static void Tap(View view)
        {
            if (view is Button button)
            {
                button.SendClicked();
                return;
            }

            view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        }

        public static void Tap(string name) => Tap(Find<View>(name));

        /// <summary>
        /// Waits up to thirty seconds for what the app does in the background.
        /// </summary>
        public static void Until(Func<bool> condition, string what)
        {
            var until = DateTime.UtcNow.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.UtcNow > until)
                {
                    throw new TimeoutException(what + "; page on top: " + Top.GetType().Name);
                }

                Thread.Sleep(50);
            }
        }

        public static void UntilOn<TPage>() where TPage : Page
            => Until(() => Top is TPage, "waiting for " + typeof(TPage).Name);

        /// <summary>
        /// Every element below one, as a person sees them on the screen.
        /// </summary>
        public static IEnumerable<T> Descendants<T>(Element element) where T : Element
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is T found)
                {
                    yield return found;
                }

                foreach (var inner in Descendants<T>(child))
                {
                    yield return inner;
                }
            }
        }

        /// <summary>
        /// Logs in by email from the start, or, started, on the LoginEmailPage already open.
        /// </summary>
        public static void LogIn(string email, string password, bool started = false)
        {
            if (!started)
            {
                Start();
                Tap("emailLoginButton");
            }

            UntilOn<LoginEmailPage>();
            EntryBy("name@mail.example").Text = email;
            EntryBy(" 8 alphanumeric letters").Text = password;
            Tap(Descendants<Button>(Top).Single(b => b.Text == "Login"));
        }

        /// <summary>
        /// The entry a person finds by its placeholder or by the label beside it.
        /// </summary>
        public static Entry EntryBy(string text)
            => Descendants<Entry>(Top).SingleOrDefault(e => e.Placeholder == text)
               ?? Descendants<Entry>(Top).Single(e => e.Parent is Layout<View> row && row.Children.OfType<Label>().Any(l => l.Text == text));

        /// <summary>
        /// Opens a profile row where a finger would (the row, or the arrow in it), types the new
        /// value into the panel that opens and taps Update.
        /// </summary>
        public static void EditProfileRow(string row, string value)
        {
            var line = (View)Descendants<Label>(Top).First(l => l.Text == row).Parent;
            if (line.GestureRecognizers.Count > 0)
            {
                Tap(line);
            }
            else
            {
                Descendants<ImageButton>(line).Single().SendClicked();
            }

            Descendants<Entry>(Descendants<UpdateEntry>(Top).Single()).Single().Text = value;
            Tap(Descendants<Button>(Top).First(b => b.Text == "Update"));
        }

        public static void Pick(Picker picker, string item)
        {
            var index = picker.Items.IndexOf(item);
            Assert.True(index >= 0, item + " is not in " + picker.Title);
            picker.SelectedIndex = index;
        }

        /// <summary>
        /// A file of the given name and text, as a picker would hand it over.
        /// </summary>
        public static string TempFile(string name, string text)
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The requests that the stand-in server behind a setting has received, whose path holds
        /// the part given.
        /// </summary>
        public static JsonElement[] Requests(string variable, string path)
        {
            using (var client = new HttpClient())
            {
                var json = client.GetStringAsync(Environment.GetEnvironmentVariable(variable) + "/requests?path=" + Uri.EscapeDataString(path)).Result;
                return JsonSerializer.Deserialize<JsonElement[]>(json);
            }
        }

        /// <summary>
        /// The form the Twilio stand-in got for the last SMS to the number given.
        /// </summary>
        public static string Sms(string to)
        {
            string found = null;
            Until(() =>
            {
                found = Requests("TWILIO_BASE_URL", "Messages").Select(r => r.GetProperty("body").GetString())
                    .LastOrDefault(b => b.StartsWith("To=" + Uri.EscapeDataString(to) + "&"));
                return found != null;
            }, "an SMS to " + to);
            return found;
        }
    }
}
