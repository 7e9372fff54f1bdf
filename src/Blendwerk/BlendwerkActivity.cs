/*
 * Base activity that subclasses configure by overriding virtual properties that return resource
 * ids, where zero switches a feature off. It passes a navigationDepth extra forward on each
 * StartActivity call. That depth decides whether the home button finishes the activity or hands
 * navigation to OnStartHomeActivity. Menu handling inflates an optional main menu, hides the item
 * for the current screen and shows each dynamic item only while the subclass enables it.
 */
#region Using Directives
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.Locations;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Graphics;
#endregion

namespace Blendwerk {
	/// <summary>
	/// Base class for all our activities
	/// Overrides some Android functions
	/// Make sure that all activity subclasses extend this class!
	/// </summary>
	public class BlendwerkActivity : Activity {

		private ImageButton homeButton;

		public virtual int[] DynamicMenuIds { get { return new int[] {}; } }

		int navigationDepth = 0;
		protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);

			// An activity started without the extra, such as the launcher entry, gets depth 0.
			this.navigationDepth = this.Intent.GetIntExtra("navigationDepth", 0);
		}

		public override void StartActivity(Intent intent) {
			// Each child is one level deeper than the activity that starts it: a parent at depth 0
			// gives its child 1, and a parent at 1 gives 2.
			intent.PutExtra("navigationDepth", this.navigationDepth + 1);
			base.StartActivity(intent);
		}

		public virtual int HomeButtonId { get { return 0; } }

		protected override void OnStart() {
			base.OnStart();
			// OnStart runs every time the activity becomes visible, so the null check wires the
			// click handler only once.
			if (homeButton == null && HomeButtonId != 0) {
				homeButton = FindViewById<ImageButton>(HomeButtonId);
				if (homeButton != null) {
					homeButton.Click += delegate(object sender, EventArgs e) {
						OnHomeButtonClicked();
					};
				}
			}
		}

		public virtual bool FinishOnHomeButtonClicked { get { return false; } }

		protected virtual void OnHomeButtonClicked() {
			// At depth 1 the activity below is the root, so finishing goes back to it. At depth 0
			// nothing happens unless FinishOnHomeButtonClicked is true.
			if (this.navigationDepth == 1 || this.FinishOnHomeButtonClicked) {
				// we usually get here from top-level "lists"
				Finish();
			} else if (this.navigationDepth > 1) {
				OnStartHomeActivity();
			}
		}

		protected virtual void OnStartHomeActivity() {
		}

		public virtual int MainMenuId { get { return 0; } }

		public override bool OnCreateOptionsMenu(IMenu menu) {
			if (MainMenuId != 0) {
				this.MenuInflater.Inflate(MainMenuId, menu);
				return true;
			}
			return base.OnCreateOptionsMenu(menu);
		}

		public virtual bool HasSearch { get { return false; } }

		public virtual int MenuItemId { get { return 0; } }

		public virtual string HelpContext { get { return null; } }

		protected virtual bool IsMenuItemEnabled(int menuId) {
			return true;
		}

		protected virtual int GetBadgeIconValue(int menuId) {
			return 0;
		}

		public override bool OnMenuOpened(int featureId, IMenu menu) {

			// This runs on every menu opening, so visibility follows the current answer of
			// IsMenuItemEnabled.
			foreach (var id in this.DynamicMenuIds) {
				var item = menu.FindItem(id);
				if (item != null) {
					item.SetVisible(IsMenuItemEnabled(id));
				}
			}

			// Hides the entry that would open the screen already showing.
			if (MenuItemId != 0) {
				var item = menu.FindItem(MenuItemId);
				if (item != null) {
					item.SetVisible(false);
				}
			}

			return base.OnMenuOpened(featureId, menu);
		}

		protected virtual bool StartItem(int menuItemId) {
			return false;
		}

		public override bool OnOptionsItemSelected(IMenuItem item) {
			if (StartItem(item.ItemId)) {
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		public virtual int TitleId { get { return 0; } }

		protected override void OnTitleChanged(Java.Lang.ICharSequence title, Color color) {
			base.OnTitleChanged(title, color);
			// Copies the activity title into a custom title view when the layout has one.
			if (TitleId != 0) {
				var titleView = FindViewById<TextView>(TitleId);
				if (titleView != null) {
					titleView.Text = title.ToString();
				}
			}
		}
	}
}
