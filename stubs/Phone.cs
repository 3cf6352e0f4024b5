// Stand-in for the Windows Phone 7 SDK and Silverlight (a host program): the application,
// the frame and its pages, the page's XAML elements and their Tap event, and the browser task.
// Written from GamePage's calls; it shows nothing, the example host drives it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }

        public Application()
        {
            Current = this;
        }
    }

    public class UIElement
    {
        public event EventHandler<GestureEventArgs> Tap;

        // The host's finger on the element
        public void RaiseTap()
        {
            Tap?.Invoke(this, new GestureEventArgs());
        }
    }
}

namespace System.Windows.Controls
{
    public class Image : UIElement
    {
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : EventArgs
    {
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationContext
    {
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : UIElement
    {
        internal static readonly XNamespace xamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private Dictionary<string, object> namedElements = new Dictionary<string, object>();

        public double ActualWidth { get; private set; }
        public double ActualHeight { get; private set; }
        public NavigationContext NavigationContext { get; } = new NavigationContext();
        public event EventHandler LayoutUpdated;

        // What the XAML compiler generates: the named elements of the page's .xaml, their events joined to the page
        protected void InitializeComponent()
        {
            XDocument xaml = XDocument.Load(Path.Combine(AppContext.BaseDirectory, GetType().Name + ".xaml"));
            foreach (XElement element in xaml.Descendants())
            {
                XAttribute name = element.Attribute(xamlNamespace + "Name");
                if (name == null)
                {
                    continue;
                }
                Type type = Type.GetType("System.Windows.Controls." + element.Name.LocalName, true);
                object control = Activator.CreateInstance(type);
                foreach (XAttribute attribute in element.Attributes())
                {
                    EventInfo handled = type.GetEvent(attribute.Name.LocalName);
                    if (handled != null)
                    {
                        handled.AddEventHandler(control, Delegate.CreateDelegate(handled.EventHandlerType, this, attribute.Value));
                    }
                }
                namedElements[name.Value] = control;
            }
        }

        public object FindName(string name)
        {
            object element;
            return namedElements.TryGetValue(name, out element) ? element : null;
        }

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
        }

        #region Frame

        internal void NavigatedTo()
        {
            OnNavigatedTo(new NavigationEventArgs());
        }

        internal void NavigatedFrom()
        {
            OnNavigatedFrom(new NavigationEventArgs());
        }

        internal bool BackKeyPress()
        {
            CancelEventArgs e = new CancelEventArgs();
            OnBackKeyPress(e);
            return !e.Cancel;
        }

        internal void Layout(double width, double height)
        {
            ActualWidth = width;
            ActualHeight = height;
            LayoutUpdated?.Invoke(this, EventArgs.Empty);
        }

        #endregion // Frame
    }

    public class PhoneApplicationFrame
    {
        // The app's frame, which a task covers
        internal static PhoneApplicationFrame current;

        // The page on show; null once the only page is left
        public PhoneApplicationPage Content { get; private set; }

        public PhoneApplicationFrame()
        {
            current = this;
        }

        // e.g. "/GamePage.xaml?players=2&theme=1"
        public void Navigate(Uri source)
        {
            // Here the new page is made, entered and laid out before Navigate returns, and nothing
            // is returned. Silverlight's frame navigates asynchronously and returns a bool.
            string[] parts = source.OriginalString.Split('?');
            XDocument xaml = XDocument.Load(Path.Combine(AppContext.BaseDirectory, parts[0].TrimStart('/')));
            string pageClass = xaml.Root.Attribute(PhoneApplicationPage.xamlNamespace + "Class").Value;
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(Type.GetType(pageClass, true));
            if (parts.Length > 1)
            {
                foreach (string pair in parts[1].Split('&'))
                {
                    string[] keyValue = pair.Split('=');
                    page.NavigationContext.QueryString[Uri.UnescapeDataString(keyValue[0])] = Uri.UnescapeDataString(keyValue[keyValue.Length - 1]);
                }
            }
            Content?.NavigatedFrom();
            page.NavigatedTo();
            Content = page;
            page.Layout(480, 800);
        }

        // A task such as the browser covers the app: the page is left, and shown again when the user comes back
        internal void RunTask(Action task)
        {
            Content?.NavigatedFrom();
            task();
            Content?.NavigatedTo();
        }

        // The phone's back key: the page may cancel it, else the frame leaves the page
        public void BackKey()
        {
            if (Content != null && Content.BackKeyPress())
            {
                Content.NavigatedFrom();
                Content = null;
            }
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class WebBrowserTask
    {
        public Uri Uri { get; set; }

        // No browser here: it tells the address that it would open, and the user comes back at once
        public void Show()
        {
            Microsoft.Phone.Controls.PhoneApplicationFrame.current.RunTask(() => Console.WriteLine("browser " + Uri));
        }
    }
}

// GamePage's usings name these; nothing in them is called
namespace Microsoft.Phone.Shell
{
}

namespace Microsoft.Phone.Notification
{
}
