/*
 * Serves glossary entries to Android search as a read-only content provider. Query matches the URI
 * to a code: the collection URI lists every entry, a numeric item URI returns one entry by index,
 * and any other URI uses its last path segment as a lowercase filter. Each result row carries an
 * id, title, intro and Src in search suggestion columns, and the Src becomes the suggestion's
 * intent data, which LexPageActivity loads. Filtering works through the shared current data
 * source, whose filtered items are then read back.
 */
using System;
using System.Linq;

using Android.Content;
using Android.Database;
using Android.Net;

using Uri = Android.Net.Uri;

namespace CyroTec.UI
{
    [ContentProvider(new string[] { "cyrotec.glossar.search" })]
    public class LexContentProvider : ContentProvider
    {
        // Built from the app's package name plus ".search" when the class is first used.
        public static readonly string ProviderName;
        public static readonly Uri ContentUri;
        private static readonly UriMatcher matcher;


        static LexContentProvider()
        {
            ProviderName = Android.App.Application.Context.PackageName + ".search";
            ContentUri = Uri.Parse("content://" + ProviderName + "/" + "lex");
            matcher = new UriMatcher(UriMatcher.NoMatch);
            // Code 1 matches the "lex" collection; code 2 matches "lex/<number>".
            matcher.AddURI(ProviderName, "lex", 1);
            matcher.AddURI(ProviderName, "lex/#", 2);

            Console.WriteLine(ProviderName);
        }


        public override bool OnCreate()
        {
            return true;
        }

        // Insert, Update and Delete all throw NotSupportedException; the provider is query-only.
        public override int Delete(Uri uri, string selection, string[] selectionArgs)
        {
            throw new NotSupportedException();
        }

        public override Uri Insert(Uri uri, ContentValues values)
        {
            throw new NotSupportedException();
        }

        public override int Update(Uri uri, ContentValues values, string selection, string[] selectionArgs)
        {
            throw new NotSupportedException();
        }

        // Any URI other than the two matched forms throws ArgumentException.
        public override string GetType(Uri uri)
        {
            switch (matcher.Match(uri))
            {
                case 1:
                    return "vnd.android.cursor.dir/lex/" + ProviderName;

                case 2:
                    return "vnd.android.cursor.item/lex/" + ProviderName;

                default:
                    throw new ArgumentException("unsupported uri " + uri, "uri");
            }
        }

        public override ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            int rowId = -1;
            string filter = null;
            // Exactly one of rowId and filter ends up set; the other keeps its sentinel (-1 or
            // null).
            switch (matcher.Match(uri))
            {
                case 1:
                    filter = string.Empty;  // query all
                    break;

                case 2:
                    // The second segment is the number after "lex", e.g. ".../lex/5" gives row 5.
                    rowId = Convert.ToInt32(uri.PathSegments.ElementAt(1)); // query single row
                    break;

                default:    // query with filter
                    // Any unmatched URI is treated as a search; e.g. a last segment "Eis" gives
                    // the filter "eis".
                    filter = uri.LastPathSegment.ToLower();
                    break;
            }

            MatrixCursor cursor = CreateCursor();
            if (rowId >= 0)
            {
                // query single row
                LexEntry e = DataModel.CurrentDataSource.Items[rowId];
                cursor.NewRow()
                    .Add(rowId)
                    .Add(e.Title)
                    .Add(e.Intro)
                    .Add(e.Src);
            }
            else if (filter != null)
            {
                // Filter changes the shared data source's state, and FilteredItems is read right
                // after it.
                DataModel.CurrentDataSource.Filter(filter);
                int id = 0;
                foreach (LexEntry e in DataModel.CurrentDataSource.FilteredItems)
                {
                    cursor.NewRow()
                        .Add(id++)
                        .Add(e.Title)
                        .Add(e.Intro)
                        .Add(e.Src);
                }
            }
            return cursor;
        }

        private MatrixCursor CreateCursor()
        {
            // Search suggestions need the _ID column; the two text columns become the suggestion's
            // lines and the intent-data column carries Src to the opened activity.
            return new MatrixCursor(new string[] { "_ID", // must include this column
                Android.App.SearchManager.SuggestColumnText1, //(android.R.id.text1)
                Android.App.SearchManager.SuggestColumnText2, // (android.R.id.text2)
                Android.App.SearchManager.SuggestColumnIntentDataId});
        }
    }
}
