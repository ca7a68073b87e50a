/*
 * Drives MCPCardRW as a COM caller would: the test class itself is the IMCPCallBacks sink, so
 * every SetStrInfo call lands in mListCallBacks. CardProcessing takes an operation code and
 * returns 0 on success and 1 on failure, and 42 for the code 99, giving details only through the
 * callbacks. The constructor sets the options every test relies on, Field puts a card on the
 * reader or takes it off before an operation, and Messages turns the collected callbacks into
 * comparable lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MCP;
using Xunit;

namespace SecurityCoder.Tests.MCPTests
{
    /// <summary>
    /// The COM caller's jobs through MCPCardRW. Runs under stubs/reader/start.sh (READER_PORT,
    /// READER_DIR, READER_CONTROL).
    /// </summary>
    public class MCPCardRWTests : ReaderTest, IMCPCallBacks
    {
        /// <summary>
        /// Each entry is ProcType, Value1, Value2 and CardID as strings, in call order; Messages
        /// empties it.
        /// </summary>
        private readonly List<string[]> mListCallBacks = new List<string[]>();
        private readonly MCPCardRW mMCPCardRW = new MCPCardRW();

        /// <summary>
        /// xUnit builds a new instance for every test, so a nonzero return here fails every test in
        /// the class.
        /// </summary>
        public MCPCardRWTests()
        {
            // USER card, sector 1, block 0, SEND_SECTOR_DATA_AFTER_LOGGED_IN, the transport key added to the list
            string tStrKeys = "A0 A1 A2 A3 A4 A5;Old key";
            string tStrKeyUser = "11 22 33 44 55 66";
            string tStrUserData = "01 02 03 04 05";
            string tStrKeyUserDesc = "User key";
            Assert.Equal(0, mMCPCardRW.SetCardRWOptions(this, 0, Port, 1, 0, 1, 1, ref tStrKeys, ref tStrKeyUser, ref tStrUserData, ref tStrKeyUserDesc));
        }

        public int SetStrInfo(int ProcType, ref string Value1, ref string Value2, ref string CardID)
        {
            mListCallBacks.Add(new string[] { ProcType.ToString(), Value1, Value2, CardID });
            return 0;
        }

        // the information messages (1000) without the progress ones: "code value card"
        private string[] Messages()
        {
            // ProcType 1000 with Value1 "50" is dropped; ProcType 1000 with Value1 "1010", Value2
            // "100" and an empty CardID becomes "1010 100 ", the trailing space being the empty
            // CardID. ProcType itself is not in the line, and int.Parse throws if a 1000 callback
            // carries a non-numeric Value1.
            string[] tStrTab = mListCallBacks.Where(c => c[0] != "1000" || int.Parse(c[1]) >= 1000).Select(c => string.Join(" ", c.Skip(1))).ToArray();
            mListCallBacks.Clear();
            return tStrTab;
        }

        // a key line without its description, before any callback is set, is refused with 1
        [Fact]
        public void FirstOptionsWithBadKeyLineReturnOne()
        {
            // The arguments match the constructor's except that the key line lacks its
            // ";description" part, so the 1 comes from that line alone.
            string tStrKeys = "A0 A1 A2 A3 A4 A5";
            string tStrKeyUser = "11 22 33 44 55 66";
            string tStrUserData = "01 02 03 04 05";
            string tStrKeyUserDesc = "User key";
            Assert.Equal(1, new MCPCardRW().SetCardRWOptions(this, 0, Port, 1, 0, 1, 1, ref tStrKeys, ref tStrKeyUser, ref tStrUserData, ref tStrKeyUserDesc));
        }

        [Fact]
        public void GetCommListsReader()
        {
            Assert.Equal(0, mMCPCardRW.CardProcessing(-2, this));
            // Value1 must be the port number as text and Value2 the device name reported on it.
            Assert.Contains(mListCallBacks, c => c[0] == "-2" && c[1] == Port.ToString() && c[2].StartsWith("PAC-PU"));
        }

        [Fact]
        public void DeviceConfigSucceeds()
        {
            Assert.Equal(0, mMCPCardRW.CardProcessing(7, this));
            Assert.Empty(mListCallBacks);
        }

        [Fact]
        public void WaitCardAndGetCardIdSendCardId()
        {
            // The UID 04C0FFEE comes back in the callbacks as spaced hex, 04 C0 FF EE, both as
            // value and as card ID.
            Field("insert 04C0FFEE");
            Assert.Equal(0, mMCPCardRW.CardProcessing(6, this));
            Assert.Equal(0, mMCPCardRW.CardProcessing(8, this));
            Assert.Equal(new[] { "1013 04 C0 FF EE 04 C0 FF EE", "1014 100 04 C0 FF EE" }, Messages());
        }

        [Fact]
        public void WriteReadClearRead()
        {
            Field("insert 04DA7A01");
            Assert.Equal(0, mMCPCardRW.CardProcessing(2, this));
            Assert.Equal(new[] { "1010 100 " }, Messages());
            Assert.Equal(0, mMCPCardRW.CardProcessing(1, this));
            Assert.Equal(new[] { "1003 1 04 DA 7A 01", "1004 1 04 DA 7A 01", "1005 0 04 DA 7A 01", "1006 01 02 03 04 05 04 DA 7A 01", "1009 100 04 DA 7A 01" }, Messages());
            Assert.Equal(0, mMCPCardRW.CardProcessing(3, this));
            Assert.Equal(new[] { "1011 100 " }, Messages());
            // the cleared sector opens only with the transport key from the list
            Assert.Equal(0, mMCPCardRW.CardProcessing(1, this));
            // After the clear the block reads as FF bytes and the login falls back to the listed
            // key; the Cyrillic line is compared as the program sends it, so changing that text
            // breaks the test.
            Assert.Equal(new[] { "1003 1 04 DA 7A 01", "1004 1 04 DA 7A 01", "1005 0 04 DA 7A 01", "1006 FF FF FF FF FF 04 DA 7A 01",
                "1007 FF FF FF FF FF FF 04 DA 7A 01", "1001 FF FF FF FF FF FF 04 DA 7A 01", "Описание системного ключа Transport key 04 DA 7A 01", "1009 100 04 DA 7A 01" }, Messages());
        }

        [Fact]
        public void ReadWithEmptyFieldFails()
        {
            Field("remove");
            // With the field empty the read returns 1 and a -1001 callback carries the message key
            // in Value1.
            Assert.Equal(1, mMCPCardRW.CardProcessing(1, this));
            Assert.Contains(mListCallBacks, c => c[0] == "-1001" && c[1] == "CardRW_Exception_UnableToSelect");
        }

        [Fact]
        public void StopEndsWaitCardAsAborted()
        {
            Field("remove");
            // With no card, operation 6 must still be running after a second; the stop code -1,
            // issued from this thread, must then end it with 1 and a -1001 callback whose Value1
            // is -1003.
            System.Threading.Tasks.Task<int> tTaskWait = System.Threading.Tasks.Task.Run(() => mMCPCardRW.CardProcessing(6, this));
            System.Threading.Thread.Sleep(1000);
            Assert.False(tTaskWait.IsCompleted);
            Assert.Equal(0, mMCPCardRW.CardProcessing(-1, this));
            Assert.Equal(1, tTaskWait.Result);
            Assert.Contains(mListCallBacks, c => c[0] == "-1001" && c[1] == "-1003");
        }

        [Fact]
        public void UnknownOperationReturns42()
        {
            Assert.Equal(42, mMCPCardRW.CardProcessing(99, this));
            Assert.Empty(mListCallBacks);
        }
    }
}
