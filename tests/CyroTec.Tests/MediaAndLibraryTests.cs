using System;
using System.IO;
using System.Linq;

using Android.Graphics.Drawables;
using Android.Widget;
using Blendwerk;
using CyroTec.UI;
using Xunit;

namespace CyroTec.Tests
{
    public class MediaAndLibraryTests
    {
        [Fact]
        public void AudioLinkPlaysThroughTheControllerAndStopsWhenLeft()
        {
            var device = App.Start();
            // Opens the second volume's entry 1, the Welle page.
            device.Run("tap 0", "tap 1", "tap 1");
            // Following a relative audio link prepares a 5000 ms track and shows the controller.
            Assert.Contains("media controller shown: player prepared, 0 of 5000 ms", device.Do("link media/ton.mp3"));
            device.Do("play");
            // One second of playback moves the position to 1000 ms; after the pause it stays
            // there.
            Assert.Contains("player started, 1000 of 5000 ms", device.Do("wait 1000"));
            device.Do("pause");
            Assert.Contains("player paused, 1000 of 5000 ms", device.Do("wait 500"));
            // A touch leaves the controller shown, and a further touch hides it.
            device.Touch(50);
            Assert.Contains("controller shown", device.Screen());
            Assert.Contains("controller hidden", device.Do("touch"));
            // Leaving the page for the Info screen and coming back resets the player to prepared
            // at 0.
            Assert.Contains("player prepared, 0 of 5000 ms", device.Run("menu", "menu menu_info", "back"));

            device.Run("play", "wait 100");
            // Although the track was playing, an rpc:play link naming the full asset URL loads it
            // again from 0.
            Assert.Contains("controller shown: player prepared, 0 of", device.Do("link rpc:play?url=file:///android_asset/Data/Lex/media/ton.mp3"));
        }

        [Fact]
        public void MissingAudioIsReportedAndThePageStays()
        {
            var device = App.Start();
            device.Run("tap 0", "tap 1", "tap 1");
            // Console output is captured around the link step to read the error the app prints for
            // the missing file.
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            string screen = device.Do("link media/fehlt.mp3");
            Console.SetOut(console);
            Assert.Contains("Could not open Data/Lex/media/fehlt.mp3 due to", output.ToString());
            // The page stays on Welle and no controller appears.
            Assert.Contains("== LexPageActivity: Welle ==\n", screen);
            Assert.DoesNotContain("media controller", screen);
        }

        [Fact]
        public void PlayingPositionGoesToThePageWhileItChanges()
        {
            var device = App.Start();
            device.Run("tap 0", "tap 1", "tap 1");
            ((WebViewActivity)device.Top).EnableMediaPlayerJavaScriptEvents = true;
            string screen = device.Run("link media/ton.mp3", "play", "wait 500", "pause", "wait 1000");
            // 500 ms of playback yields two calls, at 250 and at 500, and the 1000 ms after the
            // pause add none.
            Assert.Equal(new[] { "script: javascript:Player_SetCurrentTime(250);;", "script: javascript:Player_SetCurrentTime(500);;" },
                screen.Split('\n').Where(line => line.StartsWith("script:")));
        }

        [Fact]
        public void AndroidTimerRefusesBadArgumentsRunsAfterTheIntervalAndStopsFromItsCallback()
        {
            var device = App.Start();
            // A negative interval and a null callback are both refused by the constructor.
            Assert.Throws<ArgumentOutOfRangeException>(() => new AndroidTimer(-1, () => { }));
            Assert.Throws<ArgumentNullException>(() => new AndroidTimer(10, null));
            int runs = 0;
            AndroidTimer timer = null;
            timer = new AndroidTimer(100, () => { if (++runs == 3) timer.Stop(); });
            timer.Start();
            // Nothing runs before the full 100 ms have passed; the first run comes at exactly 100.
            device.Wait(99);
            Assert.Equal(0, runs);
            device.Wait(1);
            Assert.Equal(1, runs);
            // A further second would allow ten more runs, but the callback stops the timer at its
            // third, leaving Enabled false.
            device.Wait(1000);
            Assert.Equal(3, runs);
            Assert.False(timer.Enabled);
        }

        [Fact]
        public void WebViewLoadsAssetsAndSendsScripts()
        {
            var device = App.Start();
            var view = new BlendwerkWebView(device.Top, null);
            // An asset URL without a query is loaded unchanged.
            view.LoadAsset("file:///android_asset/Data/Info/index.html");
            Assert.Equal("file:///android_asset/Data/Info/index.html", view.Url);
            view.LoadAsset("file:///android_asset/Data/Lex/atom.html?x=1#top");
            // With a query, a stamp parameter is added after it and before the fragment; the
            // page's title becomes Atom.
            Assert.Matches(@"^file:///android_asset/Data/Lex/atom\.html\?x=1&stamp=-?\d+#top$", view.Url);
            Assert.Equal("Atom", view.Title);
            // A URL outside the assets does not replace the page, so the title stays Atom.
            view.LoadAsset("file:///sdcard/seite.html?x=1");
            Assert.Equal("Atom", view.Title);
            view.ExecuteJavascript("go()");
            // The script is sent as a javascript: URL with a semicolon appended.
            Assert.Equal("javascript:go();", view.Scripts.Last());
        }

        [Fact]
        public void UpperFirstChangesOnlyTheFirstLetter()
        {
            // Only the first character is upper-cased and the rest keep their case; an empty
            // string stays empty.
            Assert.Equal("ABC", "aBC".ToUpperFirst());
            Assert.Equal("Ä", "ä".ToUpperFirst());
            Assert.Equal("", "".ToUpperFirst());
            // The invariant form turns i into I, and null gives null.
            Assert.Equal("Ilk", "ilk".ToUpperFirstInvariant());
            Assert.Null(((string)null).ToUpperFirstInvariant());
        }

        [Fact]
        public void ImageFromAssetKeepsOrScalesItsSizeAndRefusesBlankNames()
        {
            var device = App.Start();
            var image = new ImageView(device.Top);
            image.SetImageFromAsset("Data/Cover1.png");
            // Without a size the bitmap keeps its height of 140; given 20 it is scaled to a height
            // of 30.
            Assert.Equal(140, ((BitmapDrawable)image.Drawable).Bitmap.Height);
            image.SetImageFromAsset("Data/Cover1.png", 20);
            Assert.Equal(30, ((BitmapDrawable)image.Drawable).Bitmap.Height);
            // A null name throws ArgumentNullException, and a blank one throws ArgumentException.
            Assert.Throws<ArgumentNullException>(() => image.SetImageFromAsset(null));
            Assert.Throws<ArgumentException>(() => image.SetImageFromAsset(" ", 20));
        }
    }
}
