using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Carroms2
{
    public class App : Application
    {
        // The frame that shows the pages
        public PhoneApplicationFrame RootFrame { get; private set; }

        // Loads the game's content from the "Content" folder
        public ContentManager Content { get; private set; }

        public App()
        {
            RootFrame = new PhoneApplicationFrame();
            Content = new ContentManager("Content");

            //lifetime object of an XNA app, as App.xaml declares it
            new SharedGraphicsDeviceManager();
        }
    }
}
