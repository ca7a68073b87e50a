/*
 * Tests CardRW against the reader on Port, writing through CardRW and then checking raw blocks
 * with PACPL directly, so both what CardRW reports and what the card really holds are verified.
 * Card builds a CardRW preset as the main form does, and Block logs into one sector with a given
 * key A and reads, or writes then reads, one block. Each test inserts cards with UIDs of its own
 * through Field, and the cyclic test relies on 1.5 second pauses being long enough for each card
 * to be handled.
 */
using System;
using System.Collections;
using System.Threading;
using ObrivioUtilities;
using SecurityCoderRW;
using TormeRa.Devices.NX;
using TormeRa.Interfaces;
using Xunit;

namespace SecurityCoder.Tests.SecurityCoderTests
{
    public class CardRWTests : ReaderTest
    {
        private static readonly byte[] KeyA = { 0xA1, 0xA2, 0xA3, 0xA4, 0xA5, 0xA6 };
        private static readonly byte[] KeyB = { 0xB1, 0xB2, 0xB3, 0xB4, 0xB5, 0xB6 };
        private static readonly byte[] KeyNX = new byte[6];
        private static readonly byte[] KeyTransport = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        /// <summary>
        /// Sixteen 0xFF bytes, what a cleared data block holds.
        /// </summary>
        private static readonly byte[] Cleared = Utilities.ConvertStrToByteArray("FF FF FF FF FF FF FF FF FF FF FF FF FF FF FF FF");

        // as FormMain sets it up: sector 5, block 1, the transport key first in the list
        private static CardRW Card(CardRW.CardsTypes tType, CardRW.WorkModes tMode, byte[] tKey, params byte[][] tKeys)
        {
            CardRW tCardRW = new CardRW(Port);
            tCardRW.CardType = tType;
            tCardRW.WorkMode = tMode;
            tCardRW.KeyUser = tKey;
            tCardRW.SectorNum = 5;
            tCardRW.BlockNum = 1;
            tCardRW.UserData = new byte[] { 1, 2, 3, 4, 5 };
            // KeyTransport always comes first in Keys, and any extra keys follow in the order
            // given.
            ArrayList tKeyList = new ArrayList { KeyTransport };
            tKeyList.AddRange(tKeys);
            tCardRW.Keys = tKeyList;
            return tCardRW;
        }

        // a block as the card holds it, read (or written, with tData) straight through the reader
        private static byte[] Block(int tIntSector, int tIntBlock, byte[] tKey, byte[] tData = null)
        {
            PACPL tPACPL = new PACPL(new CommunicationInterfaceConfigSerial { PortNum = Port });
            Assert.True(tPACPL.Connect());
            try
            {
                // The key is loaded as the reader's dynamic key and used as key A for the sector;
                // a failed login fails the test instead of returning a block.
                Assert.True(tPACPL.MifareKeyDynamicWrite(tKey));
                // The result of Select is not checked; a missing card shows up as the failed login
                // that follows.
                tPACPL.Select(true);
                Assert.True(tPACPL.MifareLoginSectorWithDynamic(tIntSector, PACPL.KeyType.A));
                if (tData != null)
                    Assert.True(tPACPL.MifareBlockWrite(tIntBlock, tData));
                return tPACPL.MifareBlockRead(tIntBlock);
            }
            finally
            {
                // Runs even when an assertion throws, so the reader is not left connected for the
                // next test.
                tPACPL.Disconnect();
            }
        }

        [Fact]
        public void NoReaderSelectedIsRefused()
        {
            Assert.Equal("CardRW_Exception_SelectReader", Assert.Throws<Exception>(() => new CardRW(-1)).Message);
        }

        // block 0 of sector 9: mode, key, sector, block, 00, 28, query, 00 x 4; read back into the settings
        [Theory]
        [InlineData(CardRW.WorkModes.SEND_CARD_ID, 0x00, 0x00)]
        [InlineData(CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN, 0x01, 0x01)]
        [InlineData(CardRW.WorkModes.SEND_CARD_ID_AFTER_LOGGED_IN, 0x00, 0x01)]
        [InlineData(CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT, 0x03, 0x01)]
        public void MasterCardWriteAndRead(CardRW.WorkModes tMode, byte tByteMode, byte tByteQuery)
        {
            // The mode's number is appended to the UID, so each case writes a card of its own.
            Field("insert 5C00010" + (int)tMode);
            Card(CardRW.CardsTypes.MASTER, tMode, KeyA).CardWrite();
            // The block is read with KeyNX, so the master write must have left sector 9 opening
            // with that key.
            Assert.Equal(new byte[] { tByteMode, 0xA1, 0xA2, 0xA3, 0xA4, 0xA5, 0xA6, 5, 1, 0, 0x28, tByteQuery, 0, 0, 0, 0 }, Block(9, 0, KeyNX));
            // Reads the master card back with the transport key from sector 0, block 0; the
            // assertion then expects CardRead to have replaced WorkMode, KeyUser, SectorNum and
            // BlockNum with what the card holds.
            CardRW tCardRW = Card(CardRW.CardsTypes.MASTER, CardRW.WorkModes.SEND_CARD_ID, KeyTransport);
            tCardRW.SectorNum = 0;
            tCardRW.BlockNum = 0;
            tCardRW.CardRead();
            Assert.Equal(Tuple.Create(tMode, "A1 A2 A3 A4 A5 A6", 5, 1), Tuple.Create(tCardRW.WorkMode, Utilities.ConvertByteArrayToStr(tCardRW.KeyUser), tCardRW.SectorNum, tCardRW.BlockNum));
        }

        [Theory]
        [InlineData(CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN, "01 02 03 04 05")]
        [InlineData(CardRW.WorkModes.SEND_CARD_ID_AFTER_LOGGED_IN, "5C 00 02 02 00")]
        [InlineData(CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT, "01 02 03 04 05")]
        public void UserCardWriteAndRead(CardRW.WorkModes tMode, string tStrUserData)
        {
            Field("insert 5C00020" + (int)tMode);
            Card(CardRW.CardsTypes.USER, tMode, KeyA).CardWrite();
            CardRW tCardRW = Card(CardRW.CardsTypes.USER, tMode, KeyA);
            // UserData is cleared so the assertion can pass only if CardRead filled it from the
            // card. In the card-ID mode the UID is 5C000202 when the mode's number is 2, and the
            // data read is those four bytes followed by 00, not the written 01 02 03 04 05.
            tCardRW.UserData = null;
            tCardRW.CardRead();
            Assert.Equal(CardRW.KeyTypes.USER, tCardRW.KeyType);
            Assert.Equal(tStrUserData, Utilities.ConvertByteArrayToStr(tCardRW.UserData));
        }

        // the decrypt mode stores the data TEA-encrypted with the UID's first 3 bytes: the same block on another card is refused
        [Fact]
        public void DecryptModeBindsDataToUid()
        {
            Field("insert 5C000301");
            Card(CardRW.CardsTypes.USER, CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT, KeyA).CardWrite();
            byte[] tBlock = Block(5, 1, KeyA);
            // The first five bytes as spaced hex take 14 characters; they must differ from the
            // written data, so the block is not stored as plain data.
            Assert.NotEqual("01 02 03 04 05", Utilities.ConvertByteArrayToStr(tBlock).Substring(0, 14));
            Field("insert 6C000302");
            // The same block is copied onto a second card whose sector still opens with the
            // transport key, and then read with that key.
            Block(5, 1, KeyTransport, tBlock);
            CardRW tCardRW = Card(CardRW.CardsTypes.USER, CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN_AND_DECRYPT, KeyTransport);
            Assert.Equal("CardRW_Exception_ControlData", Assert.Throws<Exception>(() => tCardRW.CardRead()).Message);
        }

        // a card the user key does not open is read with the first key of the list that does, and says so;
        // with no key that opens it, the read fails and its last progress event says so
        [Fact]
        public void ReadFallsBackToKeyList()
        {
            Field("insert 5C000401");
            Card(CardRW.CardsTypes.USER, CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN, KeyA).CardWrite();
            // KeyB is the user key and KeyA is listed only after the transport key, so the login
            // that succeeds uses KeyA, which gives KeyType OLD and KeyUsedToLogin KeyA.
            CardRW tCardRW = Card(CardRW.CardsTypes.USER, CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN, KeyB, KeyA);
            tCardRW.CardRead();
            Assert.Equal(CardRW.KeyTypes.OLD, tCardRW.KeyType);
            Assert.Equal(KeyA, tCardRW.KeyUsedToLogin);
            tCardRW = Card(CardRW.CardsTypes.USER, CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN, KeyB);
            CardRW.ProgressStatusEventArgs tLast = null;
            // Only the last progress event is kept, to check the final status once the read has
            // thrown.
            tCardRW.ProgressStatus += e => tLast = e;
            Assert.Equal("CardRW_Exception_UnableToLogin", Assert.Throws<Exception>(() => tCardRW.CardRead()).Message);
            Assert.Equal(CardRW.OperationsStatus.FAILED, tLast.OperationStatus);
        }

        // clearing the user sector also clears the master sector 9, both back to the transport key
        [Fact]
        public void ClearRestoresTransportKey()
        {
            Field("insert 5C000501");
            // The master sector and the user sector are both written with KeyA before the clear.
            Card(CardRW.CardsTypes.MASTER, CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN, KeyA).CardWrite();
            Card(CardRW.CardsTypes.USER, CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN, KeyA).CardWrite();
            CardRW tCardRW = Card(CardRW.CardsTypes.USER, CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN, KeyA);
            tCardRW.CardClear();
            Assert.True(tCardRW.OperationSucceed);
            // Both blocks are read with KeyTransport, so a sector still opening only with KeyA
            // fails the login assertion inside Block.
            Assert.Equal(Cleared, Block(5, 1, KeyTransport));
            Assert.Equal(Cleared, Block(9, 0, KeyTransport));
        }

        // card after card until Abort (StopOperation): each new card gets fresh unique data, then each is cleared
        [Fact]
        public void CyclicWriteAndClearUntilAbort()
        {
            string[] tUids = { "5C000601", "5C000602" };
            // The field starts empty, so the cyclic write waits for the first card.
            Field("remove");
            CardRW tCardRW = Card(CardRW.CardsTypes.USER, CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN, KeyA);
            // Fresh user data is generated before each write, which the uniqueness checks below
            // depend on.
            tCardRW.GenerateUserDataBeforeWrite = true;
            tCardRW.CardWriteCyclicallyAsyncStart();
            foreach (string tUid in tUids)
            {
                Field("insert " + tUid);
                Thread.Sleep(1500);
            }
            tCardRW.StopOperation();
            // Seeded with the preset data, so a card still holding 01 02 03 04 05 also fails the
            // check.
            ArrayList tData = new ArrayList { "01 02 03 04 05" };
            foreach (string tUid in tUids)
            {
                Field("insert " + tUid);
                CardRW tCardRWRead = Card(CardRW.CardsTypes.USER, CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN, KeyA);
                tCardRWRead.CardRead();
                // Each card's data must differ from the preset and from every card read before it.
                Assert.DoesNotContain(Utilities.ConvertByteArrayToStr(tCardRWRead.UserData), tData.ToArray());
                tData.Add(Utilities.ConvertByteArrayToStr(tCardRWRead.UserData));
            }

            // The clear cycle starts with an empty field too, and the same two cards are then
            // presented one after the other.
            Field("remove");
            tCardRW = Card(CardRW.CardsTypes.USER, CardRW.WorkModes.SEND_SECTOR_DATA_AFTER_LOGGED_IN, KeyA);
            tCardRW.CardClearCyclicallyAsyncStart();
            foreach (string tUid in tUids)
            {
                Field("insert " + tUid);
                Thread.Sleep(1500);
            }
            tCardRW.StopOperation();
            foreach (string tUid in tUids)
            {
                Field("insert " + tUid);
                // Each card's user block must read back as cleared when opened with the transport
                // key.
                Assert.Equal(Cleared, Block(5, 1, KeyTransport));
            }
        }
    }
}
