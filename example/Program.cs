/*
 * Drives the game page from a console. It takes a player count and a theme, then navigates the
 * app's frame to the game page. After that it reads one command per line: taps and flicks become
 * queued touch gestures, "run" advances every started game timer and prints what the last frame
 * drew, "fb" taps the page's "fb" element, and "back" presses the back key. The loop ends at end
 * of input or once the frame holds no page.
 */
using System;
using System.Globalization;
using System.Windows;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;

namespace Carroms2.Example
{
    // The phone's part: starts App, shows the game page, and feeds it touches and frames
    public static class Program
    {
        private const string usage = "usage: dotnet run --project example -- PLAYERS THEME, then a command a line: tap X Y | flick DX DY | run N | fb | back";

        public static int Main(string[] args)
        {
            int players;
            // The player count only has to parse as an int; the raw args[0] text is what goes into
            // the URI. The theme is not checked, and bad arguments exit with code 2.
            if (args.Length != 2 || !int.TryParse(args[0], out players))
            {
                Console.WriteLine(usage);
                return 2;
            }
            App app = new App();
            try
            {
                // If navigating throws ContentLoadException, its message is printed and the exit
                // code is 1.
                app.RootFrame.Navigate(new Uri("/GamePage.xaml?players=" + args[0] + "&theme=" + args[1], UriKind.Relative));
            }
            catch (ContentLoadException e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }

            string line;
            // A null Content, for example after "back" leaves no page, ends the loop as well as
            // end of input does.
            while (app.RootFrame.Content != null && (line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                float x = 0, y = 0;
                // True only for exactly three words whose last two parse as invariant-culture
                // floats, so "tap 1,5 2" fails. A tap uses the numbers as its position and a flick
                // as its delta.
                bool numbers = words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y);
                int frames;
                if (numbers && words[0] == "tap")
                {
                    TouchPanel.AddGesture(new GestureSample(GestureType.Tap, new Vector2(x, y), Vector2.Zero));
                }
                else if (numbers && words[0] == "flick")
                {
                    TouchPanel.AddGesture(new GestureSample(GestureType.Flick, Vector2.Zero, new Vector2(x, y)));
                }
                else if (words.Length == 2 && words[0] == "run" && int.TryParse(words[1], out frames))
                {
                    // With N of zero or less, no frame runs, but the last drawn frame is still
                    // printed.
                    for (int i = 0; i < frames; i++)
                    {
                        GameTimer.RunFrame();
                    }
                    Console.WriteLine("frame:");
                    // LastFrame is the list captured at the most recent SpriteBatch.End, so it can
                    // predate this run if nothing was drawn.
                    foreach (string item in SharedGraphicsDeviceManager.Current.GraphicsDevice.LastFrame)
                    {
                        Console.WriteLine("  " + item);
                    }
                }
                else if (line.Trim() == "fb")
                {
                    ((UIElement)app.RootFrame.Content.FindName("fb")).RaiseTap();
                }
                else if (line.Trim() == "back")
                {
                    app.RootFrame.BackKey();
                }
                else
                {
                    // Anything unmatched, such as a tap with a non-numeric coordinate, prints the
                    // usage and keeps reading.
                    Console.WriteLine(usage);
                }
            }
            return 0;
        }
    }
}
