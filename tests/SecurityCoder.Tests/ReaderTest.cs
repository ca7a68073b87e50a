/*
 * Base for tests that talk to the reader: the port comes from READER_PORT (7 when unset), the
 * current directory is switched to READER_DIR for the life of each test instance and restored on
 * Dispose, and Field changes what lies on the reader by writing one line, ending in a newline, to
 * the file named by READER_CONTROL.
 */
using System;
using System.IO;

namespace SecurityCoder.Tests
{
    /// <summary>
    /// Runs under stubs/reader/start.sh (READER_PORT, READER_DIR, READER_CONTROL); each test uses cards of its own.
    /// </summary>
    public abstract class ReaderTest : IDisposable
    {
        internal static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("READER_PORT") ?? "7");
        private readonly string mStrDirectory = Environment.CurrentDirectory;

        protected ReaderTest()
        {
            Environment.CurrentDirectory = Environment.GetEnvironmentVariable("READER_DIR") ?? mStrDirectory;
        }

        public virtual void Dispose()
        {
            Environment.CurrentDirectory = mStrDirectory;
        }

        internal static void Field(string tStrLine)
        {
            File.WriteAllText(Environment.GetEnvironmentVariable("READER_CONTROL"), tStrLine + "\n");
        }
    }
}
