/*
 * Holds four unsigned channel readings, G, R, B and C, which only the constructor sets since the
 * setters are private.
 */
namespace ColorReaderSDK
{
    class ChannelData : IChannel
    {
        public ChannelData(uint G, uint R, uint B, uint C)
        {
            this.G = G;
            this.R = R;
            this.B = B;
            this.C = C;
        }

        public uint G { get; private set; }
        public uint R { get; private set; }
        public uint B { get; private set; }
        public uint C { get; private set; }
    }
}
