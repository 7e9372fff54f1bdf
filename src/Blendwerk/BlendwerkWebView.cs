/*
 * WebView subclass that loads bundled asset pages, replaces an element's HTML and runs script, the
 * last two by loading javascript: URLs. An asset URL with a query or fragment is read from the
 * asset store and loaded as HTML data, with the URL as its base.
 */
#region Using Directives
using System;
using System.IO;

using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Telephony;
using Android.Util;
using Android.Webkit;
#endregion

namespace Blendwerk {
	public class BlendwerkWebView : WebView {
		private const string AssetPathPrefix = "/android_asset/";

		public BlendwerkWebView(Context context, IAttributeSet attrs) : base(context, attrs) {
		}

		public BlendwerkWebView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) {
		}

		public void LoadAsset(string url) {
			var uri = Android.Net.Uri.Parse(url);
			// A URL with neither a query nor a fragment is loaded directly.
			if (string.IsNullOrEmpty(uri.Fragment) && string.IsNullOrEmpty(uri.Query)) {
				LoadUrl(url);
				return;
			}

			string path = null;
			var urlPath = uri.Path;
			if (urlPath != null && urlPath.StartsWith(AssetPathPrefix)) {
				path = urlPath.Substring(AssetPathPrefix.Length);
			} else {
				return;
			}
			using (var stream = Context.Assets.Open(path))
			using (var reader = new StreamReader(stream)) {
				string html = reader.ReadToEnd();

				// The stamp value changes with each load, so the base URL differs every time.
				uri = uri.BuildUpon().AppendQueryParameter("stamp", Environment.TickCount.ToString() /* prevents caching */).Build();

				LoadDataWithBaseURL(uri.ToString(), html, "text/html", "utf-8", null);
				return;
			}
		}

		public void SetInnerHtml(string id, string text) {
			if (string.IsNullOrWhiteSpace(id)) {
				return;
			}
			// The text is placed between single quotes inside the script.
			LoadUrl(string.Format("javascript:(function(){{var elem = document.getElementById('{0}'); if (elem) elem.innerHTML = '{1}';}})();", id, text));
		}

		public void ExecuteJavascript(string text) {
			LoadUrl(string.Format("javascript:{0};", text));
		}

		public static string GetPathFromAssetUrl(string url) {
			var uri = Android.Net.Uri.Parse(url);
			var urlPath = uri.Path ?? string.Empty;
			if (urlPath.StartsWith(AssetPathPrefix)) {
				return urlPath.Substring(AssetPathPrefix.Length);
			}
			return null;
		}
	}
}
