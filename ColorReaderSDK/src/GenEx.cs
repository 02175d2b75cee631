/*
 * Parses comma separated text into arrays: one line becomes a one-dimensional array, several lines
 * a [row, column] matrix whose rows must have equal counts or CreateRectangularArray throws.
 */
using System;
using System.Linq;

namespace ColorReaderSDK
{
    static class GenEx
    {
        // "1.00, 2.00" - for loops or Linq select
        internal static T[] LineToArray<T>(string line, Func<string, T> parser)
        {
            // Only the ends are trimmed, so "1.00, 2.00" passes " 2.00", with its leading space,
            // to the parser.
            return line.Trim(new[] { ' ', ',' }).Split(new[] { ',' }).Select(y => parser(y)).ToArray();
        }

        //"1.00, 2.00\r\n3.00, 4.00\r"
        internal static T[,] LinesToMatrix<T>(string[] lines, Func<string, T> parser)
        {
            return ArrayExtensions.CreateRectangularArray(lines.Select(x => x.Trim(new[] { ' ', ',' }).Split(new[] { ',' })).Select(ys => ys.Select(y => parser(y)).ToArray()).ToList());
        }
    }
}
