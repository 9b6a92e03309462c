/*
 * Renders a web page to a bitmap in an off-screen WebBrowser control and passes the image to
 * HtmlImageCapture subscribers. Create runs CaptureImage on a new single-threaded-apartment thread
 * and waits for it, keeping the thread in a static list while it runs. CaptureImage loads the
 * page, sizes the control from attributes of the document body plus padding, draws the document
 * onto a bitmap and raises the event before disposing the bitmap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Selvonex.Web
{
    public class HtmlCapture
    {
        #region Fields

        private static readonly List<Thread> _captureThreads = new List<Thread>();
        private Action<Uri, Bitmap> _handleImageCapture;
        private string _htmlUrl;
        private Thread _thread;

        #endregion Fields

        #region Events

        /// <summary>
        /// Adds and removes handlers without a lock: each pass combines or removes against a
        /// snapshot and stores the result only if the field still holds that snapshot, retrying
        /// when another thread changed it in between.
        /// </summary>
        public event Action<Uri, Bitmap> HtmlImageCapture
        {
            add
            {
                Action<Uri, Bitmap> comparand = this._handleImageCapture;
                Action<Uri, Bitmap> original;
                do
                {
                    original = comparand;
                    Action<Uri, Bitmap> combined = (Action<Uri, Bitmap>)Delegate.Combine(original, value);
                    comparand = Interlocked.CompareExchange(ref this._handleImageCapture, combined, original);
                }
                while (!ReferenceEquals(comparand, original));
            }
            remove
            {
                Action<Uri, Bitmap> comparand = this._handleImageCapture;
                Action<Uri, Bitmap> original;
                do
                {
                    original = comparand;
                    Action<Uri, Bitmap> remaining = (Action<Uri, Bitmap>)Delegate.Remove(original, value);
                    comparand = Interlocked.CompareExchange(ref this._handleImageCapture, remaining, original);
                }
                while (!ReferenceEquals(comparand, original));
            }
        }

        #endregion Events

        #region Properties

        public int PaddingWidth { get; set; }

        public int PaddingHeight { get; set; }

        /// <summary>
        /// Milliseconds to sleep after the page reports Complete and before measuring; zero or less
        /// skips the wait.
        /// </summary>
        public int Delay { get; set; }

        #endregion Properties

        #region Methods

        public void Create(string pUrl)
        {
            this._htmlUrl = pUrl;
            this._thread = new Thread(this.CaptureImage);
            lock (_captureThreads)
            {
                _captureThreads.Add(this._thread);
            }
            // WebBrowser is an ActiveX control and needs a single-threaded apartment, which has to
            // be set before Start.
            this._thread.SetApartmentState(ApartmentState.STA);
            this._thread.Start();
            // Join makes Create synchronous, so the bitmap has already been delivered and disposed
            // when it returns, and the finished thread leaves the list however the capture ended.
            this._thread.Join();
            lock (_captureThreads)
            {
                _captureThreads.Remove(this._thread);
            }
        }

        private void CaptureImage()
        {
            using (WebBrowser browser = new WebBrowser
            {
                Width = 640,
                Height = 480,
                ScriptErrorsSuppressed = true,
                ScrollBarsEnabled = false,
                AllowNavigation = false
            })
            {
                browser.NewWindow += OnNewWindow;
                browser.Navigate(this._htmlUrl);
                // Pumps this thread's message queue so navigation can progress; the loop ends only
                // once ReadyState reaches Complete.
                while (browser.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                }
                if (this.Delay > 0)
                {
                    Thread.Sleep(this.Delay);
                }
                // Without a document body nothing is drawn and the event is not raised.
                if ((browser.Document == null) || (browser.Document.Body == null))
                {
                    return;
                }
                HtmlElement body = browser.Document.Body;
                int bodyWidth = GetAttributeValue(body, Resource.HtmlCapture_Width);
                // A positive width attribute is used as is; otherwise the two fallback attributes
                // are summed, and a result under 1 falls back to the primary screen. For example a
                // body reporting 0, 0 and 0 on a 1920-pixel-wide screen with PaddingWidth 20 gives
                // 1940.
                int width = (bodyWidth > 0) ? bodyWidth : (GetAttributeValue(body, Resource.HtmlCapture_WidthFallbackA) + GetAttributeValue(body, Resource.HtmlCapture_WidthFallbackB));
                int bodyHeight = GetAttributeValue(body, Resource.HtmlCapture_Height);
                int height = (bodyHeight > 0) ? bodyHeight : (GetAttributeValue(body, Resource.HtmlCapture_HeightFallbackA) + GetAttributeValue(body, Resource.HtmlCapture_HeightFallbackB));
                if (width < 1)
                {
                    width = Screen.PrimaryScreen.Bounds.Width;
                }
                if (height < 1)
                {
                    height = Screen.PrimaryScreen.Bounds.Height;
                }
                width += this.PaddingWidth;
                height += this.PaddingHeight;
                browser.Width = width;
                browser.Height = height;
                Rectangle viewRect = new Rectangle(0, 0, width, height);
                using (Bitmap bitmap = new Bitmap(width, height))
                {
                    IViewObject domDocument = browser.Document.DomDocument as IViewObject;
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        IntPtr hdc = graphics.GetHdc();
                        domDocument.Draw(1, -1, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, hdc, ref viewRect, ref viewRect, IntPtr.Zero, 0);
                        graphics.ReleaseHdc(hdc);
                    }
                    // Handlers run synchronously on the capture thread and the bitmap is disposed
                    // when they return, so a handler that keeps the image must copy it.
                    if (this._handleImageCapture != null)
                    {
                        this._handleImageCapture(browser.Url, bitmap);
                    }
                }
            }
        }

        /// <summary>
        /// Missing or unparsable values give 0, because TryParse sets its out value to 0 on
        /// failure.
        /// </summary>
        private static int GetAttributeValue(HtmlElement element, string attributeName)
        {
            int value;
            int.TryParse(element.GetAttribute(attributeName), out value);
            return value;
        }

        /// <summary>
        /// Cancels new-window requests so pop-ups do not leave the hidden control.
        /// </summary>
        private static void OnNewWindow(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
        }
        #endregion Methods
    }
}
