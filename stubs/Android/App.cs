// Stand-in for Android.App (not the real platform): activities whose lifecycle the stand-in's
// device drives, the attributes that register them, and the application context.
using System;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using StandIn;

namespace Android.App {
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute {
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Theme { get; set; }
		public bool NoHistory { get; set; }
		public string Name { get; set; }
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class MetaDataAttribute : Attribute {
		public MetaDataAttribute(string name) {
			Name = name;
		}

		public string Name { get; private set; }
		public string Value { get; set; }
		public string Resource { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class IntentFilterAttribute : Attribute {
		/// <summary>
		/// The actions are dropped, unlike Xamarin.Android's IntentFilterAttribute, which keeps
		/// them in its Actions property.
		/// </summary>
		public IntentFilterAttribute(string[] actions) {
		}
	}

	public static class SearchManager {
		public const string SuggestColumnText1 = "suggest_text_1";
		public const string SuggestColumnText2 = "suggest_text_2";
		public const string SuggestColumnIntentDataId = "suggest_intent_data_id";
	}

	public static class Application {
		public static Context Context { get; internal set; }
	}

	public class Activity : Context {
		string title;
		internal View ContentView;

		public Intent Intent { get; internal set; }

		public bool IsFinishing { get; private set; }

		public string Title {
			get { return title; }
			set {
				title = value;
				OnTitleChanged(new Java.Lang.String(value), default(Color));
			}
		}

		public MenuInflater MenuInflater { get { return new MenuInflater(); } }

		public LayoutInflater LayoutInflater { get { return new LayoutInflater(this); } }

		internal void Create(Intent intent, string label) {
			Intent = intent;
			title = label;
			OnCreate(null);
		}

		protected internal virtual void OnCreate(Bundle savedInstanceState) {
		}

		protected internal virtual void OnStart() {
		}

		protected internal virtual void OnRestart() {
		}

		protected internal virtual void OnResume() {
		}

		protected internal virtual void OnPause() {
		}

		protected internal virtual void OnStop() {
		}

		protected internal virtual void OnTitleChanged(Java.Lang.ICharSequence title, Color color) {
		}

		public void SetContentView(int layoutResID) {
			ContentView = LayoutInflater.Inflate(layoutResID, null);
		}

		public T FindViewById<T>(int id) where T : View {
			return ContentView == null ? null : ContentView.FindViewById<T>(id);
		}

		public void StartActivity(Type type) {
			StartActivity(new Intent(this, type));
		}

		public virtual void StartActivity(Intent intent) {
			Device.Current.StartActivity(intent);
		}

		public void Finish() {
			IsFinishing = true;
		}

		public virtual bool OnCreateOptionsMenu(IMenu menu) {
			return true;
		}

		public virtual bool OnMenuOpened(int featureId, IMenu menu) {
			return true;
		}

		public virtual bool OnOptionsItemSelected(IMenuItem item) {
			return false;
		}

		public virtual bool OnContextItemSelected(IMenuItem item) {
			return false;
		}

		public virtual bool OnSearchRequested() {
			return Device.Current.OpenSearch(this);
		}

		/// <summary>
		/// Returns true for every key, where Android's default gives false for keys it does not
		/// handle; only Back does anything, and it just marks the activity as finishing.
		/// </summary>
		public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) {
			if (keyCode == Keycode.Back) {
				Finish();
			}
			return true;
		}
	}
}
