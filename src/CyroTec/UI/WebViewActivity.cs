/*
 * Base screen for every HTML page in the app, combining a Blendwerk web view with a native
 * MediaPlayer. OnCreate wires web and chrome clients that route page-finished, title and link
 * events back into overridable hooks, then loads the "Url" extra or the Url property. Links are
 * sorted by scheme: "rpc:" URLs are parsed into a command and argument dictionary, local ".mp3"
 * assets start the native player, and external URLs open in another app unless a subclass claims
 * them. The activity is its own media controller backend, forwarding play, pause and seek to the
 * current player, and a tap on the page toggles the controller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Blendwerk;
using Android.Media;


namespace CyroTec.UI
{
    [Activity(ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class WebViewActivity : BaseActivity, MediaController.IMediaPlayerControl
    {
        /// <summary>
        /// Assigned in OnCreate; subclasses may use it only after base.OnCreate has run.
        /// </summary>
        protected BlendwerkWebView webView;
        /// <summary>
        /// Created on first playback and kept for the activity's lifetime; its presence also turns
        /// on tap detection.
        /// </summary>
        private MediaController mediaController;
        private MediaPlayer mediaPlayer;
        /// <summary>
        /// Exists only when EnableMediaPlayerJavaScriptEvents was true at player creation.
        /// </summary>
        private AndroidTimer mediaPlayerTimer;

        /// <summary>
        /// Holds the position of the last touch-down, compared against touch-up to tell a tap from
        /// a drag.
        /// </summary>
        private float lastX; // checks whether touch event was a drag
        private float lastY;

        /// <summary>
        /// Default null means nothing is loaded unless the intent carries a "Url" extra.
        /// </summary>
        public virtual string Url
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The layout must contain a BlendwerkWebView with id WebViewWebView.
        /// </summary>
        public virtual int LayoutId
        {
            get
            {
                return Resource.Layout.WebView;
            }
        }

        public virtual bool ShowOptionsMenu
        {
            get
            {
                return false;
            }
        }

        public virtual bool SelectionEnabled
        {
            get
            {
                return false;
            }
        }

        public virtual bool AutoUpdateTitle
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Has to be set before a player is created; SetupPlayerEvents reads it only once per
        /// player.
        /// </summary>
        public bool EnableMediaPlayerJavaScriptEvents { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(LayoutId);
            webView = this.FindViewById<BlendwerkWebView>(Resource.Id.WebViewWebView);

            // enable JavaScript and JavaScript to C# RPC
            webView.SetWebChromeClient(new BlendwerkWebChromeClient(this));
            // Both clients call back into this activity's virtual hooks, which is how subclasses
            // see page events.
            webView.SetWebViewClient(new BlendwerkWebViewClient(this));
            webView.ScrollBarStyle = ScrollbarStyles.InsideOverlay;
            webView.Settings.JavaScriptEnabled = true;

            // detect taps on webview (for showing media controller)
            webView.Touch += OnWebViewTouch;

            if (!SelectionEnabled)
            {
                // disable long taps and context menu
                webView.LongClick += (o, e) => { e.Handled = true; };
                webView.LongClickable = false;
            }

            // An intent extra overrides the subclass's Url, so one activity type can show any
            // page.
            string url = this.Intent.GetStringExtra("Url") ?? Url;
            if (!String.IsNullOrEmpty(url))
            {
                webView.LoadUrl(url);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // When the options menu is off, the base menu is never built but true is still
            // returned.
            return !ShowOptionsMenu || base.OnCreateOptionsMenu(menu);
        }

        public override bool OnKeyDown(Keycode keyCode, Android.Views.KeyEvent e)
        {
            // Back walks the web view's history first and leaves the screen only when none is
            // left.
            if ((keyCode == Keycode.Back) && webView.CanGoBack())
            {
                webView.GoBack();
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// Both player and timer stop when the screen is no longer in the foreground.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (mediaPlayer != null)
            {
                mediaPlayer.Stop();
            }

            if (mediaPlayerTimer != null)
            {
                mediaPlayerTimer.Stop();
            }
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            if (mediaPlayer != null)
            {
                // A stopped MediaPlayer must be prepared again before it can be started.
                mediaPlayer.Prepare();
            }
        }

        protected virtual void OnPageFinished(string url)
        {
            if (AutoUpdateTitle)
            {
                // A page without a title yields an empty title, not null.
                this.Title = webView.Title ?? string.Empty;
            }
        }

        protected virtual void OnRpcRequest(string url)
        {
            // Splits an "rpc:" URL into its path as the command and its query string as arguments.
            Uri uri = new Uri(url);
            this.OnRpcRequest(uri.AbsolutePath, uri.Query);
        }

        /// <summary>
        /// Parses "key=value" pairs separated by "&amp;": "?url=a&amp;x" gives {url: a}; pairs
        /// without exactly one "=" with text on both sides are dropped; a repeated key keeps its
        /// last value; values stay URL-encoded.
        /// </summary>
        protected virtual void OnRpcRequest(string command, string args)
        {
            if (string.IsNullOrWhiteSpace(args))
            {
                this.OnRpcRequest(command, new Dictionary<string, string>());
            }
            else
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                if (args.StartsWith("?"))
                {
                    args = args.Substring(1);
                }
                foreach (string pair in args.Split(new char[] {'&'}, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] keyAndValue = pair.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    if (keyAndValue.Length == 2)
                    {
                        dict[keyAndValue[0]] = keyAndValue[1];
                    }
                }

                OnRpcRequest(command, dict);
            }
        }

        /// <summary>
        /// "play" requires a "url" argument; the dictionary indexer throws if it's missing, and a
        /// non-asset URL is ignored.
        /// </summary>
        protected virtual void OnRpcRequest(string command, IDictionary<string, string> args)
        {
            if (command == "play")
            {
                string path = BlendwerkWebView.GetPathFromAssetUrl(args["url"]);
                if (path != null)
                {
                    this.CreatePlayer(path);
                }
            }
        }

        /// <summary>
        /// Returning true stops the web view from loading the local asset.
        /// </summary>
        protected virtual bool OnAssetRequest(string fileName)
        {
            return false;
        }

        /// <summary>
        /// False lets the external URL open in another app through a view intent.
        /// </summary>
        protected virtual bool OnExternalRequest(string url)
        {
            return false;
        }

        protected virtual void OnWebViewTouch(object sender, View.TouchEventArgs e)
        {
            // Not handled by default so the web view still scrolls and follows links.
            e.Handled = false;
            if (mediaController == null)
            {
                return;
            }

            // show media controller when user clicks on webview
            switch (e.Event.Action)
            {
                case MotionEventActions.Down:
                    lastX = e.Event.GetX();
                    lastY = e.Event.GetY();
                    break;

                case MotionEventActions.Up:
                    // A tap must stay under 10 pixels on both axes: down (100,200) and up
                    // (105,198) toggle the controller, while up (130,200) counts as a drag.
                    if ((Math.Abs(lastX - e.Event.GetX()) < 10f) && (Math.Abs(lastY - e.Event.GetY()) < 10f))
                    {
                        if (mediaController.IsShowing)
                        {
                            mediaController.Hide();
                        }
                        else
                        {
                            mediaController.Show();
                        }
                        e.Handled = true;
                    }
                    break;
            }
        }

        protected virtual void OnMediaRequest(string fileName)
        {
            this.CreatePlayer(fileName);
        }

        /// <summary>
        /// Reuses one controller anchored to the web view and stops any previous player before
        /// opening the new asset.
        /// </summary>
        private void CreatePlayer(string fileName)
        {
            if (mediaController == null)
            {
                mediaController = new MediaController(this);
                mediaController.SetAnchorView(webView);
            }

            if (mediaPlayer != null)
            {
                mediaPlayer.Stop();
            }

            try
            {
                // OpenFd needs the asset stored uncompressed in the package; failures are only
                // logged to the console.
                AssetFileDescriptor afd = this.Assets.OpenFd(fileName);
                mediaPlayer = new MediaPlayer();
                mediaPlayer.SetDataSource(afd.FileDescriptor, afd.StartOffset, afd.Length);
                afd.Close();
                // Synchronous prepare, so the controller shown next already has a valid duration.
                mediaPlayer.Prepare();
                // The controller drives this activity, whose interface members forward to the
                // current player.
                mediaController.SetMediaPlayer(this);
                // A timeout of 0 keeps the controller visible until it is hidden.
                mediaController.Show(0);
                SetupPlayerEvents();
            }
            catch (Exception exc)
            {
                Console.WriteLine("Could not open {0} due to {1}", fileName, exc.GetType());
            }
        }

        private void SetupPlayerEvents()
        {
            if (EnableMediaPlayerJavaScriptEvents)
            {
                int last = -1;
                // Polls every 250 ms and calls the page only on change, e.g. positions 0, 0, 250
                // trigger two calls; invariant culture keeps the number free of locale formatting.
                mediaPlayerTimer = new AndroidTimer(250, () =>
                {
                    int position = mediaPlayer.CurrentPosition;
                    if (last != position)
                    {
                        last = position;
                        webView.ExecuteJavascript(String.Format(CultureInfo.InvariantCulture, "Player_SetCurrentTime({0});", position));
                    }
                });

                mediaPlayerTimer.Start();
            }
        }

        #region IMediaPlayerControl Members

        /// <summary>
        /// Every capability is reported as available; the calls below forward to the current
        /// player.
        /// </summary>
        bool MediaController.IMediaPlayerControl.CanPause()
        {
            return true;
        }

        bool MediaController.IMediaPlayerControl.CanSeekBackward()
        {
            return true;
        }

        bool MediaController.IMediaPlayerControl.CanSeekForward()
        {
            return true;
        }

        void MediaController.IMediaPlayerControl.Pause()
        {
            this.mediaPlayer.Pause();
        }

        void MediaController.IMediaPlayerControl.SeekTo(int pos)
        {
            this.mediaPlayer.SeekTo(pos);
        }

        void MediaController.IMediaPlayerControl.Start()
        {
            this.mediaPlayer.Start();
        }

        int MediaController.IMediaPlayerControl.BufferPercentage
        {
            get
            {
                // Assets are local, so the stream counts as fully buffered.
                return 100;
            }
        }

        int MediaController.IMediaPlayerControl.CurrentPosition
        {
            get
            {
                return this.mediaPlayer.CurrentPosition;
            }
        }

        int MediaController.IMediaPlayerControl.Duration
        {
            get
            {
                return this.mediaPlayer.Duration;
            }
        }

        bool MediaController.IMediaPlayerControl.IsPlaying
        {
            get
            {
                return this.mediaPlayer.IsPlaying;
            }
        }

        #endregion


        /// <summary>
        /// Routes web view navigation into the activity's hooks according to URL scheme.
        /// </summary>
        private class BlendwerkWebViewClient : WebViewClient
        {
            WebViewActivity context;

            public BlendwerkWebViewClient(WebViewActivity context)
            {
                this.context = context;
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                context.OnPageFinished(url);
            }

            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                // RPC URLs never load; they only run the parsed command.
                if (url.StartsWith("rpc:"))
                {
                    context.OnRpcRequest(url);
                    return true;
                }

                if (url.StartsWith("file:"))
                {
                    // local file; maybe override load behavior here for individual cases
                    string path = BlendwerkWebView.GetPathFromAssetUrl(url);
                    if (path != null)
                    {
                        // MP3 links play through the native player instead of navigating.
                        if (path.EndsWith(".mp3"))
                        {
                            context.OnMediaRequest(path);
                            return true;
                        }

                        if (context.OnAssetRequest(path))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // external source; check if overriden
                    if (!context.OnExternalRequest(url))
                    {
                        // Returning true keeps the web view from loading the external page itself.
                        Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                        context.StartActivity(intent);
                        return true;
                    }
                }

                // Local pages not claimed above load normally in the web view.
                return base.ShouldOverrideUrlLoading(view, url);
            }
        }

        /// <summary>
        /// Passes page titles to the activity title while AutoUpdateTitle is true; a null title
        /// becomes empty.
        /// </summary>
        private class BlendwerkWebChromeClient : WebChromeClient
        {
            WebViewActivity context;

            public BlendwerkWebChromeClient(WebViewActivity context)
            {
                this.context = context;
            }

            public override void OnReceivedTitle(WebView view, string title)
            {
                base.OnReceivedTitle(view, title);
                if (context.AutoUpdateTitle)
                {
                    context.Title = title ?? string.Empty;
                }
            }
        }
    }
}
