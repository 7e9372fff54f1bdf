/*
 * xUnit tests for the UI layer: how a data source groups its entries by initial letter and finds
 * an entry across all sources, how an entry turns its media string into file names, how the list
 * adapter maps positions to sections, and how an rpc: URL is split. Tests that read
 * DataModel.DataSources call App.Start first.
 */
using System.Collections.Generic;
using System.Linq;

using CyroTec.UI;
using Xunit;

namespace CyroTec.Tests
{
    public class RuleTests
    {
        [Fact]
        public void DataSourceGroupsByAlphaAndFindsSourcesAcrossVolumes()
        {
            App.Start();
            LexDataSource all = DataModel.DataSources[2];
            Assert.Equal(new[] { "A", "E", "K", "W" }, all.GroupKeys);
            Assert.Equal(new[] { "Aggregatzustand", "Atom" }, all.Groups[0].Select(e => e.Title));

            LexEntry entry;
            LexDataSource source;
            Assert.True(DataModel.DataSources.FindBySrc("welle.html", out entry, out source));
            Assert.Equal("Qualifikationsphase", source.Name);
            // A miss returns false and also sets the entry to null.
            Assert.False(DataModel.DataSources.FindBySrc("weg.html", out entry, out source));
            Assert.Null(entry);
        }

        [Fact]
        public void EntryMediaTurnsPdfIntoPngAndMayBeNone()
        {
            // The double space yields no empty item, and the .pdf name comes back as .png.
            Assert.Equal(new[] { "a.png", "b.png" }, new LexEntry("T", "I", "t.html", null, "a.pdf  b.png").Media);
            Assert.False(new LexEntry("T", "I", "t.html", null, null).HasMedia);
        }

        [Fact]
        public void SectionForPositionIsTheLastSectionStartingAtOrBeforeIt()
        {
            App.Start();
            var adapter = new LexListAdapter(null, DataModel.DataSources[2]);
            // Positions 0 and 1 are the two A entries, so both map to section 0, and each later
            // section holds one entry.
            Assert.Equal(new[] { 0, 0, 1, 2, 3 }, Enumerable.Range(0, 5).Select(adapter.GetSectionForPosition));
        }

        [Fact]
        public void RpcUrlSplitsIntoCommandAndArguments()
        {
            var probe = new RpcProbe();
            // The "broken" part has no value and is dropped, while the url value keeps its colons
            // and slashes.
            probe.Send("rpc:play?url=file:///android_asset/a.mp3&x=1&broken");
            Assert.Equal("play", probe.Command);
            Assert.Equal(new Dictionary<string, string> { { "url", "file:///android_asset/a.mp3" }, { "x", "1" } }, probe.Args);
            // A URL with no query gives only the command and an empty argument map.
            probe.Send("rpc:0");
            Assert.Equal("0", probe.Command);
            Assert.Empty(probe.Args);
        }

        /// <summary>
        /// Send reaches the protected one-argument OnRpcRequest, and the two-argument override
        /// records what the parser passed on.
        /// </summary>
        class RpcProbe : WebViewActivity
        {
            public string Command;
            public IDictionary<string, string> Args;

            public void Send(string url)
            {
                OnRpcRequest(url);
            }

            protected override void OnRpcRequest(string command, IDictionary<string, string> args)
            {
                Command = command;
                Args = args;
            }
        }
    }
}
