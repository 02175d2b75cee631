namespace ColorReaderSDK
{
    // this class defines the storage layout in the Flash memory
    internal static class WolverineStorageDefines
    {
        internal const int STORAGE_CHUNKSIZE = 256; // bytes
        internal static ushort SMOOTHING_HEADER_START_INDEX = 2;
        internal static ushort PROFILE_AGGREGATE_HEADER_START_INDEX = (ushort)(SMOOTHING_HEADER_START_INDEX + 1);
        internal static uint SMOOTHING_START_ADDRESS = (PROFILE_AGGREGATE_HEADER_START_INDEX + 1u) * STORAGE_CHUNKSIZE;
        internal static uint PROFILE_START_ADDRESS = (SMOOTHING_START_ADDRESS + (uint)SmoothingProfile.SizeOfMe);
        // maximum profiles
        internal static int MAX_SUPPORTED_PROFILES = 7;
    }
}
