// Stand-in for the Windows Runtime (Windows.Foundation, Windows.Storage.Streams,
// Windows.Security.Cryptography and the .NET interop extensions): only the members ColorReaderSDK
// calls. Asynchronous operations are plain tasks; buffers are byte arrays.
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage.Streams;

namespace Windows.Foundation
{
    public interface IAsyncOperation<TResult> { }

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    internal class AsyncOperation<TResult> : IAsyncOperation<TResult>
    {
        internal readonly Task<TResult> Task;
        internal AsyncOperation(Task<TResult> task) { Task = task; }
        internal static IAsyncOperation<TResult> From(TResult result) { return new AsyncOperation<TResult>(System.Threading.Tasks.Task.FromResult(result)); }
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer { uint Length { get; } }

    internal class Buffer : IBuffer
    {
        internal readonly byte[] Data;
        internal Buffer(byte[] data) { Data = data; }
        public uint Length { get { return (uint)Data.Length; } }
    }
}

namespace Windows.Security.Cryptography
{
    public static class CryptographicBuffer
    {
        public static void CopyToByteArray(IBuffer buffer, out byte[] value)
        {
            value = (byte[])((Windows.Storage.Streams.Buffer)buffer).Data.Clone();
        }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        public static Task<TResult> AsTask<TResult>(this IAsyncOperation<TResult> source)
        {
            return ((AsyncOperation<TResult>)source).Task;
        }

        public static TaskAwaiter<TResult> GetAwaiter<TResult>(this IAsyncOperation<TResult> source)
        {
            return source.AsTask().GetAwaiter();
        }
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class WindowsRuntimeBufferExtensions
    {
        public static IBuffer AsBuffer(this byte[] source)
        {
            return new global::Windows.Storage.Streams.Buffer(source);
        }
    }
}
