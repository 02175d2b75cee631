/*
 * Pairs a new read-white-calibration command with a new sensor-data response; each call to Create
 * builds both fresh.
 */
namespace ColorReaderSDK
{
    using System;

    internal static class ReadCalibrationWhiteCommandResponse
    {
        public static Tuple<ColorReaderSDK.ICommand, ColorReaderSDK.IResponse> Create()
        {
            return new Tuple<ICommand, IResponse>(new CommandReadCalibrationWhite(), new ResponseReadCalibrationWhite());
        }
    }
}
