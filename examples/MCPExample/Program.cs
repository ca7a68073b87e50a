using System;
using System.IO;
using MCP;

namespace MCPExample
{
    /// <summary>
    /// Plays the COM caller of MCPCardRW: prints every callback, sets the options and runs the
    /// card operations on port $READER_PORT (default 7), from the folder $READER_DIR. When
    /// $READER_CONTROL is set (stubs/reader/start.sh), it puts a card in the field itself.
    /// </summary>
    class Program : IMCPCallBacks
    {
        public int SetStrInfo(int ProcType, ref string Value1, ref string Value2, ref string CardID)
        {
            Console.WriteLine("  callback " + ProcType + ": " + Value1 + " | " + Value2 + " | " + CardID);
            return 0;
        }

        static int Run(MCPCardRW tMCPCardRW, Program tCallBacks, string tStrName, int tIntProcessType)
        {
            Console.WriteLine(tStrName + " (" + tIntProcessType + ")");
            int tIntResult = tMCPCardRW.CardProcessing(tIntProcessType, tCallBacks);
            Console.WriteLine(tStrName + " returned " + tIntResult);
            return tIntResult;
        }

        static int Main(string[] args)
        {
            int tIntPort = int.Parse(Environment.GetEnvironmentVariable("READER_PORT") ?? "7");
            Environment.CurrentDirectory = Environment.GetEnvironmentVariable("READER_DIR") ?? Environment.CurrentDirectory;
            string tStrControl = Environment.GetEnvironmentVariable("READER_CONTROL");

            Program tCallBacks = new Program();
            MCPCardRW tMCPCardRW = new MCPCardRW();
            // Flags 0: no buzzer, no generated data; sector 1, block 0; card type 1 = USER;
            // work mode 1 = SEND_SECTOR_DATA_AFTER_LOGGED_IN (the user data goes to the block).
            string tStrKeys = "A0 A1 A2 A3 A4 A5;Old key\r\n";
            string tStrKeyUser = "11 22 33 44 55 66";
            string tStrUserData = "01 02 03 04 05";
            string tStrKeyUserDesc = "User key";
            int tIntErrors = tMCPCardRW.SetCardRWOptions(tCallBacks, 0, tIntPort, 1, 0, 1, 1, ref tStrKeys, ref tStrKeyUser, ref tStrUserData, ref tStrKeyUserDesc);
            Console.WriteLine("SetCardRWOptions returned " + tIntErrors);

            tIntErrors += Run(tMCPCardRW, tCallBacks, "GET_COMM", -2);
            tIntErrors += Run(tMCPCardRW, tCallBacks, "DEVICE_CONFIG", 7);
            if (tStrControl != null)
            {
                File.WriteAllText(tStrControl, "insert 04A1B2C3\n");
            }
            tIntErrors += Run(tMCPCardRW, tCallBacks, "WAIT_CARD", 6);
            tIntErrors += Run(tMCPCardRW, tCallBacks, "GET_CARD_ID", 8);
            tIntErrors += Run(tMCPCardRW, tCallBacks, "WRITE_CARD", 2);
            tIntErrors += Run(tMCPCardRW, tCallBacks, "READ_CARD", 1);
            tIntErrors += Run(tMCPCardRW, tCallBacks, "CLEAR_CARD", 3);
            int tIntUnknown = Run(tMCPCardRW, tCallBacks, "unknown operation", 99);
            return (tIntErrors == 0 && tIntUnknown == 42) ? 0 : 1;
        }
    }
}
