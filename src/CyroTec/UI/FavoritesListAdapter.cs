/*
 * Feeds favorites to a ListView: each row shows an entry's title and intro, and every lookup goes
 * straight to the favorites data source, so the count and items always reflect its current state.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace CyroTec.UI
{
    public class FavoritesListAdapter : BaseAdapter<LexEntry>
    {
        private readonly Activity context;
        private readonly FavoritesDataSource dataSource;

        public FavoritesListAdapter(Activity context, FavoritesDataSource dataSource)
        {
            this.context = context;
            this.dataSource = dataSource;
        }

        public override LexEntry this[int position]
        {
            get
            {
                // No bounds check here; position must be below the data source's Count.
                return dataSource[position];
            }
        }

        public override int Count
        {
            get
            {
                return dataSource.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // Ids are plain positions, so they shift when an earlier favorite is removed.
            return position;
        }

        public override View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            LexEntry item = this[position];
            // A recycled row is reused and only its texts are overwritten; a new row is inflated
            // only when none is supplied.
            if (convertView == null)
            {
                convertView = context.LayoutInflater.Inflate(Resource.Layout.LexViewItem, null);
            }

            convertView.FindViewById<TextView>(Resource.Id.ListViewItemTitle).Text = item.Title;
            convertView.FindViewById<TextView>(Resource.Id.ListViewItemSubtitle).Text = item.Intro;

            return convertView;
        }
    }
}
