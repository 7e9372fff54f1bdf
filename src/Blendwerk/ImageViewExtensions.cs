/*
 * Extension methods that set an ImageView's picture from a file in the app's assets, optionally
 * scaled. Each public overload checks its arguments and then decodes the asset stream into a
 * Drawable. The sized overloads convert density-independent sizes to physical pixels and scale the
 * decoded bitmap to that size.
 */
#region Using Directives

using System;

using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.Views;

#endregion

namespace Blendwerk {

	public static class ImageViewExtensions {

		static Drawable GetDrawableFromAsset(Context context, string assetFileName) {
			// Decoding finishes inside the using block, before the stream is closed.
			using(var stream = context.Assets.Open(assetFileName, Access.Streaming)) {
				return Drawable.CreateFromStream(stream, null);
			}
		}

		static void CheckSelfAndFileName(ImageView self, string assetFileName) {
			if (self == null) {
				throw new ArgumentNullException("self");
			}
			if (assetFileName == null) {
				throw new ArgumentNullException("assetFileName");
			}
			// A whitespace-only name raises ArgumentException, while null raises
			// ArgumentNullException.
			if (string.IsNullOrWhiteSpace(assetFileName)) {
				throw new ArgumentException("Cannot be empty", "assetFileName");
			}
		}

		public static void SetImageFromAsset(this ImageView self, string assetFileName) {
			CheckSelfAndFileName(self, assetFileName);

			var image = ImageViewExtensions.GetDrawableFromAsset(self.Context, assetFileName);
			self.SetImageDrawable(image);
		}

		public static void SetImageFromAsset(this ImageView self, string assetFileName, int size) {
			CheckSelfAndFileName(self, assetFileName);

			SetImageFromAsset(self, assetFileName, size, size);
		}

		public static void SetImageFromAsset(this ImageView self, string assetFileName, int width, int height) {
			CheckSelfAndFileName(self, assetFileName);

			var density = self.Context.Resources.DisplayMetrics.Density;
			// At density 2.0, a request of 100 by 140 becomes 200 by 280 pixels. The cast drops
			// any fraction.
			width = (int)(density * width);
			height = (int)(density * height);

			var image = ImageViewExtensions.GetDrawableFromAsset(self.Context, assetFileName);

			// The cast assumes the asset decodes to a bitmap-backed drawable.
			Bitmap bitmap = ((BitmapDrawable)image).Bitmap;

			// Passing true turns on filtering while scaling.
			image = new BitmapDrawable(self.Context.Resources, Bitmap.CreateScaledBitmap(bitmap, width, height, true));

			self.SetImageDrawable(image);
		}

	}

}
