/*
 * Declares the contracts the SDK uses to describe a device and its data: identification, command
 * building and response parsing, calibration and DANN coefficients, configuration flags, raw and
 * processed measurements, and status. Interfaces without an access modifier are internal by
 * default. As a result, only IIdentification, ICalibrationCoefficients,
 * IPartialCalibrationCoefficients, IClosestIndices, ISpectralData and ILAB are visible to SDK
 * callers. Nearly every member is a read-only property; the few methods build a command, process
 * response bytes, report a response length or serialize coefficients.
 */
using DALMELIO.LinearAlgebra;

namespace ColorReaderSDK {
    public interface IIdentification {
        string Firmware { get; }
        string ID { get; }
        eDeviceType DeviceType { get; }
    }

    interface IDeviceCommand {
        ushort Checksum { get; }
        byte[ ] Data { get; }
    }

    interface ICommandMaker {
        byte[ ] Command( );
    }

    interface IDeviceResponse {
        byte MessageID { get; }
        ushort ResponseLength { get; }
        bool Process( byte[ ] input );
        byte[ ] Data { get; }
    }

    /// <summary>
    /// Pairs a bool-returning Process over response bytes and a response length query with the
    /// IDeviceResponse exposed as ResponseHandler.
    /// </summary>
    interface IResponseReciever {
        bool Process( byte[ ] response );
        ushort GetResponseLength( );
        IDeviceResponse ResponseHandler { get; }
    }

    /// <summary>
    /// k1 and k2 are scalars exposed next to a two-dimensional coefficient table, while
    /// IPartialCalibrationCoefficients below carries only a one-dimensional array.
    /// </summary>
    public interface ICalibrationCoefficients {
        double k1 { get; }
        double k2 { get; }
        double[ , ] Coefficients { get; }
    }

    public interface IPartialCalibrationCoefficients {
        double[ ] Coefficients { get; }
    }

    public interface IClosestIndices {
        ushort[ ] ClosestIndices { get; }
    }

    interface IConfiguration {
        string ModelName { get; }
        string SerialNumber { get; }
        bool LABCommandSupported { get; }
        bool OATFirmwareUpdateSupported { get; }
        bool ExtendedCoefficientsAvialable { get; }
        bool DANNCoefficientsAvailable { get; }
        bool XYZCommandSupported { get; }
        bool ColorProfilesSupported { get; }
        bool GenericCalCoefficientsAvailable { get; }
        bool SettingsConfigSupported { get; }
        bool MeasureButtonEnabled { get; }
        uint TimeoutInMilliSeconds { get; }
        GAINS Gain { get; }
        ushort Integration { get; }
        bool EnableLowBatteryHandler { get; }
        ushort StatusLEDDutyCycle { get; }
        ushort LowBatteryShutoffADC { get; }
    }

    /// <summary>
    /// Unlike ANNApplySmooth, LW here is two-dimensional, and each of the three polygons has its
    /// own byte length property beside the float table.
    /// </summary>
    interface IDANNCoefficients {
        float[ ] MaxTraining { get; }
        float[ ] MinTraining { get; }
        float[ , ] IW { get; }
        float[ ] B1 { get; }
        float[ , ] LW { get; }
        float[ ] B2 { get; }
        float[ ] MaxTarget { get; }
        float[ ] MinTarget { get; }
        float[ , ] Polygon_La { get; }
        byte Polygon_La_Length { get; }
        float[ , ] Polygon_Lb { get; }
        byte Polygon_Lb_Length { get; }
        float[ , ] Polygon_ab { get; }
        byte Polygon_ab_Length { get; }
        byte Apply { get; }
        byte[ ] Serialize( );
    }

    /// <summary>
    /// Exposes a flat ushort array next to separate sample and reference structures for a first and
    /// a second integration.
    /// </summary>
    interface IFullRawData {
        ushort[ ] RawData { get; }
        SampleChannelFirstIntegration sampleFirstIntegration { get; }
        SampleChannelSecondIntegration sampleSecondIntegration { get; }
        ReferenceFourChannel referenceFirstIntegration { get; }
        ReferenceFourChannel referenceSecondIntegration { get; }
    }

    interface IWolverineRawData {
        WolverineRawData WolverineRawData { get; }
    }

    /// <summary>
    /// IRawSensorData, IRawSpectralData, ISpectralData, ILAB and IXYZ each carry a Timestamp next
    /// to their values.
    /// </summary>
    interface IRawSensorData {
        uint[ ] S1S2S3 { get; }
        System.DateTime Timestamp { get; }
        float[ ] RawData { get; }
    }

    interface IRawSpectralData {
        float[ ] SpectralData { get; }
        System.DateTime Timestamp { get; }
    }

    public interface ISpectralData {
        float[ ] SpectralData { get; }
        System.DateTime Timestamp { get; }
    }

    public interface ILAB {
        float L { get; }
        float a { get; }
        float b { get; }
        System.DateTime Timestamp { get; }
    }

    interface IXYZ {
        float X { get; }
        float Y { get; }
        float Z { get; }
        System.DateTime Timestamp { get; }
    }

    interface IStatus {
        bool IsCalibrated { get; }
        ushort IntegrationTime { get; }
        ushort[] LEDIntensities { get; }
        ushort[] Gains { get; }
        ushort BatteryVoltage { get; }
        byte SensorConfig { get; }
    }
}
