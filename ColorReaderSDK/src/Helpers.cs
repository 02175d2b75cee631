/*
 * Generic helpers for sequences, rectangular arrays and flagged tuples. Chunk splits a sequence
 * into groups at marker items, Flatten and Transpose walk a [row, column] array, and the
 * CreateRectangularArray overloads build such an array from rows, with the first row setting the
 * width.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ColorReaderSDK
{
    static class ArrayExtensions
    {
        /// <summary>
        /// A matching item opens a new group only when the current one is nonempty, and the last
        /// group is always yielded. Example: [A, b, A, c] with A matching gives [A, b] and [A, c];
        /// an empty source yields one empty group.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> Chunk<T>(this IEnumerable<T> source, Predicate<T> criterion)
        {
            var items = new List<T>();
            foreach (var line in source)
            {
                if (criterion(line))
                {
                    if (items.Count() > 0)
                    {
                        yield return items;
                        // A fresh list is needed because the yielded one now belongs to the caller
                        // and must not change afterwards.
                        items = new List<T>();
                    }
                }

                items.Add(line);
            }
            yield return items;
        }

        public static T[] Flatten<T>(this T[,] input)
        {
            // Row-major order: in a 2 x 3 array, element [1, 2] lands at 1 * 3 + 2 = 5.
            T[] flattened = new T[input.GetLength(1) * input.GetLength(0)];
            for (int row = 0; row < input.GetLength(0); row++)
            {
                for (int column = 0; column < input.GetLength(1); column++)
                {
                    flattened[row * input.GetLength(1) + column] = input[row, column];
                }
            }
            return flattened;
        }

        public static T[,] Transpose<T>(this T[,] input)
        {
            // Dimensions swap, so a 2 x 3 input gives a 3 x 2 result.
            T[,] transposed = new T[input.GetLength(1), input.GetLength(0)];
            for (int row = 0; row < input.GetLength(0); row++)
            {
                for (int column = 0; column < input.GetLength(1); column++)
                {
                    transposed[column, row] = input[row, column];
                }
            }
            return transposed;
        }

        // Also returned as [ROW, COLUMN]
        public static T[,] CreateRectangularArray<T>(this T[] array)
        {
            // Wrapping the array as a single row gives 1 x N; transposing turns it into an N x 1
            // column.
            return CreateRectangularArray(new List<T[]>() { array }).Transpose();
        }

        // Returned as [ROW, COLUMN]
        public static T[,] CreateRectangularArray<T>(this IList<T[]> arrays)
        {
            // The first row fixes the width, so an empty list fails on this index and any later
            // row of another length throws ArgumentException.
            int minorLength = arrays[0].Length;
            T[,] ret = new T[arrays.Count, minorLength];
            for (int i = 0; i < arrays.Count; i++)
            {
                var array = arrays[i];
                if (array.Length != minorLength)
                {
                    throw new ArgumentException
                        ("All arrays must be the same length");
                }
                for (int j = 0; j < minorLength; j++)
                {
                    ret[i, j] = array[j];
                }
            }
            return ret;
        }

        // Returned as [ROW, COLUMN]
        public static T[,] CreateRectangularArray<T>(this T[][] arrays)
        {
            // Same as the list overload, for a jagged array; an empty array throws
            // IndexOutOfRangeException here.
            int minorLength = arrays[0].Length;
            T[,] ret = new T[arrays.Length, minorLength];
            for (int i = 0; i < arrays.Length; i++)
            {
                var array = arrays[i];
                if (array.Length != minorLength)
                {
                    throw new ArgumentException
                        ("All arrays must be the same length");
                }
                for (int j = 0; j < minorLength; j++)
                {
                    ret[i, j] = array[j];
                }
            }
            return ret;
        }

        public static T[,] CreateRectangularArray<T>(this T[] array, int majorLength, int minorLength)
        {
            // Batch supplies rows of minorLength items, and the matrix is built from them as
            // jagged rows.
            return
                array.Batch(minorLength).Select(x => x.ToArray()).ToArray().CreateRectangularArray();
        }
    }

    static class TupleExtensions
    {
        /// <summary>
        /// Calls success with Item2 when Item1 is true, otherwise failure with no arguments, so
        /// callers map a flagged result without branching.
        /// </summary>
        internal static TResult Apply<T1, TResult>(this Tuple<bool, T1> input, Func<T1, TResult> success, Func<TResult> failure)
        {
            return input.Item1 ? success(input.Item2) : failure();
        }

        /// <summary>
        /// Same, passing Item2 and Item3 to success.
        /// </summary>
        internal static TResult Apply<T1, T2, TResult>(this Tuple<bool, T1, T2> input, Func<T1, T2, TResult> success, Func<TResult> failure)
        {
            return input.Item1 ? success(input.Item2, input.Item3) : failure();
        }
    }

    
}
