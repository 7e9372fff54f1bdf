// Stand-in for an Android device (not the real platform): it starts the app's launcher activity,
// keeps the activity stack and its lifecycle, reads the app's resources, assets and manifest from
// beside the app as Android reads an APK, runs the main looper's queue on its own clock, takes
// typed taps and prints each screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Database;
using Android.Media;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace StandIn {
	public class Device {
		const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

		readonly Assembly app;
		readonly string root = AppContext.BaseDirectory;
		readonly Dictionary<int, string> names = new Dictionary<int, string>();
		readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		readonly Dictionary<string, string> values = new Dictionary<string, string>();
		readonly XElement manifest;
		readonly Queue<Intent> starts = new Queue<Intent>();
		readonly List<Tuple<long, long, Action>> looper = new List<Tuple<long, long, Action>>();
		readonly StringBuilder log = new StringBuilder();
		long posted;
		Menu menu;
		bool contextMenu;
		Type searchable;
		ContentProvider provider;
		string authority, hint, query;
		ICursor suggestions;

		internal MediaController Controller;
		internal MediaPlayer Player;

		public Device(Assembly app) {
			Current = this;
			this.app = app;
			foreach (var kind in app.GetTypes().First(type => type.Name == "Resource").GetNestedTypes()) {
				foreach (var field in kind.GetFields().Where(field => field.IsLiteral)) {
					names[(int)field.GetValue(null)] = field.Name;
					ids[kind.Name.ToLowerInvariant() + "/" + field.Name] = (int)field.GetValue(null);
				}
			}
			// Only Resources/values is read, so qualified folders such as values-land never apply,
			// whatever the orientation, unlike Android.
			foreach (var file in Directory.GetFiles(Path.Combine(root, "Resources", "values"), "*.xml")) {
				foreach (var value in XDocument.Load(file).Root.Elements()) {
					values[value.Name.LocalName + "/" + (string)value.Attribute("name")] = value.Value;
				}
			}
			manifest = XDocument.Load(Path.Combine(root, "Properties", "AndroidManifest.xml")).Root;
			Application.Context = new Context();
		}

		public static Device Current { get; private set; }

		public List<Activity> Stack { get; } = new List<Activity>();
		public Activity Top { get { return Stack.LastOrDefault(); } }
		public long Clock { get; private set; }
		public bool Landscape { get; private set; }
		internal Resources Resources { get; } = new Resources();
		MediaController ControllerOnScreen { get { return Controller != null && Controller.Context == Top ? Controller : null; } }

		/// <summary>
		/// Runs the app on the console: one command a line, the screen after each.
		/// </summary>
		public static void Run(Assembly app) {
			var device = new Device(app);
			Console.WriteLine(device.Launch());
			string line;
			while (device.Top != null && (line = Console.ReadLine()) != null && line.Trim() != "quit") {
				Console.WriteLine(device.Do(line));
			}
		}

		public string Launch() {
			StartActivity(new Intent(Application.Context, app.GetTypes().First(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
			return Do("");
		}

		public string Do(string command) {
			var words = command.Trim().Split(' ', 2);
			var argument = words.Length > 1 ? words[1] : null;
			var shown = menu;
			menu = null;
			switch (words[0]) {
				case "": break;
				case "tap": Find<ListView>().Tap(int.Parse(argument)); break;
				case "hold": Hold(int.Parse(argument)); break;
				case "menu": if (argument == null) OpenMenu(); else Choose(shown, argument); break;
				case "click": Top.FindViewById<View>(Id(argument)).PerformClick(); break;
				case "link": Find<WebView>().Follow(argument); break;
				case "touch": Touch(0); break;
				case "play": case "pause": if (ControllerOnScreen != null) ControllerOnScreen.Play(words[0] == "play"); break;
				case "section": Find<ListView>().ScrollToSection(int.Parse(argument)); break;
				case "search": Search(argument); break;
				case "pick": Pick(int.Parse(argument)); break;
				case "back": if (shown == null) Back(); break;
				// Only the flag flips. The top activity is never destroyed and recreated, whatever
				// its ConfigurationChanges say, while Android recreates it on rotation unless
				// Orientation is declared.
				case "rotate": Landscape = !Landscape; break;
				case "wait": Wait(long.Parse(argument)); break;
				default: log.AppendLine("unknown command: " + command); break;
			}
			Settle();
			return Screen();
		}

		T Find<T>() where T : View {
			return Top.ContentView.Descendants().OfType<T>().First();
		}

		public string Screen() {
			var lines = new List<string>();
			if (Top == null) {
				lines.Add("(the app has closed)");
			} else {
				lines.Add(string.Format("== {0}: {1} =={2}", Top.GetType().Name, Top.Title, Landscape ? " (landscape)" : ""));
				if (Top.ContentView != null) {
					Top.ContentView.Describe(lines);
				}
				if (ControllerOnScreen != null) {
					ControllerOnScreen.Describe(lines);
				}
				if (menu != null) {
					lines.Add((contextMenu ? "context menu: " : "menu: ") + menu);
				}
				if (provider != null) {
					lines.Add(string.Format("search ({0}): {1}", hint, query));
					for (int i = 0; suggestions != null && suggestions.MoveToPosition(i); i++) {
						lines.Add(string.Format("  {0}: {1} - {2}", i, suggestions.GetString(suggestions.GetColumnIndex(SearchManager.SuggestColumnText1)), suggestions.GetString(suggestions.GetColumnIndex(SearchManager.SuggestColumnText2))));
					}
				}
			}
			var screen = log + string.Join(Environment.NewLine, lines);
			log.Clear();
			return screen;
		}

		// The activity stack

		internal void StartActivity(Intent intent) {
			starts.Enqueue(intent);
		}

		void Start(Intent intent) {
			if (intent.Component == null) {
				// The browser is only logged. No activity is pushed, and the app's top activity is
				// neither paused nor stopped, as it would be on Android.
				if (intent.Action == Intent.ActionView && Regex.IsMatch(intent.DataString ?? "", "^https?:")) {
					log.AppendLine("opened in the browser: " + intent.DataString);
					return;
				}
				// Android throws ActivityNotFoundException; this is an InvalidOperationException.
				throw new InvalidOperationException("No activity takes " + intent.Action + " " + intent.DataString);
			}
			var attribute = intent.Component.GetCustomAttribute<ActivityAttribute>() ?? new ActivityAttribute();
			if (attribute.Theme != null && !values.ContainsKey("style/" + attribute.Theme.Substring("@style/".Length))) {
				throw new FileNotFoundException("No style " + attribute.Theme + " in Resources/values");
			}
			var previous = Top;
			if (previous != null) {
				previous.OnPause();
			}
			var activity = (Activity)Activator.CreateInstance(intent.Component);
			Stack.Add(activity);
			activity.Create(intent, attribute.Label);
			if (activity.IsFinishing) {
				Stack.Remove(activity);
				if (previous != null) {
					previous.OnResume();
				}
				return;
			}
			activity.OnStart();
			activity.OnTitleChanged(new Java.Lang.String(activity.Title ?? ""), default(Android.Graphics.Color));
			activity.OnResume();
			if (previous != null) {
				previous.OnStop();
				if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) {
					Stack.Remove(previous);
				}
			}
		}

		void Close(Activity activity) {
			var wasTop = activity == Top;
			Stack.Remove(activity);
			if (wasTop) {
				activity.OnPause();
				if (Top != null) {
					Top.OnRestart();
					Top.OnStart();
					Top.OnResume();
				}
				activity.OnStop();
			}
		}

		/// <summary>
		/// Carries out what the app asked for: starts, finishes, and the looper's due messages.
		/// </summary>
		void Settle() {
			while (true) {
				var finishing = Stack.FirstOrDefault(activity => activity.IsFinishing);
				if (starts.Count > 0) {
					Start(starts.Dequeue());
				} else if (finishing != null) {
					Close(finishing);
				} else if (!RunDue(Clock)) {
					return;
				}
			}
		}

		void Back() {
			if (provider != null) {
				provider = null;
			} else {
				Top.OnKeyDown(Keycode.Back, new KeyEvent());
			}
		}

		// The main looper, on its own clock

		internal void Post(Action action, long delay) {
			looper.Add(Tuple.Create(Clock + delay, posted++, action));
		}

		internal void Unpost(Action action) {
			looper.RemoveAll(message => message.Item3 == action);
		}

		bool RunDue(long until) {
			var next = looper.Where(message => message.Item1 <= until).OrderBy(message => message.Item1).ThenBy(message => message.Item2).FirstOrDefault();
			if (next == null) {
				return false;
			}
			looper.Remove(next);
			Clock = Math.Max(Clock, next.Item1);
			next.Item3();
			return true;
		}

		public void Wait(long milliseconds) {
			var end = Clock + milliseconds;
			do {
				Settle();
			} while (RunDue(end));
			Clock = end;
		}

		// Menus, touches and the search

		void OpenMenu() {
			var options = new Menu();
			contextMenu = false;
			if (Top.OnCreateOptionsMenu(options) && Top.OnMenuOpened(0, options)) {
				menu = options;
			}
		}

		void Hold(int position) {
			var held = new Menu();
			var info = new AdapterView.AdapterContextMenuInfo(position);
			if (Find<ListView>().RaiseContextMenuCreated(held, info)) {
				held.Items.ForEach(item => item.MenuInfo = info);
				menu = held;
				contextMenu = true;
			}
		}

		void Choose(Menu shown, string name) {
			var item = shown.Items.First(candidate => candidate.Visible && Name(candidate.ItemId) == name);
			if (contextMenu) {
				Top.OnContextItemSelected(item);
			} else {
				Top.OnOptionsItemSelected(item);
			}
		}

		/// <summary>
		/// A tap on the web view; a distance makes it a drag.
		/// </summary>
		public void Touch(float distance) {
			var view = Find<WebView>();
			view.RaiseTouch(new MotionEvent(MotionEventActions.Down, 100, 100));
			view.RaiseTouch(new MotionEvent(MotionEventActions.Up, 100 + distance, 100));
		}

		/// <summary>
		/// default_searchable names the searchable activity, its searchable meta-data the xml
		/// resource, and that resource's searchSuggestAuthority the content provider.
		/// </summary>
		internal bool OpenSearch(Activity from) {
			var name = from.GetType().GetCustomAttributes<MetaDataAttribute>().FirstOrDefault(data => data.Name == "android.app.default_searchable")?.Value;
			if (name == null) {
				return false;
			}
			searchable = app.GetTypes().First(type => type.GetCustomAttribute<ActivityAttribute>()?.Name == name);
			var xml = searchable.GetCustomAttributes<MetaDataAttribute>().First(data => data.Name == "android.app.searchable").Resource;
			var config = XDocument.Load(ResourceFile("xml", ids["xml/" + xml.Substring("@xml/".Length)], ".xml")).Root;
			authority = Attribute(config, "searchSuggestAuthority");
			hint = Resolve(Attribute(config, "hint"));
			var type = app.GetTypes().First(candidate => candidate.GetCustomAttribute<ContentProviderAttribute>()?.Authorities.Contains(authority) == true);
			provider = (ContentProvider)Activator.CreateInstance(type);
			provider.OnCreate();
			query = null;
			suggestions = null;
			return true;
		}

		void Search(string text) {
			query = text;
			// The text goes both at the end of the path and in selectionArgs, with a null
			// selection. Android puts it in only one of the two, depending on whether
			// searchSuggestSelection is set, and passes that selection.
			suggestions = provider.Query(Android.Net.Uri.Parse("content://" + authority + "/search_suggest_query/" + Uri.EscapeDataString(text)), null, null, new[] { text }, null);
		}

		void Pick(int position) {
			suggestions.MoveToPosition(position);
			var data = suggestions.GetString(suggestions.GetColumnIndex(SearchManager.SuggestColumnIntentDataId));
			provider = null;
			// The data URI is the id column alone, always with the SEARCH action. Android appends
			// that id to the suggestion's intent data, and it takes the action from
			// searchSuggestIntentAction when that is given.
			StartActivity(new Intent(Intent.ActionSearch, Android.Net.Uri.Parse(data)) { Component = searchable });
		}

		// The app's files

		public static string Attribute(XElement element, string name) {
			return (string)element.Attribute(XName.Get(name, AndroidNamespace));
		}

		public string Name(int id) {
			return names[id];
		}

		public int Id(string name) {
			return ids["id/" + name.Substring(name.IndexOf('/') + 1)];
		}

		public string Resolve(string text) {
			return text != null && text.StartsWith("@string/") ? values[text.Substring(1)] : text;
		}

		public string Value(string type, int id) {
			return values[type + "/" + Name(id)];
		}

		public string ResourceFile(string folder, int id, string extension) {
			var path = Path.Combine(root, "Resources", folder, Name(id) + extension);
			if (!File.Exists(path)) {
				throw new FileNotFoundException("No resource " + folder + "/" + Name(id) + extension, path);
			}
			return path;
		}

		public string Manifest(string name) {
			return name == "package" ? (string)manifest.Attribute("package") : Attribute(manifest, name);
		}

		public string Asset(string name) {
			return Path.Combine(root, "Assets", name);
		}

		public string AssetName(string path) {
			return Path.GetRelativePath(Path.Combine(root, "Assets"), path).Replace('\\', '/');
		}

		public Type FindType(string name) {
			return AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(name)).First(type => type != null);
		}
	}
}
