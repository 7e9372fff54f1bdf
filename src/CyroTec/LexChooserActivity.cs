/*
 * Start screen that lists the lexicon data sources, each with a cover image and a coloured name.
 * Tapping a row stores that source as DataModel's current source and then opens the entry list.
 * The list screen reads the current source from DataModel.
 */
#region Using Directives

using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Util;
using Android.Runtime;
using Android.Graphics;

using Blendwerk;
using CyroTec.UI;

#endregion

namespace CyroTec {
	[Activity(Label="Übersicht", ConfigurationChanges=ConfigChanges.Orientation)]
	public class LexChooserActivity : BaseActivity {
		ListView listView;
		LexChooserAdapter adapter;

		public override int MenuItemId {
			get { return Resource.Id.menu_lex; }
		}

		protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);

			// Create our view
			SetContentView(Resource.Layout.LexList);

			adapter = new LexChooserAdapter(this);

			// Find our controls in the resource layout
			this.listView = FindViewById<ListView>(Resource.Id.listView);

			// Set our adapter on the ListView
			this.listView.Adapter = adapter;
			this.listView.FastScrollEnabled = true;

			listView.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e) {
				this.OnListItemClick(e.Position);
			};
		}

		void OnListItemClick(int position) {
			// This must be set before LexListActivity starts, because that activity reads
			// CurrentDataSource in OnCreate.
			DataModel.CurrentDataSource = DataModel.DataSources[position];
			var intent = new Android.Content.Intent(this, typeof(LexListActivity));
			this.StartActivity(intent);
		}

	}

	public class LexChooserAdapter : BaseAdapter<LexDataSource> {
		readonly Activity context;

		/// <summary>
		/// The colours are picked by row position, so each one belongs to the source registered at
		/// the same index.
		/// </summary>
		public LexChooserAdapter(Activity context) : base() {
			this.context = context;
			colors = new List<Color>();
			colors.Add(new Color(0x85, 0xb6, 0x22));
			colors.Add(new Color(0xfb, 0xb9, 0x12));
			colors.Add(Color.Black);
		}

		public override LexDataSource this[int position] {
			get {
				return DataModel.DataSources[position];
			}
		}

		public override int Count {
			// Counting by names means no source index has to be parsed just to size the list.
			get { return DataModel.DataSources.Names.Length; }
		}

		public override long GetItemId(int position) {
			return position;
		}

		readonly List<Color> colors;

		public override View GetView(int position, View convertView, ViewGroup parent) {
			if (convertView == null)
				convertView = context.LayoutInflater.Inflate(Resource.Layout.lex_chooser_list_item, null);

			var title = convertView.FindViewById<TextView>(Resource.Id.text);
			// Cover files are numbered from 1: row 0 shows Data/Cover1.png at 100 by 140
			// density-independent pixels.
			convertView.FindViewById<ImageView>(Resource.Id.image).SetImageFromAsset(string.Format("Data/Cover{0}.png", position + 1), 100, 140);
			// Going through the indexer parses that source's index file the first time its row is
			// drawn.
			title.Text = this[position].Name;
			title.SetTextColor(colors[position]);

			return convertView;
		}

	}
}
