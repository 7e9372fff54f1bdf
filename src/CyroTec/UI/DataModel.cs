/*
 * Holds the lexicon data: a collection of named sources, each parsed from an XML index asset into
 * entries grouped by their alpha key. It also holds a favourites list stored in shared
 * preferences. DataModel builds both on first access to DataSources or Favorites. It raises
 * Changed when the current source is set or the favourites change. Sources are parsed only when
 * first looked up, and entries are matched across sources by their src attribute, which is also
 * the form in which favourites are saved.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Android.Content;
using Android.App;

#endregion

namespace CyroTec.UI {
	public static class DataModel {
		/// <summary>
		/// Asset URL of the folder that also holds the index files registered below.
		/// </summary>
		public const string LexAssetPrefix = "file:///android_asset/Data/Lex/";

		private static string GetAbsoluteFileName(string fileName) {
			return fileName;
		}

		/// <summary>
		/// Registration order fixes the integer indexes. Index 0 is the first source added and
		/// becomes the default current source.
		/// </summary>
		static void Initialize() {
			dataSources = new LexDataSourceCollection();
			dataSources.Add("Einführungsphase", GetAbsoluteFileName("Data/Lex/index1.xml"));
			dataSources.Add("Qualifikationsphase", GetAbsoluteFileName("Data/Lex/index2.xml"));
			dataSources.Add("Gesamt", GetAbsoluteFileName("Data/Lex/index0.xml"));

			favorites = new FavoritesDataSource();
			// Favourites changes are forwarded through DataModel.Changed, with the favourites list
			// as sender.
			favorites.Changed += delegate(object sender, EventArgs e) {
				if (Changed != null) {
					Changed(sender, e);
				}
			};

			if (Changed != null) {
				Changed(null, EventArgs.Empty);
			}
		}

		static LexDataSource currentDataSource;
		static LexDataSourceCollection dataSources;

		public static LexDataSourceCollection DataSources {
			get {
				// Initialize creates both the sources and the favourites, so either property
				// builds everything on first use.
				if (dataSources == null) {
					Initialize();
				}
				return dataSources;
			}
		}

		static FavoritesDataSource favorites;

		public static FavoritesDataSource Favorites {
			get {
				if (favorites == null) {
					Initialize();
				}
				return favorites;
			}
		}

		public static LexDataSource CurrentDataSource {
			get {
				// The first read falls back to the first registered source without raising
				// Changed.
				if (currentDataSource == null) {
					currentDataSource = DataSources[0];
				}
				return currentDataSource;
			}
			set {
				currentDataSource = value;
				if (Changed != null) {
					Changed(null, EventArgs.Empty);
				}
			}
		}

		public static event EventHandler Changed;
	}

	public class FavoritesDataSource {
		static ISharedPreferences GetPrefs() {
			return Android.App.Application.Context.GetSharedPreferences("Favorites", FileCreationMode.Private);
		}

		List<LexEntry> items;
		/// <summary>
		/// Loaded from preferences on first use. Count gives how many Slot0 to SlotN-1 keys to
		/// read, each holding an entry's src. A slot whose src matches no entry is dropped.
		/// Resolving a slot may parse several sources before it finds a match.
		/// </summary>
		List<LexEntry> Items {
			get {
				if (items == null) {
					items = new List<LexEntry>();
					var prefs = GetPrefs();
					int count = prefs.GetInt("Count", 0);
					for (int i = 0; i < count; i++) {
						LexEntry item = null;
						LexDataSource ds = null;
						string src = prefs.GetString(string.Format("Slot{0}", i), null);
						if (src != null && DataModel.DataSources.FindBySrc(src, out item, out ds)) {
							items.Add(item);
						}
					}
				}
				return items;
			}
		}

		/// <summary>
		/// Rewrites the slots from 0 and then the count. When removing one of three favourites,
		/// Slot0, Slot1 and Count 2 are written. The stale Slot2 stays in preferences but is never
		/// read, because loading stops at Count.
		/// </summary>
		void Flush() {
			var prefs = GetPrefs();
			using (var editor = prefs.Edit()) {
				int i = 0;
				foreach (var entry in Items) {
					editor.PutString(string.Format("Slot{0}", i++), entry.Src);
				}
				editor.PutInt("Count", Items.Count);
				editor.Commit();
			}
			this.RaiseChanged();
		}

		public LexEntry this[int i] {
			get {
				return Items[i];
			}
		}

		public int Count {
			get { return Items.Count; }
		}

		public bool IsFavorite(LexEntry entry) {
			if (entry == null) {
				return false;
			}
			// Favourites are compared by src, not by reference.
			return Items.Find(e => e.Src == entry.Src) != null;
		}

		public void Add(LexEntry entry) {
			if (!IsFavorite(entry)) {
				Items.Add(entry);
				Flush();
			}
		}

		public void Remove(LexEntry entry) {
			if (entry == null) {
				return;
			}
			// A src that is not a favourite removes nothing, but the list is still flushed and
			// Changed is still raised.
			Items.Remove(Items.Find(e => e.Src == entry.Src));
			Flush();
		}

		public void RemoveAt(int index) {
			Items.RemoveAt(index);
			Flush();
		}

		public event EventHandler Changed;

		void RaiseChanged() {
			if (Changed != null) {
				Changed(this, EventArgs.Empty);
			}
		}
	}

	public class LexEntry {
		public LexEntry(string title, string intro, string src, string image, string media) {
			this.Title = title;
			this.Intro = intro;
			this.Src = src;
			this.Image = image;
			// Media is a space-separated list: "a.pdf b.png" becomes ["a.png", "b.png"].
			if (!string.IsNullOrEmpty(media)) {
				// Replace PDF media with PNGs
				media = media.Replace(".pdf", ".png");
				this.Media = media.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
			} else {
				this.Media = new string[0];
			}
		}

		public string Title { get; private set; }

		public string Intro { get; private set; }

		public string Src { get; private set; }

		public string Image { get; private set; }

		public string[] Media { get; private set; }

		public bool HasImage { get { return !string.IsNullOrEmpty(Image); } }

		public bool HasMedia { get { return Media.Length > 0; } }
	}

	public class LexDataSource {
		public List<LexEntry> Items { get; private set; }
		public List<LexEntry> FilteredItems { get; private set; }
		public List<string> GroupKeys { get; private set; }
		public Dictionary<int, List<LexEntry>> Groups { get; private set; }
		Dictionary<string, LexEntry> EntryBySrc { get; set; }
		public string Name { get; private set; }

		/// <summary>
		/// Parses the index once. Each entry element becomes a LexEntry. Consecutive entries with
		/// the same alpha attribute form a group numbered from 0 in document order, and GroupKeys
		/// holds each group's key under the same number. A repeated src makes EntryBySrc.Add throw.
		/// </summary>
		public LexDataSource(string name, string indexFile) {
			this.Name = name;
			this.Items = new List<LexEntry>();
			this.FilteredItems = new List<LexEntry>();
			this.GroupKeys = new List<string>();
			this.Groups = new Dictionary<int, List<LexEntry>>();
			this.EntryBySrc = new Dictionary<string, LexEntry>();

			string oldKey = null;
			int group = 0;

			var stream = Android.App.Application.Context.Assets.Open(indexFile);
			var document = XDocument.Load(stream);
			foreach (var item in document.Descendants("entry")) {
				var lexEntry = new LexEntry((string)item.Attribute("name"), ((string)item).Trim(), (string)item.Attribute("src"), (string)item.Attribute("img"), (string)item.Attribute("media"));
				this.Items.Add(lexEntry);
				this.EntryBySrc.Add(lexEntry.Src, lexEntry);

				var key = (string)item.Attribute("alpha");
				// Groups follow runs, not distinct keys. With keys A, A, B, A, the last entry
				// starts a third group with a second A key.
				if (key != oldKey) {
					oldKey = key;
					GroupKeys.Add(oldKey);
					Groups.Add(group++, new List<LexEntry>());
				}

				// group was already incremented when the run began, so group - 1 is the run in
				// progress.
				Groups[group - 1].Add(lexEntry);
			}

			stream.Close();
		}

		public void Filter(string keyword) {
			Func<LexEntry, bool> whereStatement;

			// Require exact match of first 2 letters
			if (keyword.Length < 3) {
				// "ra" matches only titles that begin with it, while "rab" also matches "Grab".
				whereStatement = e => e.Title.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) == 0;
			} else {
				whereStatement = e => e.Title.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) != -1;
			}
			FilteredItems = this.Items.Where(whereStatement).ToList();
		}

		public LexEntry FindBySrc(string src) {
			LexEntry result = null;
			// An unknown src yields null.
			EntryBySrc.TryGetValue(src, out result);
			return result;
		}

		Random rng = new Random();

		public LexEntry GetRandomEntry() {
			// Chooses among all entries, not just the filtered ones.
			return Items[rng.Next(this.Items.Count)];
		}
	}

	/// <summary>
	/// Maps each registered name to its index file path. A source is parsed on its first lookup and
	/// then cached.
	/// </summary>
	public class LexDataSourceCollection {
		List<string> names = new List<string>();
		Dictionary<string, string> namePathMap = new Dictionary<string, string>();
		Dictionary<string, LexDataSource> dataSources = new Dictionary<string, LexDataSource>();

		public LexDataSource this[string name] {
			get {
				LexDataSource result;
				if (dataSources.TryGetValue(name, out result)) {
					return result;
				}
				// A name that was never added throws KeyNotFoundException.
				var path = namePathMap[name];
				result = new LexDataSource(name, path);
				dataSources.Add(name, result);
				return result;
			}
		}

		public LexDataSource this[int i] {
			get {
				return this[names[i]];
			}
		}

		public string[] Names {
			get {
				return names.ToArray();
			}
		}

		public void Add(string name, string path) {
			names.Add(name);
			namePathMap.Add(name, path);
		}

		/// <summary>
		/// Searches the sources in registration order and parses each one it reaches. It stops at
		/// the first match. On a miss, entry is null and dataSource holds the last source searched.
		/// </summary>
		public bool FindBySrc(string src, out LexEntry entry, out LexDataSource dataSource) {
			entry = null;
			dataSource = null;
			foreach (var name in names) {
				dataSource = this[name];
				entry = dataSource.FindBySrc(src);
				if (entry != null) {
					return true;
				}
			}
			return false;
		}

		public LexEntry FindBySrc(string src) {
			foreach (var name in names) {
				var entry = this[name].FindBySrc(src);
				if (entry != null) {
					return entry;
				}
			}
			return null;
		}

		public LexDataSource GetDataSource(LexEntry entry) {
			LexEntry ignore;
			LexDataSource result;
			if (FindBySrc(entry.Src, out ignore, out result)) {
				return result;
			}
			return null;
		}
	}
}
