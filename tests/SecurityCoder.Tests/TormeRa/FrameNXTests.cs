/*
 * Round-trips an NX answer frame through its wire bytes, then checks that malformed byte sequences
 * throw FrameParseException.
 */
using System;
using TormeRa.Interfaces;
using TormeRa.Interfaces.NX;
using Xunit;

namespace SecurityCoder.Tests.TormeRaTests
{
    public class FrameNXTests
    {
        [Fact]
        public void AnswerToBytesAndBack()
        {
            FrameNX tFrame = new FrameNX();
            tFrame.Address = 0x01;
            tFrame.Command = 0x1E;
            tFrame.IsAnswer = true;
            tFrame.Status = FrameNX.StatusCodes.SUCCESS;
            tFrame.Data = new byte[] { 0xAB, 0xCD };

            byte[] tBytes = tFrame.Bytes;
            // The wire command is 0x1F, one above the 0x1E that was set, because IsAnswer is true.
            // The last byte is the XOR of every byte before it, start byte included.
            Assert.Equal(new byte[] { 0xFF, 0x08, 0x01, 0x1F, 0xFF, 0xAB, 0xCD, 0xFF ^ 0x08 ^ 0x01 ^ 0x1F ^ 0xFF ^ 0xAB ^ 0xCD }, tBytes);

            FrameNX tParsed = new FrameNX(tBytes);
            Assert.True(tParsed.IsAnswer);
            Assert.Equal(0x1E, tParsed.Command);
            Assert.Equal(0x01, tParsed.Address);
            Assert.Equal(FrameNX.StatusCodes.SUCCESS, tParsed.Status);
            Assert.Equal(new byte[] { 0xAB, 0xCD }, tParsed.Data);
            // DataLength is 3 for two data bytes, so it counts one byte more than Data holds.
            Assert.Equal(3, tParsed.DataLength);
        }

        /// <summary>
        /// Every case except the first has a matching checksum. For example, FF^06^01^FE = 06, so
        /// only the named field is wrong.
        /// </summary>
        [Theory]
        [InlineData(new byte[] { 0xFF, 0x05, 0x01, 0xFE, 0x00 })]          // bad checksum
        [InlineData(new byte[] { 0xFF, 0x06, 0x01, 0xFE, 0x06 })]          // length byte differs from the frame
        [InlineData(new byte[] { 0xFE, 0x05, 0x01, 0xFE, 0x04 })]          // no start byte
        [InlineData(new byte[] { 0xFF, 0x05, 0x01, 0xFF, 0x04 })]          // answer without status
        public void BadFrameThrows(byte[] tBytes)
        {
            Assert.Throws<FrameParseException>(() => new FrameNX(tBytes));
        }
    }
}
