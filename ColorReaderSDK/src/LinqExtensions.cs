/*
 * Extension helpers that force byte or item sequences to a fixed length, turn single values or
 * integers into sequences, chain list additions and split sequences into batches. The sizing
 * helpers cut longer input and pad shorter input; they differ only in which end gets the padding.
 * Results are lazy sequences built from Take, Concat or iterators, so most work happens when the
 * result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ColorReaderSDK
{
    internal static class LinqExtensions
    {
        /// <summary>
        /// Passes the sequence to func and returns its result, so a custom step can sit inside a
        /// method chain.
        /// </summary>
        public static IEnumerable<byte> Absorb(this IEnumerable<byte> input, Func<IEnumerable<byte>, IEnumerable<byte>> func)
        {
            return func(input);
        }

        /// <summary>
        /// Cuts from the end when too long and pads at the front when too short: {1,2} with size 4
        /// gives {0,0,1,2}, and {1,2,3,4,5} gives {1,2,3,4}.
        /// </summary>
        public static IEnumerable<byte> MakeSizePrefixFiller(this IEnumerable<byte> input, int size, byte filler = 0x00)
        {
            if (input.Count() > size)
                return input.Take(size);

            if (input.Count() < size)
                return Enumerable.Repeat<byte>(filler, size - input.Count()).Concat(input);

            return input;
        }

        /// <summary>
        /// Same cutting, but the padding goes after the data: {1,2} with size 4 gives {1,2,0,0}.
        /// </summary>
        public static IEnumerable<byte> MakeSizeAppendFiller(this IEnumerable<byte> input, int size, byte filler = 0x00)
        {
            if (input.Count() > size)
                return input.Take(size);

            if (input.Count() < size)
                return input.Concat(Enumerable.Repeat<byte>(filler, size - input.Count()));

            return input;
        }

        /// <summary>
        /// Generic variant that pads with default(T), such as null or zero; a size of zero or less
        /// returns an empty sequence.
        /// </summary>
        public static IEnumerable<T> MakeSize<T>(this IEnumerable<T> input, int size)
        {
            if (input.Count() >= size)
            {
                return input.Take(size);
            }
            # pragma warning disable RCS1207 // Convert anonymous method to method group.
            var fillerIEnumerable = Enumerable.Range(0, size - input.Count()).Select<int, T>((int a) => default(T));
            # pragma warning restore RCS1207 // Convert anonymous method to method group.
            return input.Concat(fillerIEnumerable);
        }

        public static IEnumerable<T> ToEnumerable<T>(this T b)
        {
            yield return b;
        }

        /// <summary>
        /// BitConverter emits the bytes in the machine's byte order, which is little-endian on
        /// typical Windows hardware, so 0x1234 becomes {0x34, 0x12}.
        /// </summary>
        public static IEnumerable<byte> ToEnumerable(this ushort v)
        {
            return BitConverter.GetBytes(v);
        }

        public static IEnumerable<byte> ToEnumerable(this uint v)
        {
            return BitConverter.GetBytes(v);
        }

        public static IEnumerable<byte> ToEnumerable(this byte b)
        {
            yield return b;
        }

        public static IEnumerable<T[]> ToEnumerableEnumerable<T>(this T b)
        {
            yield return new T[] { b };
        }

        /// <summary>
        /// Returns the same list, changed in place, so several additions can be chained.
        /// </summary>
        public static List<T> Append<T>(this List<T> collection, T item)
        {
            collection.Add(item);
            return collection;
        }

        public static List<T> AppendAll<T>(this List<T> collection, List<T> items)
        {
            collection.AddRange(items);
            return collection;
        }

        /// <summary>
        /// A fresh list is started after each yield, so batches already handed out are not changed;
        /// the last batch may be shorter, and empty input yields no batches.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Batch<T>(this IEnumerable<T> collection, int size)
        {
            var nextbatch = new List<T>(size);
            foreach (T item in collection)
            {
                nextbatch.Add(item);
                if (nextbatch.Count == size)
                {
                    yield return nextbatch;
                    nextbatch = new List<T>(size);
                }
            }

            if (nextbatch.Count > 0)
            {
                yield return nextbatch;
            }
        }

        /// <summary>
        /// Like Batch, but the last partial batch is padded: five items with batchSize 2 and pad 0
        /// give {a,b}, {c,d}, {e,0}.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> BatchWithEqualSize<T>(this IEnumerable<T> collection, int batchSize, T pad)
        {
            var nextbatch = new List<T>(batchSize);
            foreach (T item in collection)
            {
                nextbatch.Add(item);
                if (nextbatch.Count == batchSize)
                {
                    yield return nextbatch;
                    nextbatch = new List<T>(batchSize);
                }
            }

            if (nextbatch.Count > 0)
            {
                int lastBatchSize = batchSize - nextbatch.Count();
                IEnumerable<T> pads = Enumerable.Repeat(pad, lastBatchSize);
                nextbatch.AddRange(pads);
                yield return nextbatch;
            }
        }

    }
}
