using Android.Content;
using CyroTec.UI;
using Xunit;

namespace CyroTec.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void StartShowsHomeWithItsModules()
        {
            var device = App.Start();
            string screen = device.Screen();
            // A fresh start leaves only Home on the stack.
            Assert.IsType<HomeActivity>(Assert.Single(device.Stack));
            Assert.Contains("== HomeActivity: Start ==", screen);
            Assert.Contains("0: [menu_icon_lex] | Glossar\n", screen);
            // With no favourites yet the Favoriten row is disabled, so tapping it keeps Home on
            // top.
            Assert.Contains("1: [menu_icon_favorites] | Favoriten (disabled)\n", screen);
            Assert.Contains("2: [menu_icon_info] | Info", screen);
            device.Do("tap 1");
            Assert.IsType<HomeActivity>(device.Top);
        }

        [Fact]
        public void OptionsMenuHidesItemsAndHomeButtonFollowsDepth()
        {
            var device = App.Start();
            // Home's menu offers Glossar and Info, and the glossary's own menu drops Glossar.
            Assert.EndsWith("menu: Glossar (menu_lex), Info (menu_info)", device.Do("menu"));
            device.Do("menu menu_lex");
            Assert.EndsWith("menu: Info (menu_info)", device.Do("menu"));
            // With the glossary directly above Home, the home button leaves a stack holding only
            // Home.
            device.Do("click ActionBarHomeButton");
            Assert.IsType<HomeActivity>(Assert.Single(device.Stack));

            // Home, then Info, then the glossary opened from Info's menu.
            device.Run("menu", "menu menu_info", "menu", "menu menu_lex");
            Assert.IsType<LexChooserActivity>(device.Top);
            // Here the home button puts Home on top without clearing the stack, giving four
            // activities: Home, Info, glossary, Home.
            device.Do("click ActionBarHomeButton");
            Assert.IsType<HomeActivity>(device.Top);
            Assert.Equal(4, device.Stack.Count);
        }

        [Fact]
        public void GlossaryListsVolumesInTheirColoursWithCovers()
        {
            string screen = App.Start().Do("tap 0");
            // Each volume row shows its cover with its size and the title in the volume's colour;
            // Gesamt is black.
            Assert.Contains("0: [Data/Cover1.png 150x210] | Einführungsphase (#85B622)", screen);
            Assert.Contains("1: [Data/Cover2.png 150x210] | Qualifikationsphase (#FBB912)", screen);
            Assert.Contains("2: [Data/Cover3.png 150x210] | Gesamt (#000000)", screen);
        }

        [Fact]
        public void VolumeListsEntriesAndJumpsToSections()
        {
            var device = App.Start();
            string screen = device.Run("tap 0", "tap 2");
            Assert.Contains("== LexListActivity: Gesamt ==", screen);
            Assert.Contains("0: Aggregatzustand (#000000) | Zustand eines Stoffes", screen);
            Assert.Contains("1: Atom (#C02020) | Kleinster Baustein", screen);
            // The sections are A, E, K and W at indexes 0 to 3; jumping to section 2 (K) makes row
            // 3, Kernspaltung, the first row shown.
            Assert.Contains("sections: 0 A, 1 E, 2 K, 3 W\n3: Kernspaltung", device.Do("section 2"));
        }

        [Fact]
        public void EntryPageIsTitledAndRefusesSourcesOutsideTheGlossary()
        {
            var device = App.Start();
            string screen = device.Run("tap 0", "tap 0", "tap 2");
            Assert.Contains("== LexPageActivity: Elektrische Ladung ==", screen);
            // The Favorit checkbox sits above the entry's page, which is loaded from the
            // glossary's asset folder.
            Assert.Contains("[ ] Favorit\npage: file:///android_asset/Data/Lex/ladung.html", screen);

            // A src that climbs out of the glossary folder is refused: once the empty command lets
            // the device act, the stack still holds Home, glossary, list and page, and the title
            // is unchanged.
            device.Top.StartActivity(new Intent(device.Top, typeof(LexPageActivity)).PutExtra("src", "media/../../Info/index.html"));
            device.Do("");
            Assert.Equal(4, device.Stack.Count);
            Assert.Equal("Elektrische Ladung", device.Top.Title);
        }

        [Fact]
        public void MediaLinkOpensMediaPageAndHomeButtonClimbsBack()
        {
            var device = App.Start();
            device.Run("tap 0", "tap 0", "tap 1");
            // An rpc link with a number opens that media file of the entry on a page of its own.
            string screen = device.Do("link rpc:0");
            Assert.Contains("== MediaPageActivity: Atom ==", screen);
            Assert.Contains("page: file:///android_asset/Data/Lex/media/atom.png", screen);
            Assert.Contains("== LexPageActivity: Atom ==", device.Do("back"));
            // The home button climbs one level at a time: from the page to the list, then to the
            // glossary and then to Home.
            device.Do("click ActionBarHomeButton");
            Assert.IsType<LexListActivity>(device.Top);
            device.Run("click ActionBarHomeButton", "click ActionBarHomeButton");
            Assert.IsType<HomeActivity>(Assert.Single(device.Stack));
        }

        [Fact]
        public void PageLinksLoadInPlaceGoBackAndGoOut()
        {
            var device = App.Start();
            device.Run("tap 0", "tap 1", "tap 0");
            // A relative link loads in the same activity, so back returns to the previous page,
            // not to the list.
            Assert.Contains("== LexPageActivity: Atom ==", device.Do("link atom.html"));
            Assert.Contains("== LexPageActivity: Kernspaltung ==", device.Do("back"));
            // An absolute web link opens in the browser and does not replace the page.
            Assert.StartsWith("opened in the browser: https://de.wikipedia.org/wiki/Kernspaltung\n", device.Do("link https://de.wikipedia.org/wiki/Kernspaltung"));
            // With Kernspaltung the only page left in the view's history, back leaves the page for
            // the list.
            device.Do("back");
            Assert.IsType<LexListActivity>(device.Top);
        }

        [Fact]
        public void InfoShowsItsPageAndTheVersion()
        {
            var device = App.Start();
            string screen = device.Do("tap 2");
            Assert.Contains("== AboutActivity: Info ==", screen);
            // The app's version is sent to the Info page as a script.
            Assert.Contains("elem.innerHTML = 'Version 1.0.1'", screen);
            // The Info screen's menu leaves out Info itself.
            Assert.EndsWith("menu: Glossar (menu_lex)", device.Do("menu"));
            device.Do("click ActionBarHomeButton");
            Assert.IsType<HomeActivity>(Assert.Single(device.Stack));
        }
    }
}
