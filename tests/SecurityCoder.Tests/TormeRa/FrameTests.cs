using TormeRa.Devices.MIWI;
using TormeRa.Interfaces.CAN;
using TormeRa.Interfaces.MZ2;
using Xunit;

namespace SecurityCoder.Tests.TormeRaTests
{
    /// <summary>
    /// Frames and a configuration of the other device families, to bytes or XML and back.
    /// </summary>
    public class FrameTests
    {
        // the length field holds the data length doubled over both bytes: 128 bytes give 01 00
        [Fact]
        public void LongMZ2FrameToBytesAndBack()
        {
            FrameMZ2 tFrame = new FrameMZ2();
            tFrame.Command = 0x10;
            tFrame.Data = new byte[128];
            Assert.Equal(128, new FrameMZ2(tFrame.Bytes).Data.Length);
        }

        // an ID without the command flag is an answer, whose last data byte is the op code
        [Fact]
        public void CANAnswerTakesOpCode()
        {
            FrameCAN tFrameCAN = new FrameCAN();
            tFrameCAN.IsExtended = true;
            tFrameCAN.ID = (0x21 << FrameCANNX.OFFSET_COMMAND) | 5;
            tFrameCAN.Data = new byte[] { 0xAB, 0xCD, 0x07 };
            FrameCANNX tFrame = new FrameCANNX(tFrameCAN);
            Assert.True(tFrame.IsAnswer);
            Assert.Equal(0x07, tFrame.OpCode);
            Assert.Equal(new byte[] { 0xAB, 0xCD }, tFrame.Data);
        }

        [Fact]
        public void DlockMConfigToXmlAndBack()
        {
            DlockMConfigAll tConfig = new DlockMConfigAll();
            Assert.Equal(tConfig, DlockMConfigAll.DeserializeFromXmlString(tConfig.SerializeToXmlString()));
        }
    }
}
