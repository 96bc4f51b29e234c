/*
 * Runs the WPF reader's login, shipment import, relocation, QR decoding and warehouse viewing
 * against the live database. Each test starts from Database.Reset and checks its result through
 * the view model's own collections or by reading back Items and Moves as compact strings. The
 * import tests share Load, which feeds in a shipment file the way a drop does and then picks
 * storage 1 as the source and 2 as the destination.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using BoomReaderWPF;
using BoomReaderWPF.Handlers;
using BoomReaderWPF.Handlers.Dao;
using BoomReaderWPF.Model;
using Npgsql;
using Xunit;

namespace BoomTests
{
    /// <summary>
    /// BoomReaderWPF's jobs, driven through its view models the way the bindings drive them.
    /// </summary>
    public class ReaderTests
    {
        /// <summary>
        /// A pallet PAL1 holding BOX1 with items I1 and I2, and BOX2 with I3, all of product S1,
        /// which the summary ties to manufacturer PSN1.
        /// </summary>
        const string Shipment = @"<Shipment>
  <Sender><Name>Explosia a.s.</Name><City>Pardubice</City></Sender>
  <SummaryItems>
    <SummaryItem PSN=""PSN1"" SID=""S1""><ProducerProductName>Semtex</ProducerProductName></SummaryItem>
  </SummaryItems>
  <Units>
    <Unit UID=""PAL1""><ItemQuantity>2</ItemQuantity>
      <Units>
        <Unit UID=""BOX1""><ItemQuantity>2</ItemQuantity><Items><Item UID=""I1"" SID=""S1""/><Item UID=""I2"" SID=""S1""/></Items></Unit>
        <Unit UID=""BOX2""><ItemQuantity>1</ItemQuantity><Items><Item UID=""I3"" SID=""S1""/></Items></Unit>
      </Units>
    </Unit>
  </Units>
</Shipment>";

        /// <summary>
        /// Units nested three deep, PAL1 over BOX1 over PACK1, with items I1 and I2 in the
        /// innermost.
        /// </summary>
        const string DeepShipment = @"<Shipment><Sender><Name>Explosia a.s.</Name></Sender>
  <SummaryItems><SummaryItem PSN=""PSN1"" SID=""S1""><ProducerProductName>Semtex</ProducerProductName></SummaryItem></SummaryItems>
  <Units><Unit UID=""PAL1""><ItemQuantity>1</ItemQuantity><Units><Unit UID=""BOX1""><ItemQuantity>1</ItemQuantity><Units>
    <Unit UID=""PACK1""><ItemQuantity>2</ItemQuantity><Items><Item UID=""I1"" SID=""S1""/><Item UID=""I2"" SID=""S1""/></Items></Unit>
  </Units></Unit></Units></Unit></Units></Shipment>";

        /// <summary>
        /// Lists each item as Code:Parent_Code:Warehouse_ID in code order. concat_ws skips nulls,
        /// so an item with no parent reads as PAL1:2.
        /// </summary>
        const string StoredItems = @"SELECT string_agg(concat_ws(':', ""Code"", ""Parent_Code"", ""Warehouse_ID""), ' ' ORDER BY ""Code"") FROM ""Items""";
        const string StoredMoves = @"SELECT string_agg(concat_ws(':', ""Item_Code"", ""Action_ID"", ""User_ID""), ' ' ORDER BY ""Item_Code"") FROM ""Moves""";

        public ReaderTests()
        {
            // xUnit builds a new instance for each test, so every test starts from the same rows.
            Database.Reset();
        }

        [Fact]
        public void LoginFindsTheUserOnlyWithTheRightPassword()
        {
            Assert.Equal(1, new UserDao().getByLogin("jan", "heslo").Id);
            Assert.Null(new UserDao().getByLogin("jan", "spatne"));
        }

        [Fact]
        public void ImportedShipmentIsStoredUnderItsParentsInTheDestinationWithOneMoveEach()
        {
            XmlLoaderModelView import = Load(Shipment);

            Assert.False(import.UpperVisible);
            Assert.Equal("Explosia a.s. Pardubice ", import.SenderInfo);
            ExplosiveTree pallet = Assert.Single(import.Items);
            Assert.Equal("PAL1", pallet.Name);
            Assert.Equal(new[] { "BOX1", "BOX2" }, pallet.Children.Select(c => c.Name));
            Assert.Equal(new[] { "I1", "I2" }, pallet.Children[0].Children.Select(c => c.Name));
            // Sklad B is the only destination because Actions holds just one action out of storage
            // 1, Presun A-B.
            Assert.Equal("Sklad B", Assert.Single(import.DestinationItems).Name);

            import.SaveDataCommand.Execute(null);

            // Every unit and item is stored in storage 2 under its parent, and the pallet, which
            // has no parent, reads PAL1:2.
            Assert.Equal("BOX1:PAL1:2 BOX2:PAL1:2 I1:BOX1:2 I2:BOX1:2 I3:BOX2:2 PAL1:2", Database.Scalar(StoredItems));
            // One move per stored row, each under action 1 and user 1.
            Assert.Equal("BOX1:1:1 BOX2:1:1 I1:1:1 I2:1:1 I3:1:1 PAL1:1:1", Database.Scalar(StoredMoves));
            Assert.Empty(import.Items);
            Assert.True(import.UpperVisible);
        }

        [Fact]
        public void AShipmentThreeUnitsDeepIsStoredWholeLessTheNodesDeletedFromItsTree()
        {
            XmlLoaderModelView import = Load(DeepShipment);
            // The delete button of a tree row hands its code to findItem.
            typeof(XmlLoaderModelView).GetMethod("findItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(import, new object[] { "I2" });

            import.SaveDataCommand.Execute(null);

            // I2 is gone, while I1 keeps PACK1 as its parent: nodes three levels down are stored
            // like the rest.
            Assert.Equal("BOX1:PAL1:2 I1:PACK1:2 PACK1:BOX1:2 PAL1:2", Database.Scalar(StoredItems));
            // No stored item has an explosive other than 1, the Semtex of manufacturer PSN1 put in
            // by Reset.
            Assert.Equal(0L, Database.Scalar(@"SELECT count(*) FROM ""Items"" WHERE ""Exlosive_ID"" <> 1"));
            Assert.Equal(4L, Database.Scalar(@"SELECT count(*) FROM ""Moves"""));
        }

        [Fact]
        public void ImportingAStoredCodeFailsWithNoMovesAndKeepsTheTree()
        {
            // I3 is stored beforehand, so saving a shipment that contains I3 again must fail.
            Database.Execute(@"INSERT INTO ""Items"" (""Code"", ""Exlosive_ID"") VALUES ('I3', 1)");
            XmlLoaderModelView import = Load(Shipment);

            Assert.Throws<PostgresException>(() => import.SaveDataCommand.Execute(null));

            Assert.Equal(0L, Database.Scalar(@"SELECT count(*) FROM ""Moves"""));
            Assert.Single(import.Items);
            // The shared connection is free again, after the failed COPY and after a listing.
            Assert.Single(new ManufacturesDao().getAllManufactures());
            Assert.Single(new ManufacturesDao().getAllManufactures());
        }

        static XmlLoaderModelView Load(string shipment)
        {
            // The shipment reaches HandleDrop as a file path, as a dropped file would.
            string file = Path.GetTempFileName();
            File.WriteAllText(file, shipment);
            // Logged_User is the user Reset puts in, id 1, whose Id the moves carry.
            XmlLoaderModelView import = new XmlLoaderModelView { Logged_User = new User { Id = 1 } };
            import.HandleDrop(file);
            import.SourceSelectedId = 1;
            import.DestinationSelectedId = 2;
            return import;
        }

        [Fact]
        public void RelocatingAPackageAndAPieceOfAnotherMovesThemAndDetachesThePiece()
        {
            // Two packages in storage 1: P1 with piece P1a, and P2 with pieces P2a and P2b.
            Database.Execute(@"INSERT INTO ""Items"" (""Code"", ""Exlosive_ID"", ""Parent_Code"", ""Warehouse_ID"") VALUES
                ('P1', 1, NULL, 1), ('P1a', 1, 'P1', 1), ('P2', 1, NULL, 1), ('P2a', 1, 'P2', 1), ('P2b', 1, 'P2', 1)");
            RelocationMovelView relocation = new RelocationMovelView { Logged_User = new User { Id = 1 } };
            relocation.SourceSelectedId = 1;
            relocation.DestinationSelectedId = 2;

            // The two codes differ in their prefix and separators, and they must yield P1 and P2a.
            foreach (string code in new[] { "]d225XP1@", "\u001D25XP2a\u001D" })
            {
                relocation.Code = code;
                relocation.AddCodeCommand.Execute(null);
            }
            Assert.Equal(new[] { "P1", "P2a" }, relocation.Items.Select(i => i.Code));
            relocation.RelocateCommand.Execute(null);

            // P1 moves to storage 2 and P1a stays under it in storage 1. P2a leaves P2 for storage
            // 2, and P2b stays in storage 1.
            Assert.Equal("P1:2 P1a:P1:1 P2 P2a:2 P2b:1", Database.Scalar(StoredItems));
            // Only the two scanned items get a move, under action 1.
            Assert.Equal("P1:1:1 P2a:1:1", Database.Scalar(StoredMoves));
            Assert.Empty(relocation.Items);
        }

        [Fact]
        public void AnEmptyOrUnreadableOrUnknownCodeAddsNothingAndSaysWhy()
        {
            RelocationMovelView relocation = new RelocationMovelView();
            // Three rejected cases in the order of AddCode's checks: empty, unreadable, and not
            // stored.
            foreach (string code in new[] { "", "abcd", "]d225XNONE@" })
            {
                relocation.Code = code;
                relocation.AddCodeCommand.Execute(null);
                Assert.NotEmpty(relocation.Info);
                Assert.Empty(relocation.Items);
            }
        }

        /// <summary>
        /// Each case gives a code and the Uid, Quantity and CountryProductSite expected from it,
        /// null where the code lacks that field, with or without a leading prefix.
        /// </summary>
        [Theory]
        [InlineData("\u001D25X123\u001D", "123", null, null)]
        [InlineData("]d225X123@20 5@", "123", " 5", null)]
        [InlineData("] d290CZ@25X7@", "7", null, "CZ")]
        [InlineData("d220 3@", null, " 3", null)]
        [InlineData("90SK@", null, null, "SK")]
        public void QrCodesGiveTheirFieldsWhateverTheirPrefix(string code, string uid, string quantity, string site)
        {
            QrCode qrCode = QrCodeDecoder.decodeQr(code);

            Assert.Equal(uid, qrCode.Uid);
            Assert.Equal(quantity, qrCode.Quantity);
            Assert.Equal(site, qrCode.CountryProductSite);
        }

        [Fact]
        public void ChoosingAStorageShowsItsStockAndChoosingAnItemShowsItsMoves()
        {
            Database.Execute(@"INSERT INTO ""Items"" (""Code"", ""Exlosive_ID"", ""Parent_Code"", ""Warehouse_ID"") VALUES ('P1', 1, NULL, 2), ('P2', 1, NULL, 1);
                INSERT INTO ""Moves"" (""Date"", ""Item_Code"", ""Action_ID"", ""User_ID"") VALUES ('2026-12-01 08:00', 'P1', 1, 1)");
            WarehouseViewerVievModel viewer = new WarehouseViewerVievModel();

            viewer.StoragesSelectedId = 2;
            TableItem item = Assert.Single(viewer.TableItems);
            Assert.Equal("P1 Semtex Sklad B", item.Code + " " + item.ExplosiveName + " " + item.WarehouseName);
            viewer.SelectedTableItem = item;

            MoveTable move = Assert.Single(viewer.Moves);
            // The move row resolves action 1's name, its two storages and the user's full name.
            Assert.Equal("Presun A-B Sklad A Sklad B Jan Novak", string.Join(" ", move.Action_Name, move.Source, move.Destination, move.User));

            // Another store replaces the grid's rows, and the grid then clears its selection.
            viewer.StoragesSelectedId = 1;
            // Setting the selection to null, as the grid does, must empty the moves list.
            viewer.SelectedTableItem = null;
            Assert.Empty(viewer.Moves);
        }
    }
}
