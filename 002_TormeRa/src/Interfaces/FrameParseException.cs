using System;


namespace TormeRa.Interfaces
{
    /// <summary>
    /// Protocol frame parse exception class.
    /// </summary>
    public class FrameParseException : ApplicationException
    {
        /// <summary>
        /// Takes an anonymous parametrized exception.
        /// </summary>
        public FrameParseException()
            : base("Inconsistent protocol frame.")
        {
        }
    };
}
