/*
 * Displays a single media page from the app's assets with pinch zoom and fit-to-width layout,
 * titled by the "title" extra instead of the page's own title. The "src" extra is an
 * asset-relative path, and Home and back both close the screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Blendwerk;

namespace CyroTec.UI
{
    [Activity(ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class MediaPageActivity : WebViewActivity
    {
        public override int LayoutId
        {
            get
            {
                // Reuses the info screen's layout.
                return Resource.Layout.Info;
            }
        }

        public override bool ShowOptionsMenu
        {
            get
            {
                return true;
            }
        }

        protected override void OnHomeButtonClicked()
        {
            this.Finish();
        }

        /// <summary>
        /// False keeps the title from the intent extra from being replaced by the HTML page title.
        /// </summary>
        public override bool AutoUpdateTitle
        {
            get
            {
                return false;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // zoom support
            webView.Settings.SetSupportZoom(true);
            webView.Settings.BuiltInZoomControls = true;

            // fit to width (also: http://stackoverflow.com/a/10295307)
            webView.Settings.UseWideViewPort = true;
            webView.Settings.LoadWithOverviewMode = true;

            // set page title
            this.Title = Intent.GetStringExtra("title");

            // load page
            webView.LoadUrl("file:///android_asset/" + Intent.GetStringExtra("src"));
        }
    }
}
