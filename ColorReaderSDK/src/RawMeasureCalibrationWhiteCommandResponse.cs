/*
 * Pairs a new raw white-calibration measure command with a new acknowledgement response, so a
 * caller gets both for one exchange.
 */
namespace ColorReaderSDK
{
    using System;

    internal static class RawMeasureCalibrationWhiteCommandResponse
    {
        public static Tuple<ColorReaderSDK.ICommand, ColorReaderSDK.IResponse> Create()
        {
            return new Tuple<ICommand, IResponse>(new CommandRawMeasureCalibrationWhite(), new ResponseRawMeasureCalibrationWhite());
        }
    }
}
