/*
 * Checks both sync directions for items and moves against a PostgreSQL database and a web service
 * process: whichever side holds the newer newest date sends its newer rows to the other side. Each
 * test seeds local rows through Database, posts server rows over HTTP, calls SyncItems or
 * SyncMoves, then reads the server's news list or queries the local tables. The failure cases
 * check that duplicates and missing lookup rows throw, and that the connection stays usable
 * afterwards.
 */
using System;
using System.Linq;
using BoomService;
using Newtonsoft.Json.Linq;
using Npgsql;
using Xunit;

namespace BoomTests
{
    public class SynchonizatorTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts its own web service
        /// process here and stops it in Dispose; this field initializer runs before the constructor
        /// resets the database.
        /// </summary>
        readonly WebService3 webService = new WebService3();
        readonly Synchonizator synchonizator = new Synchonizator();

        public SynchonizatorTests()
        {
            Database.Reset();
        }

        public void Dispose()
        {
            webService.Dispose();
        }

        [Fact]
        public void LocalItemsNewerThanTheServersArePostedWithWarehouseExplosiveAndParent()
        {
            // P1 and C1 are dated after the server's newest row (2026-11-30) and OLD is not; C1
            // carries quantity 2 and parent P1.
            Database.Execute(@"INSERT INTO ""Items"" VALUES ('P1', NULL, NULL, 1, 1, NULL, 1, '2026-12-01'), ('C1', NULL, NULL, 2, 1, 'P1', 1, '2026-12-01'),
                ('OLD', NULL, NULL, 1, 1, NULL, 1, '2020-01-01')");
            webService.Post("services.items", @"{""code"":""W0"",""inserted"":""2026-11-30""}");

            synchonizator.SyncItems();

            JArray news = webService.News("services.items");
            // Only the two newer rows are expected, parent before child, and not the W0 row the
            // test posted itself.
            Assert.Equal(new[] { "P1", "C1" }, news.Select(i => (string)i["code"]));
            JToken child = news[1];
            Assert.Equal("2026-12-01T00:00:00", (string)child["inserted"]);
            Assert.Equal(2, (int)child["quantity"]);
            // The warehouse, explosive, role and manufacturer names come from rows this test does
            // not insert, so they rest on what Database.Reset leaves.
            Assert.Equal("Sklad A", (string)child["warehouseID"]["name"]);
            Assert.Equal("Sklad", (string)child["warehouseID"]["roleID"]["name"]);
            Assert.Equal("Semtex", (string)child["exlosiveID"]["name"]);
            Assert.Equal("PSN1", (string)child["exlosiveID"]["manufactureID"]["psn"]);
            Assert.Equal("P1", (string)child["parentCode"]["code"]);
            // Indexing then reading Type shows the key is present with a JSON null; a missing key
            // would throw here instead.
            Assert.Equal(JTokenType.Null, news[0]["parentCode"].Type);
        }

        [Fact]
        public void ServerItemsNewerThanTheLocalOnesAreInserted()
        {
            Database.Execute(@"INSERT INTO ""Items"" VALUES ('OLD', NULL, NULL, 1, 1, NULL, 1, '2020-01-01')");
            webService.Post("services.items", @"{""code"":""S1"",""inserted"":""2026-12-02"",""quantity"":3,""exlosiveID"":{""id"":1},""warehouseID"":{""id"":2},""parentCode"":null}");
            webService.Post("services.items", @"{""code"":""S2"",""inserted"":""2026-12-02"",""quantity"":1,""exlosiveID"":{""id"":1},""warehouseID"":{""id"":2},""parentCode"":{""code"":""S1""}}");

            synchonizator.SyncItems();

            // Both server rows are dated after the local newest (2020-01-01), so both are
            // inserted; S2 keeps parent S1, quantity 1 and warehouse 2, and the count of 3
            // includes OLD.
            Assert.Equal("S1 1 2 2026-12-02", Database.Scalar(@"SELECT concat_ws(' ', ""Parent_Code"", ""Quantity"", ""Warehouse_ID"", ""Inserted"") FROM ""Items"" WHERE ""Code"" = 'S2'"));
            Assert.Equal(3L, Database.Scalar(@"SELECT count(*) FROM ""Items"""));
        }

        [Fact]
        public void LocalMovesNewerThanTheServersArePostedWithUserAndActionWarehouses()
        {
            Database.Execute(@"INSERT INTO ""Items"" VALUES ('P1', NULL, NULL, 1, 1, NULL, 2, '2026-12-01');
                INSERT INTO ""Moves"" (""Date"", ""Item_Code"", ""Action_ID"", ""User_ID"") VALUES ('2026-12-05 10:00:00', 'P1', 1, 1), ('2020-01-01', 'P1', 2, 1)");
            // The local move on 2026-12-05 is newer than the server's 2026-12-01 and the 2020 move
            // is not, so exactly one move is expected.
            webService.Post("services.moves", @"{""date"":""2026-12-01T00:00:00""}");

            synchonizator.SyncMoves();

            JToken move = Assert.Single(webService.News("services.moves"));
            // Dates come back as ISO text with a T separator because News leaves them unparsed.
            Assert.Equal("2026-12-05T10:00:00", (string)move["date"]);
            Assert.Equal("P1", (string)move["itemCode"]["code"]);
            Assert.Equal("jan", (string)move["userID"]["username"]);
            Assert.Equal("Presun A-B", (string)move["actionID"]["name"]);
            Assert.Equal("Sklad A", (string)move["actionID"]["sourceID"]["name"]);
            Assert.Equal("Sklad B", (string)move["actionID"]["destinationID"]["name"]);
        }

        [Fact]
        public void ServerMovesNewerThanTheLocalOnesAreInserted()
        {
            Database.Execute(@"INSERT INTO ""Moves"" (""Date"", ""Item_Code"", ""Action_ID"", ""User_ID"") VALUES ('2020-01-01', 'P1', 1, 1)");
            webService.Post("services.moves", @"{""id"":7,""date"":""2026-12-06T08:30:00"",""itemCode"":{""code"":""P1""},""userID"":{""id"":1},""actionID"":{""id"":2}}");

            synchonizator.SyncMoves();

            // The row is read back by local ID 2, after the one seeded move, so the server's id 7
            // is not expected to be kept.
            Assert.Equal("2026-12-06 08:30:00 P1 2 1", Database.Scalar(@"SELECT concat_ws(' ', ""Date"", ""Item_Code"", ""Action_ID"", ""User_ID"") FROM ""Moves"" WHERE ""ID"" = 2"));
        }

        [Fact]
        public void WhatOnlyOneSideHasIsCopiedToTheOther()
        {
            Database.Execute(@"INSERT INTO ""Moves"" (""Date"", ""Item_Code"", ""Action_ID"", ""User_ID"") VALUES ('2026-12-05 10:00:00', 'S1', 1, 1)");
            webService.Post("services.items", @"{""code"":""S1"",""inserted"":""2026-12-02"",""quantity"":3,""exlosiveID"":{""id"":1},""warehouseID"":{""id"":2},""parentCode"":null}");

            // Items sync first, so the server's S1 is stored locally before the local move that
            // names S1 is posted.
            synchonizator.SyncItems();
            synchonizator.SyncMoves();

            Assert.Equal(1L, Database.Scalar(@"SELECT count(*) FROM ""Items"""));
            Assert.Equal("S1", (string)Assert.Single(webService.News("services.moves"))["itemCode"]["code"]);
        }

        [Fact]
        public void AMovePostedOnceIsNotPostedAgainWhateverItsTimeOfDay()
        {
            Database.Execute(@"INSERT INTO ""Items"" VALUES ('P1', NULL, NULL, 1, 1, NULL, 1, '2026-12-01');
                INSERT INTO ""Moves"" (""Date"", ""Item_Code"", ""Action_ID"", ""User_ID"") VALUES ('2026-12-05 10:00:00.5', 'P1', 1, 1)");
            // The local date carries half a second, and the second SyncMoves must still find
            // nothing newer to post.
            webService.Post("services.moves", @"{""date"":""2026-12-01T00:00:00""}");

            synchonizator.SyncMoves();
            synchonizator.SyncMoves();

            Assert.Single(webService.News("services.moves"));
        }

        [Fact]
        public void AServerItemThatIsStoredAlreadyFailsTheSync()
        {
            Database.Execute(@"INSERT INTO ""Items"" VALUES ('S1', NULL, NULL, 1, 1, NULL, 1, '2026-12-01')");
            webService.Post("services.items", @"{""code"":""S1"",""inserted"":""2026-12-02"",""quantity"":3,""exlosiveID"":{""id"":1},""warehouseID"":{""id"":2},""parentCode"":null}");

            // The server's S1 is newer than the local newest, but S1 is already stored, so
            // inserting it again raises a PostgresException out of SyncItems rather than updating
            // the row.
            Assert.Throws<PostgresException>(() => synchonizator.SyncItems());
        }

        [Theory]
        [InlineData(@"UPDATE ""Items"" SET ""Warehouse_ID"" = NULL")]
        [InlineData(@"DELETE FROM ""Roles""")]
        [InlineData(@"DELETE FROM ""Explosives""")]
        [InlineData(@"DELETE FROM ""Manufactures""")]
        [InlineData(@"DELETE FROM ""Users""")]
        public void AMoveWithARowMissingFailsTheSyncAndLeavesTheConnectionFree(string missing)
        {
            // Each case runs in the same batch after the seed and takes away one row the move
            // refers to, either the item's warehouse or a whole table.
            Database.Execute(@"INSERT INTO ""Items"" VALUES ('P1', NULL, NULL, 1, 1, NULL, 1, '2026-12-01');
                INSERT INTO ""Moves"" (""Date"", ""Item_Code"", ""Action_ID"", ""User_ID"") VALUES ('2026-12-05 10:00:00', 'P1', 1, 1);" + missing);
            webService.Post("services.moves", @"{""date"":""2026-12-01T00:00:00""}");

            Assert.ThrowsAny<Exception>(() => synchonizator.SyncMoves());

            // The connection is free after the failed lookup, and after a listing of the users.
            new UserDao().getAllUsers();
            Assert.Single(new MoveDao().getNewsMoves());
        }

        [Fact]
        public void EqualNewestDatesMoveNothing()
        {
            Database.Execute(@"INSERT INTO ""Items"" VALUES ('L1', NULL, NULL, 1, 1, NULL, 1, '2026-12-03');
                INSERT INTO ""Moves"" (""Date"", ""Item_Code"", ""Action_ID"", ""User_ID"") VALUES ('2026-12-03', 'L1', 1, 1)");
            // Local and server newest dates are both 2026-12-03, so neither side is newer and no
            // row crosses in either direction.
            webService.Post("services.items", @"{""code"":""S1"",""inserted"":""2026-12-03"",""quantity"":1,""exlosiveID"":{""id"":1},""warehouseID"":{""id"":2}}");
            webService.Post("services.moves", @"{""date"":""2026-12-03T00:00:00"",""itemCode"":{""code"":""S1""},""userID"":{""id"":1},""actionID"":{""id"":2}}");

            synchonizator.SyncItems();
            synchonizator.SyncMoves();

            Assert.Equal("S1", (string)Assert.Single(webService.News("services.items"))["code"]);
            Assert.Equal("S1", (string)Assert.Single(webService.News("services.moves"))["itemCode"]["code"]);
            // The local side still holds only L1 and its one move, and the news lists above still
            // show only what the test posted.
            Assert.Equal("L1 1", Database.Scalar(@"SELECT string_agg(""Code"", ',') || ' ' || (SELECT count(*) FROM ""Moves"") FROM ""Items"""));
        }
    }
}
