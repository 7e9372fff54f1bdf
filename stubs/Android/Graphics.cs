// Stand-in for Android.Graphics and Android.Media (not the real platform): colours, bitmaps
// that know only their size (read from a PNG's header), and a media player that makes no sound.
using System;
using System.IO;

namespace Android.Graphics {
	public struct Color {
		readonly int argb;

		public Color(int argb) {
			this.argb = argb;
		}

		public Color(int r, int g, int b) : this(unchecked((int)0xFF000000) | r << 16 | g << 8 | b) {
		}

		public static Color Black { get { return new Color(0, 0, 0); } }

		public int ToArgb() {
			return argb;
		}

		public override string ToString() {
			return "#" + (argb & 0xFFFFFF).ToString("X6");
		}
	}

	public class Bitmap {
		readonly string source;

		internal Bitmap(string source, int width, int height) {
			this.source = source;
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) {
			return new Bitmap(src.source, dstWidth, dstHeight);
		}

		public override string ToString() {
			return string.Format("{0} {1}x{2}", source, Width, Height);
		}
	}
}

namespace Android.Graphics.Drawables {
	public class Drawable {
		public static Drawable CreateFromStream(Stream stream, string srcName) {
			var header = new byte[24];
			stream.ReadExactly(header);
			// Width and height are the big-endian words at bytes 16 and 20 of a PNG header.
			// Nothing is decoded, and other formats give meaningless sizes, where Android decodes
			// the image.
			Func<int, int> read = at => header[at] << 24 | header[at + 1] << 16 | header[at + 2] << 8 | header[at + 3];
			var name = srcName ?? StandIn.Device.Current.AssetName((stream as FileStream)?.Name);
			return new BitmapDrawable(null, new Bitmap(name, read(16), read(20)));
		}
	}

	public class BitmapDrawable : Drawable {
		public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap) {
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; private set; }
	}
}

namespace Android.Media {
	public class MediaPlayer {
		internal string State = "idle";
		int position;
		long startedAt;

		public MediaPlayer() {
			StandIn.Device.Current.Player = this;
		}

		public void SetDataSource(string fd, long offset, long length) {
			// No sound is decoded: the length in bytes is taken as 128 kbit/s.
			Duration = (int)(length / 16);
		}

		public int Duration { get; private set; }

		public bool IsPlaying { get { return State == "started" && CurrentPosition < Duration; } }

		public int CurrentPosition {
			get {
				var running = State == "started" ? StandIn.Device.Current.Clock - startedAt : 0;
				return (int)Math.Min(Duration, position + running);
			}
		}

		public void Prepare() {
			State = "prepared";
		}

		/// <summary>
		/// Starts from any state, where Android throws IllegalStateException unless the player is
		/// prepared, paused or completed.
		/// </summary>
		public void Start() {
			State = "started";
			startedAt = StandIn.Device.Current.Clock;
		}

		public void Pause() {
			if (State == "started") {
				position = CurrentPosition;
				State = "paused";
			}
		}

		public void Stop() {
			State = "stopped";
			position = 0;
		}

		public void SeekTo(int msec) {
			position = msec;
			startedAt = StandIn.Device.Current.Clock;
		}
	}
}
