// Stand-in for Android.Content and its neighbours (not the real platform): contexts, intents,
// SharedPreferences files, assets and resources read from the app's own folders, content
// providers and cursors, and URIs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.Content.PM;
using Android.Content.Res;
using Android.Database;
using StandIn;

namespace Android.Content {
	public class Context {
		public AssetManager Assets { get { return new AssetManager(); } }

		public Resources Resources { get { return Device.Current.Resources; } }

		public string PackageName { get { return Device.Current.Manifest("package"); } }

		public PackageManager PackageManager { get { return new PackageManager(); } }

		public string GetString(int resId) {
			return Resources.GetString(resId);
		}

		/// <summary>
		/// The mode is ignored, and each call reads the file again into a new object. Android
		/// instead hands back one shared instance per name, so there a change made through one
		/// reference shows in another.
		/// </summary>
		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) {
			return new SharedPreferences(name);
		}
	}

	public class Intent {
		public const string ActionSearch = "android.intent.action.SEARCH";
		public const string ActionView = "android.intent.action.VIEW";

		readonly Dictionary<string, object> extras = new Dictionary<string, object>();
		internal Type Component;

		public Intent(Context context, Type type) {
			Component = type;
		}

		public Intent(string action, Android.Net.Uri uri) {
			Action = action;
			Data = uri;
		}

		public string Action { get; private set; }

		public Android.Net.Uri Data { get; private set; }

		public string DataString { get { return Data == null ? null : Data.ToString(); } }

		public Intent PutExtra(string name, object value) {
			extras[name] = value;
			return this;
		}

		public int GetIntExtra(string name, int defaultValue) {
			object value;
			// A stored value that is not an int makes the cast throw, where Android returns
			// defaultValue on a type mismatch.
			return extras.TryGetValue(name, out value) ? (int)value : defaultValue;
		}

		public string GetStringExtra(string name) {
			object value;
			return extras.TryGetValue(name, out value) ? (string)value : null;
		}
	}

	public enum FileCreationMode {
		Private = 0
	}

	public interface ISharedPreferences {
		int GetInt(string key, int defValue);
		string GetString(string key, string defValue);
		ISharedPreferencesEditor Edit();
	}

	public interface ISharedPreferencesEditor : IDisposable {
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutInt(string key, int value);
		bool Commit();
	}

	/// <summary>
	/// One file for each name, in the folder that STANDIN_DATA names (else data/ beside the app).
	/// </summary>
	class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor {
		readonly string file;
		readonly Dictionary<string, string> values = new Dictionary<string, string>();

		public SharedPreferences(string name) {
			var folder = Environment.GetEnvironmentVariable("STANDIN_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data");
			file = Path.Combine(folder, name + ".prefs");
			if (File.Exists(file)) {
				foreach (var pair in File.ReadAllLines(file).Select(line => line.Split('=', 2))) {
					values[pair[0]] = pair[1];
				}
			}
		}

		public int GetInt(string key, int defValue) {
			return values.ContainsKey(key) ? int.Parse(values[key]) : defValue;
		}

		public string GetString(string key, string defValue) {
			return values.ContainsKey(key) ? values[key] : defValue;
		}

		/// <summary>
		/// The editor is this same object, so each Put is seen by GetInt and GetString at once,
		/// before Commit. On Android, edits stay hidden until they are committed or applied.
		/// </summary>
		public ISharedPreferencesEditor Edit() {
			return this;
		}

		public ISharedPreferencesEditor PutString(string key, string value) {
			values[key] = value;
			return this;
		}

		public ISharedPreferencesEditor PutInt(string key, int value) {
			return PutString(key, value.ToString());
		}

		public bool Commit() {
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
			return true;
		}

		public void Dispose() {
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ContentProviderAttribute : Attribute {
		public ContentProviderAttribute(string[] authorities) {
			Authorities = authorities;
		}

		public string[] Authorities { get; private set; }
	}

	public class ContentValues {
	}

	public abstract class ContentProvider {
		public abstract bool OnCreate();
		public abstract int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs);
		public abstract Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values);
		public abstract int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs);
		public abstract string GetType(Android.Net.Uri uri);
		public abstract ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder);
	}

	public class UriMatcher {
		public const int NoMatch = -1;

		readonly int noMatchCode;
		readonly List<Tuple<string, string[], int>> patterns = new List<Tuple<string, string[], int>>();

		public UriMatcher(int code) {
			noMatchCode = code;
		}

		/// <summary>
		/// A path given with a leading slash splits into an empty first segment, so it never
		/// matches, whereas Android strips that slash.
		/// </summary>
		public void AddURI(string authority, string path, int code) {
			patterns.Add(Tuple.Create(authority, path.Split('/'), code));
		}

		/// <summary>
		/// "#" stands for a number, "*" for any text; every other segment must be equal.
		/// </summary>
		public int Match(Android.Net.Uri uri) {
			var segments = uri.PathSegments;
			foreach (var pattern in patterns) {
				if (pattern.Item1 == uri.Authority && pattern.Item2.Length == segments.Count
					&& pattern.Item2.Select((p, i) => p == "*" || p == segments[i] || (p == "#" && segments[i].All(char.IsDigit))).All(ok => ok)) {
					return pattern.Item3;
				}
			}
			return noMatchCode;
		}
	}
}

namespace Android.Content.PM {
	[Flags]
	public enum ConfigChanges {
		KeyboardHidden = 0x20,
		Orientation = 0x80
	}

	[Flags]
	public enum PackageInfoFlags {
		MetaData = 0x80
	}

	public class PackageInfo {
		public string VersionName { get; internal set; }
		public int VersionCode { get; internal set; }
	}

	public class PackageManager {
		/// <summary>
		/// Read from the app's AndroidManifest.xml; any other package is not installed.
		/// </summary>
		public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) {
			var device = Device.Current;
			if (packageName != device.Manifest("package")) {
				// Android throws PackageManager.NameNotFoundException here; this gives an
				// ArgumentException.
				throw new ArgumentException("Package not installed: " + packageName);
			}
			return new PackageInfo { VersionName = device.Manifest("versionName"), VersionCode = int.Parse(device.Manifest("versionCode")) };
		}
	}
}

namespace Android.Content.Res {
	public enum Access {
		Streaming = 3
	}

	public class AssetManager {
		public Stream Open(string fileName) {
			return File.OpenRead(Device.Current.Asset(fileName));
		}

		public Stream Open(string fileName, Access accessMode) {
			return Open(fileName);
		}

		public AssetFileDescriptor OpenFd(string fileName) {
			var path = Device.Current.Asset(fileName);
			return new AssetFileDescriptor { FileDescriptor = path, Length = new FileInfo(path).Length };
		}
	}

	public class AssetFileDescriptor {
		public string FileDescriptor { get; internal set; }
		/// <summary>
		/// Always 0, because FileDescriptor names the asset's own file. Android gives the asset's
		/// offset inside the package.
		/// </summary>
		public long StartOffset { get { return 0; } }
		public long Length { get; internal set; }

		// The stand-in holds the asset's path, not an open descriptor: nothing to release.
		public void Close() {
		}
	}

	public enum Orientation {
		Portrait = 1,
		Landscape = 2
	}

	public class Configuration {
		public Orientation Orientation { get { return Device.Current.Landscape ? Orientation.Landscape : Orientation.Portrait; } }
	}

	public class ColorStateList {
		public int DefaultColor { get; internal set; }
	}

	public class Resources {
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

		public Configuration Configuration { get; } = new Configuration();

		public Android.Graphics.Color GetColor(int id) {
			// The value's alpha is always overwritten with opaque, unlike Android. For example,
			// "#80FF0000" gives 0xFFFF0000. The short #RGB and #ARGB forms Android accepts are
			// read as plain hex digits here.
			return new Android.Graphics.Color(unchecked((int)0xFF000000) | Convert.ToInt32(Device.Current.Value("color", id).Substring(1), 16));
		}

		public string GetString(int id) {
			return Device.Current.Value("string", id);
		}
	}
}

namespace Android.Database {
	public interface ICursor {
		int Count { get; }
		bool MoveToPosition(int position);
		int GetColumnIndex(string columnName);
		string GetString(int columnIndex);
	}

	public class MatrixCursor : ICursor {
		readonly string[] columns;
		readonly List<List<object>> rows = new List<List<object>>();
		int position = -1;

		public MatrixCursor(string[] columnNames) {
			columns = columnNames;
		}

		public RowBuilder NewRow() {
			var row = new List<object>();
			rows.Add(row);
			return new RowBuilder(row);
		}

		public int Count { get { return rows.Count; } }

		public bool MoveToPosition(int position) {
			this.position = position;
			return position >= 0 && position < rows.Count;
		}

		public int GetColumnIndex(string columnName) {
			return Array.IndexOf(columns, columnName);
		}

		public string GetString(int columnIndex) {
			return Convert.ToString(rows[position][columnIndex]);
		}

		public class RowBuilder {
			readonly List<object> row;

			internal RowBuilder(List<object> row) {
				this.row = row;
			}

			public RowBuilder Add(object columnValue) {
				row.Add(columnValue);
				return this;
			}
		}
	}
}

namespace Android.Net {
	/// <summary>
	/// scheme:[//authority]path[?query][#fragment]; the parts are read decoded.
	/// </summary>
	public class Uri {
		readonly string text, head, authority, path, query, fragment;

		Uri(string text) {
			this.text = text;
			head = Cut(Cut(text, '#', out fragment), '?', out query);
			var rest = head;
			int colon = rest.IndexOf(':'), slash = rest.IndexOf('/');
			if (colon > 0 && (slash < 0 || colon < slash)) {
				rest = rest.Substring(colon + 1);
			}
			if (rest.StartsWith("//")) {
				int end = rest.IndexOf('/', 2);
				end = end < 0 ? rest.Length : end;
				authority = rest.Substring(2, end - 2);
				rest = rest.Substring(end);
			}
			path = rest;
		}

		static string Cut(string text, char mark, out string tail) {
			int at = text.IndexOf(mark);
			tail = at < 0 ? null : text.Substring(at + 1);
			return at < 0 ? text : text.Substring(0, at);
		}

		static string Decode(string part) {
			return part == null ? null : System.Uri.UnescapeDataString(part);
		}

		public static Uri Parse(string uriString) {
			return new Uri(uriString);
		}

		/// <summary>
		/// Returned still encoded, whereas Android's Authority is decoded.
		/// </summary>
		public string Authority { get { return authority; } }

		public string Path { get { return Decode(path); } }

		public string Query { get { return Decode(query); } }

		public string Fragment { get { return Decode(fragment); } }

		public IList<string> PathSegments { get { return path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Decode).ToList(); } }

		public string LastPathSegment { get { return PathSegments.LastOrDefault(); } }

		public Builder BuildUpon() {
			return new Builder(this);
		}

		public override string ToString() {
			return text;
		}

		public class Builder {
			readonly Uri uri;
			string query;

			internal Builder(Uri uri) {
				this.uri = uri;
				query = uri.query;
			}

			public Builder AppendQueryParameter(string key, string value) {
				query = (query == null ? "" : query + "&") + System.Uri.EscapeDataString(key) + "=" + System.Uri.EscapeDataString(value);
				return this;
			}

			public Uri Build() {
				return new Uri(uri.head + "?" + query + (uri.fragment == null ? "" : "#" + uri.fragment));
			}
		}
	}
}
