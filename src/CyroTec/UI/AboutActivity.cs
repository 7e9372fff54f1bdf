/*
 * Shows a bundled HTML info page in the shared web view screen and fills in the app's version once
 * the page has loaded. The base web view activity loads the page from the Url override; the
 * OnPageFinished override then writes the package's version name and version code into the page
 * element with id "version".
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using Blendwerk;

namespace CyroTec.UI
{
    [Activity(ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class AboutActivity : WebViewActivity
    {
        public override string Url
        {
            get
            {
                // Asset page loaded by the base OnCreate, unless the launching intent supplies its
                // own "Url" extra.
                return "file:///android_asset/Data/Info/index.html";
            }
        }

        public override int LayoutId
        {
            get
            {
                return Resource.Layout.Info;
            }
        }

        public override int MenuItemId
        {
            get
            {
                return Resource.Id.menu_info;
            }
        }

        public override bool FinishOnHomeButtonClicked
        {
            get
            {
                return true;
            }
        }

        public override bool ShowOptionsMenu
        {
            get
            {
                return true;
            }
        }

        protected override void OnPageFinished(string url)
        {
            base.OnPageFinished(url);
            // Any exception from the package lookup or the HTML update is swallowed, so the page
            // simply stays as it was loaded.
            try
            {
                PackageInfo info = this.PackageManager.GetPackageInfo(this.PackageName, PackageInfoFlags.MetaData);
                // VersionName and VersionCode are joined with a dot, e.g. name "1.2" and code 7
                // give "Version 1.2.7".
                webView.SetInnerHtml("version", String.Format("Version {0}.{1}", info.VersionName, info.VersionCode));
            }
            catch
            {
            }
        }
    }
}
