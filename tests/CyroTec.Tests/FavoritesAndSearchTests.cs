using Android.App;
using Android.Content;
using CyroTec.UI;
using Xunit;

using Uri = Android.Net.Uri;

namespace CyroTec.Tests
{
    public class FavoritesAndSearchTests
    {
        [Fact]
        public void FavouriteIsKeptListedAndRemoved()
        {
            var device = App.Start();
            // Opens the glossary, its first volume and that volume's entry 1 (Atom), marks it as a
            // favourite and leaves the page.
            device.Run("tap 0", "tap 0", "tap 1", "click menu_favorites", "back");
            // Reopening the same entry shows that the mark was kept.
            Assert.Contains("[x] Favorit", device.Do("tap 1"));
            string screen = device.Run("back", "back", "back");
            // Three steps back reach Home, whose Favoriten row is now enabled and counts one
            // entry.
            Assert.Contains("1: [menu_icon_favorites] | Favoriten | 1 Eintrag\n", screen);
            // Favoriten joins the options menu once a favourite exists.
            Assert.Contains("Favoriten (menu_favorites)", device.Do("menu"));

            screen = device.Do("tap 1");
            Assert.Contains("== FavoritesListActivity: Favoriten ==", screen);
            Assert.Contains("0: Atom | Kleinster Baustein", screen);
            // Holding row 0 opens a context menu whose single item is Entfernen.
            Assert.EndsWith("context menu: Entfernen (menu_remove)", device.Do("hold 0"));
            device.Do("menu menu_remove");
            // Removing the last favourite leaves the list for Home, where the row is disabled
            // again.
            Assert.IsType<HomeActivity>(device.Top);
            Assert.Contains("Favoriten (disabled)", device.Screen());
        }

        [Fact]
        public void FavouritesLastAcrossStartsWithoutStaleEntries()
        {
            // Both starts share this folder, so the second start reads back the favourites saved
            // by the first.
            string data = App.NewDataFolder();
            var device = App.Start(data);
            // Marks Atom from the first volume and Welle from the second as favourites.
            device.Run("tap 0", "tap 0", "tap 1", "click menu_favorites", "back", "back", "tap 1", "tap 1", "click menu_favorites");
            // Adds a third slot pointing at weg.html and raises Count to 3; after the restart only
            // the two real favourites are counted.
            Application.Context.GetSharedPreferences("Favorites", FileCreationMode.Private).Edit().PutString("Slot2", "weg.html").PutInt("Count", 3).Commit();

            device = App.Start(data);
            Assert.Contains("Favoriten | 2 Einträge", device.Screen());
            // Unmarking Atom from the favourites list leaves Welle as row 0.
            device.Run("tap 1", "tap 0", "click menu_favorites", "back");
            Assert.Contains("0: Welle | ", device.Screen());
            // Unmarking the last favourite sends the app back to Home.
            device.Run("tap 0", "click menu_favorites", "back");
            Assert.IsType<HomeActivity>(device.Top);
        }

        [Fact]
        public void FavouritesAddOnceAndCountAfterRemoval()
        {
            App.Start();
            // Works on the model alone; DataSources[2] is the Gesamt volume.
            FavoritesDataSource favorites = DataModel.Favorites;
            LexDataSource all = DataModel.DataSources[2];
            favorites.Add(all.Items[0]);
            // A second Add of the same item is ignored, and removing an item that is not a
            // favourite leaves the count at 1.
            favorites.Add(all.Items[0]);
            Assert.Equal(1, favorites.Count);
            favorites.Remove(all.Items[1]);
            Assert.Equal(1, favorites.Count);
            favorites.Add(all.Items[1]);
            // After adding Items[1] and removing Items[0], the remaining favourite moves up to
            // index 0.
            favorites.Remove(all.Items[0]);
            Assert.Same(all.Items[1], favorites[0]);
            Assert.Equal(1, favorites.Count);
            // Right after the start the current volume is the first one, though no screen opened
            // it, and Favorites keeps returning the same instance.
            Assert.Equal("Einführungsphase", DataModel.CurrentDataSource.Name);
            Assert.Same(favorites, DataModel.Favorites);
        }

        [Fact]
        public void SearchSuggestsEntriesAndOpensThePickedOne()
        {
            var device = App.Start();
            // Opens the first volume and starts the search from its options menu.
            device.Run("tap 0", "tap 0", "menu", "menu menu_search");
            string screen = device.Do("search A");
            // Typing A lists the matching entries as suggestions, each title followed by its short
            // text.
            Assert.Contains("search (Begriff suchen): A\n  0: Aggregatzustand - Zustand", screen);
            Assert.EndsWith("  1: Atom - Kleinster Baustein eines chemischen Elements.", screen);
            // Picking suggestion 1 opens Atom's page, which is not yet a favourite in this fresh
            // data folder.
            screen = device.Do("pick 1");
            Assert.Contains("== LexPageActivity: Atom ==", screen);
            Assert.Contains("[ ] Favorit", screen);

            // After going back to the list and a rotation, the options menu holds only Info.
            device.Run("back", "rotate");
            Assert.EndsWith("menu: Info (menu_info)", device.Do("menu"));
        }

        [Fact]
        public void FilterMatchesTheStartBelowThreeLettersElseAnywhere()
        {
            App.Start();
            LexDataSource volume = DataModel.DataSources[0];
            // Volume 0 has no title that starts with la, though elektrische Ladung contains it:
            // below three letters only the start of a title counts.
            volume.Filter("la");
            Assert.Empty(volume.FilteredItems);
            // With three letters the match may be anywhere and ignores case, so LAD finds
            // elektrische Ladung.
            volume.Filter("LAD");
            Assert.Equal("elektrische Ladung", Assert.Single(volume.FilteredItems).Title);
            // aT, again two letters, matches the start of Atom regardless of case but not
            // Aggregatzustand.
            volume.Filter("aT");
            Assert.Equal("Atom", Assert.Single(volume.FilteredItems).Title);
        }

        [Fact]
        public void ProviderAnswersAllRowsOrOneOfTheCurrentVolume()
        {
            App.Start();
            // The provider answers from the current volume, set here to the second one, which has
            // two entries.
            DataModel.CurrentDataSource = DataModel.DataSources[1];
            var provider = new LexContentProvider();
            Assert.Equal(2, provider.Query(LexContentProvider.ContentUri, null, null, null, null).Count);
            // Appending /1 to the content URI selects row 1 alone; column 1 holds the title and
            // column 3 the page file.
            var row = provider.Query(Uri.Parse(LexContentProvider.ContentUri + "/1"), null, null, null, null);
            Assert.True(row.MoveToPosition(0));
            Assert.Equal("Welle", row.GetString(1));
            Assert.Equal("welle.html", row.GetString(3));
            Assert.Equal(1, row.Count);
        }
    }
}
