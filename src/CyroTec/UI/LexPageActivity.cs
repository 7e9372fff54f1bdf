/*
 * Shows a single glossary entry from the bundled assets and lets the user mark it as a favorite.
 * The page source comes either from a search intent's data or from a "src" extra and is rejected
 * if it contains a ".." segment. Once the page has loaded, the URL is turned back into a relative
 * source and looked up in the data sources; a match sets the title and shows a favorite checkbox
 * whose toggling adds or removes the entry. Numeric RPC commands from the page open the entry's
 * media in MediaPageActivity.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Blendwerk;

namespace CyroTec.UI
{
    /// <summary>
    /// Receives search intents; the searchable metadata ties it to the system search UI whose
    /// suggestions come from LexContentProvider.
    /// </summary>
    [Activity(Name="cyrotec.ui.LexPageActivity", Label="", ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden)]
    [MetaData("android.app.searchable", Resource ="@xml/searchable")]
    [IntentFilter(new string[] { Intent.ActionSearch})]
    public class LexPageActivity : WebViewActivity
    {
        // Set in OnPageFinished; stays null until a loaded page matches a data source entry.
        private LexEntry currentEntry;
        private CheckBox favCheckBox;

        public override int LayoutId
        {
            get
            {
                return Resource.Layout.Lex;
            }
        }

        public override bool ShowOptionsMenu
        {
            get
            {
                return true;
            }
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // A search suggestion delivers Src as intent data, while the favorites list sends a
            // "src" extra; the data string wins when present.
            string src = !string.IsNullOrEmpty(this.Intent.DataString) ? this.Intent.DataString : this.Intent.GetStringExtra("src");
            // Without a usable source there is nothing to show, so the screen closes before any
            // views are touched.
            if (src == null || !IsWithinLexFolder(src))
            {
                this.Finish();
                return;
            }

            favCheckBox = FindViewById<CheckBox>(Resource.Id.menu_favorites);
            // Hooked before any page loads; the handler ignores changes while currentEntry is
            // null.
            favCheckBox.CheckedChange += OnFavCheckBoxCheckedChange;

            webView.LoadUrl("file:///android_asset/Data/Lex/" + src);
        }

        // Decodes percent escapes first so encoded dots are caught too: "a/../b.html" and
        // "%2E%2E/b.html" both fail, "a/b.html" passes.
        private static bool IsWithinLexFolder(string src)
        {
            string decoded = Uri.UnescapeDataString(src);
            foreach (string segment in decoded.Split('/', '\\'))
            {
                // Trim also catches segments like " .. ".
                if (segment.Trim() == "..")
                {
                    return false;
                }
            }
            return true;
        }

        void OnFavCheckBoxCheckedChange(object sender, CheckBox.CheckedChangeEventArgs e)
        {
            if (currentEntry == null)
            {
                return;
            }

            if (e.IsChecked)
            {
                DataModel.Favorites.Add(currentEntry);
            }
            else
            {
                DataModel.Favorites.Remove(currentEntry);
            }
        }

        protected override void OnHomeButtonClicked()
        {
            this.Finish();
        }

        protected override void OnPageFinished(string url)
        {
            // Strips the asset prefix so the lookup uses the same relative form as entry Src
            // values.
            if (url.StartsWith("file:///android_asset/Data/Lex/"))
            {
                url = url.Replace("file:///android_asset/Data/Lex/", "");
            }

            currentEntry = DataModel.DataSources.FindBySrc(url);
            if (currentEntry != null)
            {
                // The title is taken from the matched entry, not from the HTML page.
                this.Title = currentEntry.Title.ToUpperFirst();
                favCheckBox.Visibility = ViewStates.Visible;
                favCheckBox.Checked = DataModel.Favorites.IsFavorite(currentEntry);
            }
            else
            {
                // hide fav checkbox if page is not part of any data source
                favCheckBox.Visibility = ViewStates.Invisible;
            }
        }

        // A numeric command selects an item from the entry's Media array, e.g. "1" with two media
        // items opens Media[1]; other commands go to the base handler.
        protected override void OnRpcRequest(string command, IDictionary<string, string> args)
        {
            int index;
            if (Int32.TryParse(command, out index) && (currentEntry != null) && (index < currentEntry.Media.Length))
            {
                // Media paths are relative to the asset root, which MediaPageActivity prefixes
                // when loading.
                this.StartMediaPageActivity(currentEntry.Title, "Data/Lex/media/" + currentEntry.Media[index]);
            }
            else
            {
                base.OnRpcRequest(command, args);
            }
        }

        private void StartMediaPageActivity(string title, string src)
        {
            Intent intent = new Intent(this, typeof(MediaPageActivity));
            intent.PutExtra("title", title);
            intent.PutExtra("src", src);
            this.StartActivity(intent);
        }
    }
}
