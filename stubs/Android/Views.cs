// Stand-in for Android.Views and Android.Widget (not the real platform): a view tree built from
// the app's layout files, menus read from its menu files, and list views that show the rows
// their adapters return. Each view describes itself for the device's screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using StandIn;

namespace Android.Views {
	public enum ViewStates {
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	public enum Keycode {
		Back = 4
	}

	public class KeyEvent {
	}

	public enum ScrollbarStyles {
		InsideOverlay = 0
	}

	public enum MotionEventActions {
		Down = 0,
		Up = 1
	}

	public class MotionEvent {
		readonly float x, y;

		internal MotionEvent(MotionEventActions action, float x, float y) {
			Action = action;
			this.x = x;
			this.y = y;
		}

		public MotionEventActions Action { get; private set; }

		public float GetX() {
			return x;
		}

		public float GetY() {
			return y;
		}
	}

	public class View {
		public View(Context context) {
			Context = context;
		}

		public Context Context { get; private set; }
		public int Id { get; set; }
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public bool LongClickable { get; set; }

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<CreateContextMenuEventArgs> ContextMenuCreated;

		public T FindViewById<T>(int id) where T : View {
			return (T)Find(id);
		}

		internal virtual View Find(int id) {
			return id == Id ? this : null;
		}

		/// <summary>
		/// Returns true even when no Click handler is attached, unlike Android, whose PerformClick
		/// returns false when no click listener is set.
		/// </summary>
		public virtual bool PerformClick() {
			if (Click != null) {
				Click(this, EventArgs.Empty);
			}
			return true;
		}

		internal void RaiseTouch(MotionEvent e) {
			if (Touch != null) {
				Touch(this, new TouchEventArgs(e));
			}
		}

		internal bool RaiseContextMenuCreated(IMenu menu, object menuInfo) {
			if (ContextMenuCreated == null) {
				return false;
			}
			ContextMenuCreated(this, new CreateContextMenuEventArgs(menu, menuInfo));
			return true;
		}

		internal virtual IEnumerable<View> Descendants() {
			yield return this;
		}

		internal virtual void Describe(List<string> lines) {
		}

		public class LongClickEventArgs : EventArgs {
			public bool Handled { get; set; }
		}

		public class TouchEventArgs : EventArgs {
			internal TouchEventArgs(MotionEvent e) {
				Event = e;
			}

			public bool Handled { get; set; }
			public MotionEvent Event { get; private set; }
		}

		public class CreateContextMenuEventArgs : EventArgs {
			internal CreateContextMenuEventArgs(IMenu menu, object menuInfo) {
				Menu = menu;
				MenuInfo = menuInfo;
			}

			public IMenu Menu { get; private set; }
			public object MenuInfo { get; private set; }
		}
	}

	public class ViewGroup : View {
		readonly List<View> children = new List<View>();

		public ViewGroup(Context context) : base(context) {
		}

		internal void Add(View child) {
			children.Add(child);
		}

		internal override View Find(int id) {
			return base.Find(id) ?? children.Select(child => child.Find(id)).FirstOrDefault(found => found != null);
		}

		internal override IEnumerable<View> Descendants() {
			return base.Descendants().Concat(children.SelectMany(child => child.Descendants()));
		}

		internal override void Describe(List<string> lines) {
			foreach (var child in children.Where(child => child.Visibility == ViewStates.Visible)) {
				child.Describe(lines);
			}
		}
	}

	public interface IMenu {
		IMenuItem FindItem(int id);
		IMenuItem Add(int groupId, int itemId, int order, int titleRes);
	}

	public interface IMenuItem {
		int ItemId { get; }
		object MenuInfo { get; }
		IMenuItem SetVisible(bool visible);
	}

	class Menu : IMenu {
		internal readonly List<MenuItem> Items = new List<MenuItem>();

		public IMenuItem FindItem(int id) {
			return Items.Find(item => item.ItemId == id);
		}

		/// <summary>
		/// groupId and order are ignored here, so items stay in the order they were added; Android
		/// places items by their order.
		/// </summary>
		public IMenuItem Add(int groupId, int itemId, int order, int titleRes) {
			return Add(itemId, Device.Current.Value("string", titleRes));
		}

		internal MenuItem Add(int itemId, string title) {
			var item = new MenuItem { ItemId = itemId, Title = title };
			Items.Add(item);
			return item;
		}

		public override string ToString() {
			return string.Join(", ", Items.Where(item => item.Visible).Select(item => item.Title + " (" + Device.Current.Name(item.ItemId) + ")"));
		}
	}

	class MenuItem : IMenuItem {
		internal string Title;
		internal bool Visible = true;

		public int ItemId { get; set; }
		public object MenuInfo { get; set; }

		public IMenuItem SetVisible(bool visible) {
			Visible = visible;
			return this;
		}
	}

	public class MenuInflater {
		public void Inflate(int menuRes, IMenu menu) {
			foreach (var item in XDocument.Load(Device.Current.ResourceFile("menu", menuRes, ".xml")).Root.Elements("item")) {
				((Menu)menu).Add(Device.Current.Id(Device.Attribute(item, "id")), Device.Current.Resolve(Device.Attribute(item, "title")));
			}
		}
	}

	public class LayoutInflater {
		readonly Context context;

		internal LayoutInflater(Context context) {
			this.context = context;
		}

		/// <summary>
		/// The root argument is ignored and the built view itself is returned, unlike Android,
		/// whose Inflate with a non-null root attaches the new view to that root and returns the
		/// root.
		/// </summary>
		public View Inflate(int resource, ViewGroup root) {
			return Build(XDocument.Load(Device.Current.ResourceFile("layout", resource, ".xml")).Root);
		}

		View Build(XElement element) {
			View view;
			var name = element.Name.LocalName;
			switch (name) {
				case "ListView": view = new Android.Widget.ListView(context); break;
				case "TextView": view = new Android.Widget.TextView(context); break;
				case "ImageView": view = new Android.Widget.ImageView(context); break;
				case "ImageButton": view = new Android.Widget.ImageButton(context); break;
				case "CheckBox": view = new Android.Widget.CheckBox(context); break;
				case "WebView": view = new Android.Webkit.WebView(context, null); break;
				default:
					view = !name.Contains('.') ? new ViewGroup(context)
						: (View)Device.Current.FindType(name).GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) }).Invoke(new object[] { context, null });
					break;
			}
			var id = Device.Attribute(element, "id");
			if (id != null) {
				view.Id = Device.Current.Id(id);
			}
			var text = Device.Attribute(element, "text");
			if (text != null) {
				((Android.Widget.TextView)view).Text = Device.Current.Resolve(text);
			}
			foreach (var child in element.Elements()) {
				((ViewGroup)view).Add(Build(child));
			}
			return view;
		}
	}
}

namespace Android.Widget {
	public class TextView : View {
		Color? color;

		public TextView(Context context) : base(context) {
		}

		public string Text { get; set; }

		public ColorStateList TextColors { get { return new ColorStateList { DefaultColor = (color ?? Color.Black).ToArgb() }; } }

		public void SetTextColor(Color color) {
			this.color = color;
		}

		internal override void Describe(List<string> lines) {
			if (!string.IsNullOrEmpty(Text)) {
				lines.Add(Text + (color == null ? "" : " (" + color + ")"));
			}
		}
	}

	public class CompoundButton : TextView {
		bool isChecked;

		public CompoundButton(Context context) : base(context) {
		}

		public bool Checked {
			get { return isChecked; }
			set {
				if (value != isChecked) {
					isChecked = value;
					if (CheckedChange != null) {
						CheckedChange(this, new CheckedChangeEventArgs(value));
					}
				}
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public override bool PerformClick() {
			Checked = !Checked;
			return base.PerformClick();
		}

		internal override void Describe(List<string> lines) {
			lines.Add((Checked ? "[x] " : "[ ] ") + Text);
		}

		public class CheckedChangeEventArgs : EventArgs {
			internal CheckedChangeEventArgs(bool isChecked) {
				IsChecked = isChecked;
			}

			public bool IsChecked { get; private set; }
		}
	}

	public class CheckBox : CompoundButton {
		public CheckBox(Context context) : base(context) {
		}
	}

	public class ImageView : View {
		string resource;

		public ImageView(Context context) : base(context) {
		}

		public Drawable Drawable { get; private set; }

		/// <summary>
		/// Only the resource's name is kept, for Describe; Drawable is left as it was, unlike
		/// Android, where it becomes the image loaded from the resource.
		/// </summary>
		public void SetImageResource(int resId) {
			Device.Current.ResourceFile("drawable", resId, ".png");
			resource = Device.Current.Name(resId);
		}

		public void SetImageDrawable(Drawable drawable) {
			Drawable = drawable;
		}

		internal override void Describe(List<string> lines) {
			lines.Add("[" + (resource ?? ((BitmapDrawable)Drawable).Bitmap.ToString()) + "]");
		}
	}

	public class ImageButton : ImageView {
		public ImageButton(Context context) : base(context) {
		}

		internal override void Describe(List<string> lines) {
			lines.Add("[" + Device.Current.Name(Id) + "]");
		}
	}

	public abstract class BaseAdapter {
		public abstract int Count { get; }

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual bool AreAllItemsEnabled() {
			return true;
		}

		public virtual bool IsEnabled(int position) {
			return true;
		}
	}

	public abstract class BaseAdapter<T> : BaseAdapter {
		public abstract T this[int position] { get; }
	}

	public interface ISectionIndexer {
		int GetPositionForSection(int section);
		int GetSectionForPosition(int position);
		Java.Lang.Object[] GetSections();
	}

	public class AdapterView : ViewGroup {
		public AdapterView(Context context) : base(context) {
		}

		public class ItemClickEventArgs : EventArgs {
			internal ItemClickEventArgs(int position) {
				Position = position;
			}

			public int Position { get; private set; }
		}

		public class AdapterContextMenuInfo {
			internal AdapterContextMenuInfo(int position) {
				Position = position;
			}

			public int Position { get; private set; }
		}
	}

	public class ListView : AdapterView {
		int firstVisible;

		public ListView(Context context) : base(context) {
		}

		public BaseAdapter Adapter { get; set; }
		public bool FastScrollEnabled { get; set; }
		public bool ScrollingCacheEnabled { get; set; }

		public event EventHandler<ItemClickEventArgs> ItemClick;

		/// <summary>
		/// Does nothing here, unlike Android, which redraws the rows; Describe asks the adapter for
		/// every row anew each time anyway.
		/// </summary>
		public void InvalidateViews() {
		}

		/// <summary>
		/// A tap raises ItemClick only where the adapter enables the row.
		/// </summary>
		internal void Tap(int position) {
			if (Adapter.IsEnabled(position) && ItemClick != null) {
				ItemClick(this, new ItemClickEventArgs(position));
			}
		}

		internal void ScrollToSection(int section) {
			firstVisible = ((ISectionIndexer)Adapter).GetPositionForSection(section);
		}

		internal override void Describe(List<string> lines) {
			var indexer = Adapter as ISectionIndexer;
			if (FastScrollEnabled && indexer != null) {
				lines.Add("sections: " + string.Join(", ", indexer.GetSections().Select((section, i) => i + " " + section)));
			}
			for (int i = firstVisible; i < Adapter.Count; i++) {
				var row = new List<string>();
				Adapter.GetView(i, null, this).Describe(row);
				lines.Add(string.Format("{0}: {1}{2}", i, string.Join(" | ", row), Adapter.IsEnabled(i) ? "" : " (disabled)"));
			}
		}
	}

	public class MediaController : View {
		IMediaPlayerControl player;

		public MediaController(Context context) : base(context) {
			Device.Current.Controller = this;
		}

		public bool IsShowing { get; private set; }

		/// <summary>
		/// The anchor is ignored here, unlike Android, which places the controller next to this
		/// view.
		/// </summary>
		public void SetAnchorView(View view) {
		}

		public void SetMediaPlayer(IMediaPlayerControl player) {
			this.player = player;
		}

		public void Show() {
			Show(3000);
		}

		/// <summary>
		/// A timeout of 0 shows the controller until Hide; any other hides it after so many ms.
		/// </summary>
		public void Show(int timeout) {
			IsShowing = true;
			var handler = new Android.OS.Handler();
			handler.RemoveCallbacks(Hide);
			if (timeout > 0) {
				handler.PostDelayed(Hide, timeout);
			}
		}

		public void Hide() {
			IsShowing = false;
		}

		internal void Play(bool play) {
			if (play) {
				player.Start();
			} else if (player.CanPause()) {
				player.Pause();
			}
		}

		internal override void Describe(List<string> lines) {
			if (player != null) {
				lines.Add(string.Format("media controller {0}: player {1}, {2} of {3} ms", IsShowing ? "shown" : "hidden",
					Device.Current.Player.State, player.CurrentPosition, player.Duration));
			}
		}

		public interface IMediaPlayerControl {
			int BufferPercentage { get; }
			int CurrentPosition { get; }
			int Duration { get; }
			bool IsPlaying { get; }
			bool CanPause();
			bool CanSeekBackward();
			bool CanSeekForward();
			void Pause();
			void SeekTo(int pos);
			void Start();
		}
	}
}
