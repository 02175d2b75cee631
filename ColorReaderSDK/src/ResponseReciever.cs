namespace ColorReaderSDK
{
    /// <summary>
    /// Handles the raw bytes of a response sent in ascii chars
    /// for the hex values representing the binary structure of the
    /// response.  Specifically has to convert the ascii hex to binary
    /// and carry out a descriped checksum that is appended to the response.
    /// </summary>
    internal class ResponseReciever : IResponseReciever
    {
        private IDeviceResponse _responseHandler;
        
        public ResponseReciever(IDeviceResponse responseHandler)
        {
            _responseHandler = responseHandler;
        }

        public IDeviceResponse ResponseHandler
        { get { return _responseHandler; } }

        public ushort GetResponseLength()
        {
            return (ushort)(_responseHandler.ResponseLength * 2 + 4);
        }

        /// <summary>
        /// Takes the input buffer and checks the formatting and checksum
        /// and then builds a binary response based on the messageID of
        /// the response handling object.  It then passes the parsed result
        /// to the process that is associated with the resposne handler.
        /// </summary>
        /// <param name="response"></param>
        public bool Process(byte[] response)
        {
            if (response == null || response.Length < GetResponseLength())
            {
                Debugger.Print("Expected length of response is " + GetResponseLength() + " but received "+( response != null? response.Length:0) + "!!!Received message id: ", new byte[] { _responseHandler.MessageID });
                return false;
            }

            // Things get weird here because resposnes are sent as ascii hex....
            var stripped = new byte[_responseHandler.ResponseLength];

            ushort checksum = 0;
            //For each true response byte, we are converting and appending it to the output
            //buffer while incrementing our checksum.
            for (short i = 0; i < stripped.Length;i++ )
            {

                // Some casting magic formulas for converting asciihex to binary
                int j = 1 + i * 2;
                stripped[i] = (byte)(((response[j] - CommandConstants.MessageAdder) << 4) | (response[j + 1] - CommandConstants.MessageAdder));
                checksum += stripped[i];
            }

            //Means are hex ascii in th file. so take them out so we can convert per the format.
            byte[] recieved_checksum_hex = new byte[] { response[response.Length - 1 - 2], response[response.Length - 1 - 1] };
            byte[] calculated_checksum_hex = new byte[] { (byte)(((checksum & 0xF0) >> 4) + CommandConstants.MessageAdder), (byte)((checksum & 0x0F) + CommandConstants.MessageAdder) };
            var xorResult0 = (byte)(calculated_checksum_hex[0] ^ recieved_checksum_hex[0]);
            var xorResult1 = (byte)(calculated_checksum_hex[1] ^ recieved_checksum_hex[1]);
            if(xorResult0==0 && xorResult1==0)
            {
                // Checksum matched!!
                return _responseHandler.Process(stripped);
            }
            Debugger.PrintWithTimeStamp("Checksum: calculated: " + Debugger.ByteArrayToHexString(calculated_checksum_hex) +
                     " response: " + Debugger.ByteArrayToHexString(recieved_checksum_hex) +
                     "Received message id: " + Debugger.ByteArrayToHexString(new byte[] { this._responseHandler.MessageID }));
            Debugger.Print("Entire response: ", response);
            return false;
        }
    }
}
