// Stand-in for Android.Webkit (not the real platform; no page is rendered): a web view that reads
// pages from the app's assets, keeps its history, tells its clients of each page, and keeps the
// scripts it is sent without running them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Android.Content;
using Android.Util;
using Android.Views;
using StandIn;

namespace Android.Webkit {
	public class WebSettings {
		public bool JavaScriptEnabled { get; set; }
		public bool BuiltInZoomControls { get; set; }
		public bool UseWideViewPort { get; set; }
		public bool LoadWithOverviewMode { get; set; }

		public void SetSupportZoom(bool support) {
		}
	}

	public class WebViewClient {
		public virtual void OnPageFinished(WebView view, string url) {
		}

		public virtual bool ShouldOverrideUrlLoading(WebView view, string url) {
			return false;
		}
	}

	public class WebChromeClient {
		public virtual void OnReceivedTitle(WebView view, string title) {
		}
	}

	public class WebView : View {
		const string AssetPrefix = "/android_asset/";

		readonly List<Tuple<string, string>> history = new List<Tuple<string, string>>();
		WebViewClient client = new WebViewClient();
		WebChromeClient chromeClient = new WebChromeClient();
		string html;

		public WebView(Context context, IAttributeSet attrs) : base(context) {
		}

		public WebView(Context context, IAttributeSet attrs, int defStyle) : base(context) {
		}

		public WebSettings Settings { get; } = new WebSettings();
		public ScrollbarStyles ScrollBarStyle { get; set; }
		public string Url { get; private set; }
		public string Title { get; private set; }
		public List<string> Scripts { get; } = new List<string>();

		public void SetWebViewClient(WebViewClient client) {
			this.client = client;
		}

		public void SetWebChromeClient(WebChromeClient client) {
			chromeClient = client;
		}

		/// <summary>
		/// javascript: URLs are kept, not run; file:///android_asset/ pages are read from the assets.
		/// </summary>
		public void LoadUrl(string url) {
			if (url.StartsWith("javascript:")) {
				Scripts.Add(url);
				return;
			}
			var path = Android.Net.Uri.Parse(url).Path ?? "";
			var file = url.StartsWith("file:") && path.StartsWith(AssetPrefix) ? Device.Current.Asset(path.Substring(AssetPrefix.Length)) : null;
			Show(url, file != null && File.Exists(file) ? (Regex.IsMatch(file, "\\.html?$") ? File.ReadAllText(file) : "") : null, true);
		}

		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) {
			Show(baseUrl, data, true);
		}

		void Show(string url, string html, bool keep) {
			if (keep) {
				history.Add(Tuple.Create(url, html));
			}
			Url = url;
			this.html = html;
			Scripts.Clear();
			var title = Regex.Match(html ?? "", "<title>(.*?)</title>", RegexOptions.Singleline);
			Title = title.Success ? title.Groups[1].Value.Trim() : null;
			chromeClient.OnReceivedTitle(this, Title);
			client.OnPageFinished(this, url);
		}

		public bool CanGoBack() {
			return history.Count > 1;
		}

		public void GoBack() {
			history.RemoveAt(history.Count - 1);
			Show(history.Last().Item1, history.Last().Item2, false);
		}

		/// <summary>
		/// The user follows a link: it is resolved against the page and loads only where the
		/// client does not take it.
		/// </summary>
		internal void Follow(string href) {
			var url = Regex.IsMatch(href, "^[a-zA-Z][a-zA-Z0-9+.-]*:") ? href : new Uri(new Uri(Url), href).ToString();
			if (!client.ShouldOverrideUrlLoading(this, url)) {
				LoadUrl(url);
			}
		}

		internal override void Describe(List<string> lines) {
			lines.Add("page: " + Url + (html == null ? " (not found)" : ""));
			lines.Add("title: " + Title);
			var links = Regex.Matches(html ?? "", "href=\"([^\"]*)\"").Select(link => link.Groups[1].Value).ToList();
			if (links.Count > 0) {
				lines.Add("links: " + string.Join(", ", links));
			}
			lines.AddRange(Scripts.Select(script => "script: " + script));
		}
	}
}
