/*
 * Lists every entry of the current data source with fast-scroll sections built from its alpha
 * groups, and opens a page for the tapped entry. The adapter maps each section number to the
 * position of its group's first entry and maps positions back to sections. The fast-scroll index
 * uses these mappings to jump and to label its sections.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Runtime;
using Android.Graphics;
using Android.Util;
using Android.Text;
using Android.Content;
using Java.Lang;
using Java.Util;

#endregion

namespace CyroTec.UI {
	[Activity(ConfigurationChanges=ConfigChanges.Orientation)]
	[MetaData("android.app.default_searchable", Value="cyrotec.ui.LexPageActivity")]
	public class LexListActivity : BaseActivity {

		protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);

			// Create our view
			SetContentView(Resource.Layout.LexList);
			Title = DataModel.CurrentDataSource.Name;

			var adapter = new LexListAdapter(this, DataModel.CurrentDataSource);

			// Find our controls in the resource layout
			var listView = FindViewById<ListView>(Resource.Id.listView);

			// Set our adapter on the ListView
			listView.Adapter = adapter;
			listView.FastScrollEnabled = true;
			listView.ScrollingCacheEnabled = false;

			listView.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e) {
				// Only the entry's src string travels in the intent.
				this.StartLexPageActivity(adapter[e.Position]);
			};
		}

		public override int MenuItemId {
			get { return Resource.Id.menu_lex; }
		}

		public override bool HasSearch {
			// Search is offered in every orientation except landscape.
			get { return Resources.Configuration.Orientation != Android.Content.Res.Orientation.Landscape; }
		}

		public override bool FinishOnHomeButtonClicked {
			// The home button always finishes this screen, whatever the navigation depth.
			get { return true; }
		}

		void StartLexPageActivity(LexEntry entry) {
			var intent = new Android.Content.Intent(this, typeof(LexPageActivity));
			intent.PutExtra("src", entry.Src);
			this.StartActivity(intent);
		}

	}

	public class LexListAdapter : BaseAdapter<LexEntry>, ISectionIndexer {
		readonly Activity context;
		readonly LexDataSource dataSource;
		/// <summary>
		/// Maps a section number to the position in Items of that group's first entry.
		/// </summary>
		readonly Dictionary<int, int> alphaIndex;
		int? defaultTextColor;

		public LexListAdapter(Activity context, LexDataSource dataSource) : base() {
			this.context = context;
			this.dataSource = dataSource;
			this.alphaIndex = new Dictionary<int, int>();
			// Built once, when the adapter is created. The adapter always shows Items, never
			// FilteredItems.
			for (var i = 0; i < dataSource.GroupKeys.Count; i++) {
				var group = dataSource.Groups[i];
				if (group.Count > 0) {
					// IndexOf scans the whole list, so setup grows with entries times groups.
					this.alphaIndex.Add(i, dataSource.Items.IndexOf(group[0]));
				}
			}
		}

		public override LexEntry this[int position] {
			get {
				return dataSource.Items[position];
			}
		}

		public override int Count {
			get { return dataSource.Items.Count; }
		}

		public override long GetItemId(int position) {
			return position;
		}

		/// <summary>
		/// Remembers the inflated title colour from the first view seen, so recycled rows can be
		/// set back to it.
		/// </summary>
		int GetDefaultTextColor(TextView textView) {
			if (defaultTextColor == null) {
				defaultTextColor = textView.TextColors.DefaultColor;
			}
			return (int)defaultTextColor;
		}

		public override View GetView(int position, View convertView, ViewGroup parent) {
			var item = this[position];
			if (convertView == null)
				convertView = context.LayoutInflater.Inflate(Resource.Layout.lex_list_item, null);

			var title = convertView.FindViewById<TextView>(Resource.Id.title);
			var subtitle = convertView.FindViewById<TextView>(Resource.Id.subtitle);
			// This runs before any SetTextColor call on the view, so the stored colour is the
			// inflated default and not the media colour.
			GetDefaultTextColor(title);
			title.Text = item.Title;

			if (item.HasMedia) {
				title.SetTextColor(context.Resources.GetColor(Resource.Color.title_with_media));
			} else {
				// A recycled view may still carry the media colour from an earlier row.
				title.SetTextColor(new Color(GetDefaultTextColor(title)));
			}
			subtitle.Text = item.Intro;
			return convertView;
		}

		/// <summary>
		/// A section with no entries, which the index leaves out, starts where the next one does.
		/// </summary>
		public int GetPositionForSection(int section) {
			int position;
			if (alphaIndex.TryGetValue(section, out position)) {
				return position;
			}
			// Past the last section the result is Count, one past the final row.
			return section + 1 < dataSource.GroupKeys.Count ? GetPositionForSection(section + 1) : Count;
		}

		/// <summary>
		/// Returns the last section whose start is at or before position. With starts 0, 5 and 9,
		/// position 7 gives section 1.
		/// </summary>
		public int GetSectionForPosition(int position) {
			var result = 0;
			for (var i = 0; i < dataSource.GroupKeys.Count; i++) {
				if (GetPositionForSection(i) > position) {
					break;
				}
				result = i;
			}
			return result;
		}

		/// <summary>
		/// Section labels are the group keys in order, wrapped as Java strings.
		/// </summary>
		public Java.Lang.Object[] GetSections() {
			Java.Lang.Object[] result = new Java.Lang.Object[dataSource.GroupKeys.Count];
			for (var i = 0; i < result.Length; i++) {
				result[i] = new Java.Lang.String(dataSource.GroupKeys[i]);
			}
			return result;
		}

	}
}
