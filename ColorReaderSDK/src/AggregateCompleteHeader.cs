using System;

namespace ColorReaderSDK
{
    /// <summary>
    /// Complete header for aggregated flash content.
    /// 
    /// </summary>
    internal struct AggregateCompleteHeader
    {
        public AggregatedPartialHeader PartialHeader { get; private set; }
        
        /// <summary>
        /// Array of headers. Exists {PartialHeader.NumberOfFandecks}-times.
        /// </summary>
        public FandeckdHeader[] FandeckHeaders { get; private set; }
        public Boolean IsValid { get; private set; }

        /// <summary>
        /// Tries to find a header in array of headers.
        /// </summary>
        /// <param name="fandeckId">Identification of the Fandeck to find.</param>
        /// <returns></returns>
        public Tuple<Boolean, FandeckdHeader> GetFandeckHeader(int fandeckId)
        {
            if (IsValid == false)
            {
                return new Tuple<Boolean, FandeckdHeader>(false, default(FandeckdHeader));
            }

            foreach (var fandeckHeader in FandeckHeaders)
            {
                if (fandeckId == fandeckHeader.InternalId)
                {
                    return new Tuple<Boolean, FandeckdHeader>(true, fandeckHeader);
                }
            }

            return new Tuple<Boolean, FandeckdHeader>(false, default(FandeckdHeader));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AggregateCompleteHeader"/> struct.
        /// </summary>
        /// <param name="partialHeader">Partial header.</param>
        /// <param name="input">Rest of header content.</param>
        public AggregateCompleteHeader(AggregatedPartialHeader partialHeader, byte[] input)
        {
            PartialHeader = partialHeader;
            FandeckHeaders = new FandeckdHeader[PartialHeader.NumberOfFandecks];
            IsValid = PartialHeader.IsValid;

            if (IsValid == false)
            {
                return;
            }

            for (int i = 0; i < PartialHeader.NumberOfFandecks; ++i)
            {
                FandeckHeaders[i] = new FandeckdHeader(input, i * PartialHeader.FandeckHeaderSize);
            }
        }
    }
}
