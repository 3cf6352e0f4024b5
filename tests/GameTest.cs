using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

// The stand-ins' state is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Carroms2.Tests
{
    // Starts App and the game page as the example does, and leaves the page after the test
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own App and frame.
        /// </summary>
        protected App app = new App();

        protected GamePage Page
        {
            get { return (GamePage)app.RootFrame.Content; }
        }

        protected void Start(int players)
        {
            app.RootFrame.Navigate(new Uri("/GamePage.xaml?players=" + players + "&theme=1", UriKind.Relative));
        }

        protected IList<string> Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                GameTimer.RunFrame();
            }
            // This is the draw list of the last frame run; with zero frames it is the list from
            // before.
            return SharedGraphicsDeviceManager.Current.GraphicsDevice.LastFrame;
        }

        protected void Tap(float x, float y)
        {
            TouchPanel.AddGesture(new GestureSample(GestureType.Tap, new Vector2(x, y), Vector2.Zero));
        }

        protected void Flick(float dx, float dy)
        {
            // A flick carries only its velocity; its position is left at zero.
            TouchPanel.AddGesture(new GestureSample(GestureType.Flick, Vector2.Zero, new Vector2(dx, dy)));
        }

        // The page's private state, where the screen does not show it
        protected T Get<T>(string field)
        {
            // The field must be a private instance field of GamePage, or GetField gives null and
            // this throws.
            return (T)typeof(GamePage).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Page);
        }

        protected void Set(string field, object value)
        {
            typeof(GamePage).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Page, value);
        }

        // What the action writes to standard output
        protected string Capture(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // This is restored in finally so that a failing action does not leave later tests
                // writing into this buffer.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        public void Dispose()
        {
            // If the page cancels the back key, the page stays on the frame.
            app.RootFrame.BackKey();
        }
    }
}
