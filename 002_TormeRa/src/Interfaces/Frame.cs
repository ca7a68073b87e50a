using System;

namespace TormeRa.Interfaces
{
    /// <summary>
    /// Implements frame of command/answer structure.
    /// </summary>
    public class Frame : ICloneable
    {
        /// <summary>
        /// Flag specify that this frame is an answer frame.
        /// </summary>
        protected bool mBoolIsAnswer;
        protected int mIntCommand;
        protected byte[] mByteTabData;

        /// <summary>
        /// 0xFF is the default status until a subclass or parser sets it.
        /// </summary>
        protected byte mByteStatus = 0xFF;

        

        /// <summary>
        /// Empty class constructor.
        /// </summary>
        public Frame()
        {
            mByteTabData = new byte[0];
        }

        /// <summary>
        /// Copy class constructor.
        /// </summary>
        /// <param name="frame"></param>
        public Frame(Frame frame)
        {
            //is answer frame?
            mBoolIsAnswer = frame.mBoolIsAnswer;
            // frame command
            mIntCommand = frame.mIntCommand;
            // frame status
            mByteStatus = frame.mByteStatus;
            // create and copy data
            mByteTabData = new byte[frame.mByteTabData.Length];
            // The copy is deep, so the clone and the source never share a data array.
            for (int i = 0; i < frame.mByteTabData.Length; i++)
            {
                mByteTabData[i] = frame.mByteTabData[i];
            }
        }

        /// <summary>
        /// Class constructor with bytes to create frame.
        /// </summary>
        /// <param name="bytes">Bytes making frame</param>
        public Frame(byte[] bytes)
        {

        }

        public bool IsAnswer
        {
            get
            {
                return mBoolIsAnswer;
            }
            set
            {
                mBoolIsAnswer = value;
            }
        }

        /// <summary>
        /// Property is getting to/from frame command.
        /// </summary>
        public virtual int Command
        {
            get
            {
                return mIntCommand;
            }
            set
            {
                mIntCommand = value;
            }
        }

        /// <summary>
        /// Property returning to frame specifying length of the data segment added to IsAnswer if it is answer.
        /// </summary>
        public virtual int DataLength
        {
            // Answer frames count one extra byte on top of the data length. For example, 12 data
            // bytes as an answer gives 13.
            get
            {
                if (mBoolIsAnswer)
                    return mByteTabData.Length + 1;
                else
                    return mByteTabData.Length;
            }
        }

        /// <summary>
        /// Property returning to/from frame byte array of data.
        /// </summary>
        public virtual byte[] Data
        {
            get
            {
                return mByteTabData;
            }
            set
            {
                // Null is stored as an empty array so Length reads never fail. Input is copied, so
                // later changes by the caller do not affect the frame.
                if (value == null)
                {
                    mByteTabData = new byte[0];
                    return;
                }
                int length = value.Length;
                mByteTabData = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    mByteTabData[i] = value[i];
                }
            }
        }

        /// <summary>
        /// Property getting to/from frame status.
        /// </summary>
        public virtual byte Status
        {
            get
            {
                return mByteStatus;
            }
            set
            {
                mByteStatus = value;
            }
        }

        /// <summary>
        /// Property returning to byte array representing frame.
        /// </summary>
        public virtual byte[] Bytes
        {
            // The base frame has no wire format. Subclasses must override this to send anything.
            get
            {
                // empy frame base return empty byte array
                return new byte[0];
            }
        }

        /// <summary>
        /// Virtltual method cloning this frame.
        /// </summary>
        /// <returns>Cloned frame class</returns>
        public virtual object Clone()
        {
            return new Frame(this);
        }

    }
}
