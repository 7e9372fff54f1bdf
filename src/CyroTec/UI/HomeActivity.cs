/*
 * Builds the home screen as a list of fixed modules (glossary, favorites, info), each with an
 * icon, a title, an optional count subtitle and an enabled flag. The enabled flag and badge value
 * come from BaseActivity's menu rules, and tapping a row forwards its menu id to StartItem.
 * ModuleInfo holds the per-row state, and HomeAdapter renders it and reports disabled rows as not
 * clickable. The state is recomputed and the list redrawn whenever the screen is restarted, so
 * returning from another screen shows current favorite counts.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace CyroTec.UI
{
    [Activity(Label="", ConfigurationChanges=Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class HomeActivity : BaseActivity
    {
        private HomeAdapter adapter;
        private ListView listView;
        /// <summary>
        /// Shared with the adapter by reference, so UpdateModules changes show after the views are
        /// invalidated.
        /// </summary>
        private List<ModuleInfo> modules;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.Home);
            this.Title = GetString(Resource.String.menu_home);

            // initialize ordered modules
            this.modules = new List<ModuleInfo>();
            // Insertion order is the display order on the home list.
            this.modules.Add(new ModuleInfo("Glossar", Resource.Drawable.menu_icon_lex, Resource.Id.menu_lex));
            this.modules.Add(new ModuleInfo("Favoriten", Resource.Drawable.menu_icon_favorites, Resource.Id.menu_favorites));
            this.modules.Add(new ModuleInfo("Info", Resource.Drawable.menu_icon_info, Resource.Id.menu_info));

            // Runs before the adapter is bound so the first drawing already has enabled states and
            // subtitles.
            this.UpdateModules();

            // create adapter and view
            this.adapter = new HomeAdapter(this, this.modules);
            this.listView = this.FindViewById<ListView>(Resource.Id.ListListView);
            this.listView.Adapter = adapter;
            // Disabled rows don't fire clicks because the adapter reports them as disabled, so
            // only enabled modules reach StartItem.
            this.listView.ItemClick += (sender, e) => this.StartItem(this.adapter[e.Position].MenuId);
        }

        private void UpdateModules()
        {
            // update module enabled status and sub-titles
            foreach (ModuleInfo module in this.modules)
            {
                // Favorites, for example, becomes disabled when no favorites exist.
                module.Enabled = this.IsMenuItemEnabled(module.MenuId);

                int badgeValue = this.GetBadgeIconValue(module.MenuId);
                // Only favorites has a non-zero badge; e.g. 3 favorites give "3 Einträge", 1 gives
                // "1 Eintrag", and 0 clears the subtitle.
                switch (badgeValue)
                {
                    case 0:    // 0 means: do not show any sub-title
                        module.Subtitle = null;
                        break;

                    case 1:
                        module.Subtitle = "1 Eintrag";
                        break;

                    default:
                        module.Subtitle = String.Format("{0} Einträge", badgeValue);
                        break;
                }
            }
        }

        /// <summary>
        /// Favorites may have been changed on other screens, so state is recomputed before the rows
        /// are redrawn.
        /// </summary>
        protected override void OnRestart()
        {
            base.OnRestart();

            // update module enabled status and sub-titles
            this.UpdateModules();

            // refresh contents of homepage (module enabled state, sub-titles)
            this.listView.InvalidateViews();
        }
    }

    /// <summary>
    /// Mutable per-row state for the home list; Subtitle is null until UpdateModules sets it, and
    /// Enabled defaults to true.
    /// </summary>
    public class ModuleInfo
    {
        public ModuleInfo(string title, int imageId, int menuId, bool enabled = true)
        {
            this.Title = title;
            this.ImageId = imageId;
            this.MenuId = menuId;
            this.Enabled = enabled;
        }

        public string Title { get; set; }
        public string Subtitle { get; set; }
        public int ImageId { get; set; }
        public int MenuId { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// Renders ModuleInfo rows and uses each row's Enabled flag both to grey out its views and to
    /// block clicks on it.
    /// </summary>
    public class HomeAdapter : BaseAdapter<ModuleInfo>
    {
        protected readonly Activity context;
        protected readonly IList<ModuleInfo> items;

        public HomeAdapter(Activity context, IList<ModuleInfo> items)
        {
            this.context = context;
            this.items = items;
        }

        public override ModuleInfo this[int position]
        {
            get
            {
                return this.items[position];
            }
        }

        public override int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Returning false makes the ListView ask IsEnabled per row, which is what blocks clicks on
        /// disabled modules.
        /// </summary>
        public override bool AreAllItemsEnabled()
        {
            return false;
        }

        public override bool IsEnabled(int position)
        {
            return this[position].Enabled;
        }

        public override View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            ModuleInfo item = this[position];
            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.HomeViewItem, null);
            }

            TextView title = convertView.FindViewById<TextView>(Resource.Id.ListViewItemTitle);
            TextView subtitle = convertView.FindViewById<TextView>(Resource.Id.ListViewItemSubtitle);
            ImageView image = convertView.FindViewById<ImageView>(Resource.Id.HomeImage);

            title.Text = item.Title;
            // A null or empty subtitle removes the view from layout instead of leaving a blank
            // line; recycled rows need Visibility set both ways.
            if (string.IsNullOrEmpty(item.Subtitle))
            {
                subtitle.Visibility = ViewStates.Gone;
            }
            else
            {
                subtitle.Visibility = ViewStates.Visible;
                subtitle.Text = item.Subtitle;
            }
            image.SetImageResource(item.ImageId);

            // Enabled is set on each child view so a disabled module is drawn in its disabled
            // look.
            title.Enabled = item.Enabled;
            subtitle.Enabled = item.Enabled;
            image.Enabled = item.Enabled;

            return convertView;
        }
    }
}
