using System;

namespace ColorReaderSDK
{
    /// <summary>
    /// Command Response pairs for Read Raw Measurement.
    /// </summary>
    static class ReadRawMeasurementCommandResponse
    {
        /// <summary>
        /// Creates a commandresponsepair for Read Raw Measurement
        /// </summary>
        /// <param name="type"></param>
        /// <param name="identification"></param>
        /// <returns></returns>
        public static Tuple<IDeviceCommand, IDeviceResponse> Create(RawMeasureType type, IIdentification identification)
        {

            if (identification == null || identification.DeviceType != eDeviceType.Wolverine)
            {
                return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandReadRawMeasurement(type), new ResponseReadRawMeasurementGeneric());
            }
                      
            return new Tuple<IDeviceCommand, IDeviceResponse>(new CommandReadRawMeasurement(type), new ResponseReadRawMeasurementWolverine());
        }

    }
}
