/*
 * Lists the user's favorite entries and lets them open or remove each one. The adapter reads
 * DataModel.Favorites directly, so any change to that list shows up once the views are
 * invalidated. A tap opens the entry's page by its Src, and a long press offers a remove item. The
 * screen closes itself whenever the list becomes empty, either after a removal or when it comes
 * back into view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace CyroTec.UI
{
    [Activity(Label = "Favoriten", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class FavoritesListActivity : BaseActivity
    {
        private FavoritesListAdapter adapter;
        private ListView listView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.List);

            // The adapter holds the live favorites source, not a copy, so list positions equal
            // favorite indexes.
            adapter = new FavoritesListAdapter(this, DataModel.Favorites);
            listView = FindViewById<ListView>(Resource.Id.ListListView);
            listView.Adapter = adapter;
            listView.FastScrollEnabled = true;
            // Position maps straight to the favorites index through the adapter indexer.
            listView.ItemClick += (sender, e) => this.StartLexPageActivity(adapter[e.Position]);
            listView.ContextMenuCreated += (sender, e) =>
                {
                    // The string resource id doubles as the menu item id; OnContextItemSelected
                    // matches against the same value.
                    e.Menu.Add(0, Resource.String.menu_remove, 0, Resource.String.menu_remove);
                };
        }

        public override int MenuItemId
        {
            get
            {
                return Resource.Id.menu_favorites;
            }
        }

        public override bool OnContextItemSelected(IMenuItem item)
        {
            // Only list context menus carry AdapterContextMenuInfo; anything else goes to the base
            // handling.
            AdapterView.AdapterContextMenuInfo info = item.MenuInfo as AdapterView.AdapterContextMenuInfo;
            if (info == null)
            {
                return base.OnContextItemSelected(item);
            }

            if (item.ItemId == Resource.String.menu_remove)
            {
                // remove item from favorites
                DataModel.Favorites.RemoveAt(info.Position);
                // Redraws rows from the changed source; without this the removed entry would still
                // be shown.
                listView.InvalidateViews();

                // An empty favorites list leaves nothing to show, so the screen closes.
                if (adapter.Count == 0)
                {
                    this.Finish();
                }

                return true;
            }

            return base.OnContextItemSelected(item);
        }

        /// <summary>
        /// Favorites may have changed on an entry page opened from here, so the list is redrawn and
        /// the screen closes if nothing is left.
        /// </summary>
        protected override void OnRestart()
        {
            base.OnRestart();
            listView.InvalidateViews();
            if (adapter.Count == 0)
            {
                this.Finish();
            }
        }

        private void StartLexPageActivity(LexEntry entry)
        {
            Intent intent = new Intent(this, typeof(LexPageActivity));
            // LexPageActivity reads this "src" extra when the intent has no data string.
            intent.PutExtra("src", entry.Src);
            this.StartActivity(intent);
        }
    }
}
