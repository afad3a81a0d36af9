/*
 * Checks WiDiClient's two comparers, its AdapterId and its image paths, building each client
 * through one helper that varies only the fields a rule reads. The default order is checked
 * through List.Sort and by direct calls that include nulls. The column order is checked by setting
 * the static s_SortColumn and s_direction, then calling ColumnBasedCompare on pairs in both
 * argument orders. Each test that calls ColumnBasedCompare sets both statics itself, so none
 * depends on what an earlier test left there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WiDiApp;
using Xunit;
using State = WiDiApp.WiDiClient.ConnectedState;

namespace WiDiApp.Tests
{
    /// <summary>
    /// The rules the adapter list rests on: its default order, the order of a clicked column and
    /// its direction, the short id taken from the MAC, and the images chosen for each client.
    /// ColumnBasedCompare reads statics, so every test that sets them lives in this one class,
    /// whose tests xunit runs one after another.
    /// </summary>
    public class WiDiClientTests
    {
        /// <summary>
        /// Fixed values fill every constructor argument a test does not vary. The defaults are
        /// signal 50, disconnected and unpaired, so a test names only what its rule compares. Name,
        /// brand, mac and tvid sit among other string arguments, so their position in this call
        /// decides which field each one fills.
        /// </summary>
        private static WiDiClient Client(string name, State state = State.DISCONNECTED, bool paired = false,
            int signal = 50, string mac = "AA:BB:CC:DD:EE:FF", string brand = "", string tvid = "")
        {
            return new WiDiClient(0, state, paired, signal, 0, name, "", brand, "127.0.0.1", mac, "", "", tvid);
        }

        [Fact]
        public void DefaultOrderPutsConnectedThenPairedThenStrongerSignalFirst()
        {
            // The groups are mixed, so a comparer that looked at signal alone would put "unpaired
            // strong" first. The expected order shows that connection outranks pairing, which
            // outranks signal, with the stronger signal first inside a group.
            var list = new List<WiDiClient>
            {
                Client("unpaired strong", signal: 90),
                Client("paired weak", paired: true, signal: 20),
                Client("paired strong", paired: true, signal: 80),
                Client("connected weak", State.CONNECTED, signal: 10),
                Client("unpaired weak", signal: 30),
            };

            // List.Sort is not stable, so this expected order holds only because no two of these
            // clients compare equal.
            list.Sort(WiDiClient.DefaultCompare);

            Assert.Equal(new[] { "connected weak", "paired strong", "paired weak", "unpaired strong", "unpaired weak" },
                list.Select(c => c.AdapterName));
        }

        [Fact]
        public void DefaultOrderTiesTwoConnectedClientsAndPutsNullFirst()
        {
            // Both clients are connected, with signals 10 and 90, yet the test expects 0: among
            // connected clients signal is not compared, unlike the paired and unpaired groups
            // above.
            WiDiClient a = Client("a", State.CONNECTED, signal: 10), b = Client("b", State.CONNECTED, signal: 90);

            Assert.Equal(0, WiDiClient.DefaultCompare(a, b));
            Assert.Equal(0, WiDiClient.DefaultCompare(null, null));
            // Null sorts before any client.
            Assert.True(WiDiClient.DefaultCompare(null, a) < 0);
            Assert.True(WiDiClient.DefaultCompare(a, null) > 0);
        }

        public static IEnumerable<object[]> Columns()
        {
            // Each pair is given in the order the column puts it when ascending.
            yield return new object[] { WiDiClient.SortColumn.PAIRED_STATE, Client("x", paired: true), Client("y") };
            yield return new object[] { WiDiClient.SortColumn.ADAPTER_NAME, Client("Attic"), Client("Bedroom") };
            // The ids taken from these MACs are 1234 and 9901, so the order follows the last two
            // bytes even though the leading bytes would order the clients the other way.
            yield return new object[] { WiDiClient.SortColumn.ADAPTER_ID, Client("x", mac: "FF:FF:FF:FF:12:34"), Client("y", mac: "00:00:00:00:99:01") };
            // Brand decides here, although the tvids run the other way.
            yield return new object[] { WiDiClient.SortColumn.ADAPTER_BRAND, Client("x", brand: "Acme", tvid: "B2"), Client("y", brand: "Brightline", tvid: "A1") };
            // Ascending on this column puts signal 90 before 10.
            yield return new object[] { WiDiClient.SortColumn.SIGNAL_STRENGTH, Client("x", signal: 90), Client("y", signal: 10) };
        }

        [Theory]
        [MemberData(nameof(Columns))]
        public void ColumnOrderFollowsTheClickedColumnAndDescendingReversesIt(WiDiClient.SortColumn column, WiDiClient first, WiDiClient second)
        {
            WiDiClient.s_SortColumn = column;

            WiDiClient.s_direction = ListSortDirection.Ascending;
            Assert.True(WiDiClient.ColumnBasedCompare(first, second) < 0);
            Assert.True(WiDiClient.ColumnBasedCompare(second, first) > 0);

            // Descending must flip the sign for both argument orders.
            WiDiClient.s_direction = ListSortDirection.Descending;
            Assert.True(WiDiClient.ColumnBasedCompare(first, second) > 0);
            Assert.True(WiDiClient.ColumnBasedCompare(second, first) < 0);
        }

        [Fact]
        public void ColumnOrderTiesEqualValuesAndWithoutAColumn()
        {
            WiDiClient.s_direction = ListSortDirection.Ascending;

            WiDiClient.s_SortColumn = WiDiClient.SortColumn.SIGNAL_STRENGTH;
            // Equal signals give 0 whatever the names are, so this column has no tie-break on
            // other fields.
            Assert.Equal(0, WiDiClient.ColumnBasedCompare(Client("x", signal: 40), Client("y", signal: 40)));

            WiDiClient.s_SortColumn = WiDiClient.SortColumn.NO_COLUMN;
            // NO_COLUMN gives 0 even for clients that differ in both name and pairing.
            Assert.Equal(0, WiDiClient.ColumnBasedCompare(Client("Attic", paired: true), Client("Bedroom")));
        }

        [Fact]
        public void AdapterIdIsTheLastTwoBytesOfTheMac()
        {
            // AA:BB:CC:DD:EE:FF gives EEFF: the fifth and sixth pairs with the colons dropped.
            Assert.Equal("EEFF", Client("x", mac: "AA:BB:CC:DD:EE:FF").AdapterId);
            // A three-byte MAC throws instead of giving a shorter id. The lambda covers both
            // construction and the read, so the test does not fix which of them throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => Client("x", mac: "AA:BB:CC").AdapterId);
        }

        [Theory]
        [InlineData(20, 1)]
        [InlineData(21, 2)]
        [InlineData(100, 5)]
        public void BarsImageMapsSignalToOneToFiveBars(int signal, int bars)
        {
            // This path uses a backslash, while TVIcon48 uses a forward slash.
            Assert.Equal("Resources\\" + bars + "bars.png", Client("x", signal: signal).BarsImage);
        }

        [Theory]
        [InlineData(State.CONNECTED, false, "connected")]
        [InlineData(State.CONNECTING, true, "connecting")]
        [InlineData(State.NONE, true, "disconnected")]
        [InlineData(State.DISCONNECTED, true, "paired")]
        [InlineData(State.DISCONNECTED, false, "unpaired")]
        public void TVIconFollowsConnectionStateThenPairing(State state, bool paired, string icon)
        {
            Assert.Equal("Resources/" + icon + ".png", Client("x", state, paired).TVIcon48);
        }
    }
}
