/*
 * Shared base for the app's screens: it supplies the resource ids the Blendwerk activity base
 * needs and decides which menu entries are enabled, what badge count they show and which screen
 * each one opens. Enabling and badges depend on the global favorites list, so they change as
 * favorites are added or removed. Home navigation always starts HomeActivity, and StartItem is the
 * single place that maps a menu id to a screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Blendwerk;

namespace CyroTec.UI
{
    public class BaseActivity : BlendwerkActivity
    {
        protected override void OnStartHomeActivity()
        {
            this.StartActivity(typeof(HomeActivity));
        }
				
        public override int HomeButtonId
        {
            get { return Resource.Id.ActionBarHomeButton; }
        }
			
        public override int MainMenuId
        {
            get
            {
                return Resource.Menu.Main;
            }
        }

        public override int TitleId
        {
            get
            {
                return Resource.Id.ListViewItemTitle;
            }
        }

        /// <summary>
        /// Menu entries whose enabled state or badge can change at run time; a new array is built
        /// on each read.
        /// </summary>
        public override int[] DynamicMenuIds
        {
            get
            {
                return new int[] {
                    Resource.Id.menu_search,
                    Resource.Id.menu_favorites
                };
            }
        }

        /// <summary>
        /// Favorites is enabled only while at least one favorite exists; search follows the
        /// base-class HasSearch flag; every other id is enabled.
        /// </summary>
        protected override bool IsMenuItemEnabled(int menuId)
        {
            switch (menuId)
            {
                case Resource.Id.menu_favorites:
                    return DataModel.Favorites.Count > 0;

                case Resource.Id.menu_search:
                    return HasSearch;

                default:
                    return true;
            }
        }

        /// <summary>
        /// Only favorites carries a count, which is the number of stored favorites; every other id
        /// returns 0, which callers treat as "no badge".
        /// </summary>
        protected override int GetBadgeIconValue(int menuId)
        {
            switch (menuId)
            {
                case Resource.Id.menu_favorites:
                    return DataModel.Favorites.Count;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns true when the id opened something; unknown ids return false so the call is
        /// reported as not handled.
        /// </summary>
        protected override bool StartItem(int menuItemId)
        {
            switch (menuItemId)
            {
                case Resource.Id.menu_search:
                    this.OnSearchRequested();
                    return true;

                case Resource.Id.menu_lex:
                    // open lex chooser
                    this.StartActivity(typeof(LexChooserActivity));
                    return true;

                case Resource.Id.menu_info:
                    // open info page
                    this.StartActivity(typeof(AboutActivity));
                    return true;

                case Resource.Id.menu_favorites:
                    this.StartActivity(typeof(FavoritesListActivity));
                    return true;

                default:
                    return false;
            }
        }
    }
}
