/*
 * Builds the built-in smoothing profile from two text resources of ANN parameters. Each resource
 * is split into lines, each line is trimmed of spaces and commas, and empty lines are dropped. The
 * remaining lines are grouped by Chunk with a predicate matching lines that start with "IW". Fixed
 * line offsets inside each group are then parsed as matrices or arrays of floats.
 * GetInternalSmoothProfile parses the decision parameters first, then the smoothing blocks, and
 * combines both with a fixed 0.5 threshold; it returns null if either parse fails.
 */
using System;
using System.Linq;

namespace ColorReaderSDK
{
    internal static class WolverineProfileHelpers
    {
        private static float FloatParser(string s)
        {
            // Invariant culture keeps '.' as the decimal separator whatever the machine's locale,
            // so "0.5" parses the same everywhere.
            return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Extracts the parameter for smoothing and sets internal fields.
        /// </summary>
        /// <param name="filecontent">Reference to get the data from.</param>
        /// <returns>Returns the data structure.</returns>
        private static Tuple<bool, ANNSmoothingNeeded> CreateSmoothingNeeded(string[] filecontent)
        {
            // Any exception from parsing, such as a missing line or a malformed number, leads to
            // the false result below instead of propagating.
            try
            {
                // Trimming commas and spaces first removes lines that hold only separators, so the
                // fixed offsets below count only lines with content.
                var arr = from x in filecontent
                          select x.Trim(' ', ',')
                              into y
                              where y != string.Empty
                              select y;

                // group it
                bool p(string s)
                {
                    return s.StartsWith("IW");
                }

                var lines_all = from v in arr.Chunk(p)
                                select v.ToArray()
                                     into xs
                                select new ANNSmoothingNeeded(GenEx.LinesToMatrix(xs.Skip(1).Take(15).ToArray(),
                                                                                    FloatParser),
                                                                 GenEx.LinesToMatrix(xs.Skip(17).Take(15).ToArray(),
                                                                                    FloatParser),
                                                                 GenEx.LinesToMatrix(xs.Skip(33).Take(15).ToArray(),
                                                                                    FloatParser),
                                    /* ====  actually a number: P1  ==== */
                                                                 GenEx.LinesToMatrix(xs.Skip(49).Take(1).ToArray(),
                                                                                    FloatParser),
                                    /* ====  actually a number: P2  ==== */
                                                                 GenEx.LinesToMatrix(xs.Skip(51).Take(1).ToArray(),
                                                                                    FloatParser),

                                    /* ====  actually a number: factor1  ==== */
                                                                 GenEx.LinesToMatrix(xs.Skip(53).Take(1).ToArray(),
                                                                                    FloatParser),
                                    /* ====  actually a number: factor2  ==== */
                                                                 GenEx.LinesToMatrix(xs.Skip(55).Take(1).ToArray(),
                                                                                    FloatParser),
                                    /* ====  actually a number: renorm  ==== */
                                                                 GenEx.LinesToMatrix(xs.Skip(57).Take(1).ToArray(),
                                                                                    FloatParser),
                                                                 GenEx.LineToArray(xs.Skip(59).First(), FloatParser),
                                                                 GenEx.LineToArray(xs.Skip(61).First(), FloatParser),
                                                                 GenEx.LineToArray(xs.Skip(63).First(), FloatParser),
                                                                 GenEx.LineToArray(xs.Skip(65).First(), FloatParser));
                // The query is lazy, so All is what actually parses every group; First then
                // enumerates again and builds the first group anew.
                if (lines_all.All(x => x != null))
                {
                    return Tuple.Create(true, lines_all.First());
                }
            }
            catch (Exception)
            {
            }
            return Tuple.Create(false, default(ANNSmoothingNeeded));
        }

        /// <summary>
        /// Extracts the parameter for smoothing and sets internal fields.
        /// </summary>
        /// <param name="filecontent">Reference to get the data from</param>
        /// <returns>Returns data structure.</returns>
        private static Tuple<bool, ANNApplySmooth[]> CreateSmoothANNArray(string[] filecontent)
        {
            try
            {
                // remove whitespaces...
                var arr = from x in filecontent
                          select x.Trim(' ', ',')
                              into y
                              where y != string.Empty
                              select y;

                // group it
                bool p(string s)
                {
                    return s.StartsWith("IW");
                }

                var lines_all = from v in arr.Chunk(p)
                                select v.ToArray()
                                     into xs
                                select new ANNApplySmooth(GenEx.LinesToMatrix(xs.Skip(1).Take(30).ToArray(),
                                                                                FloatParser),
                                                            GenEx.LineToArray(xs.Skip(32).First(), FloatParser),
                                                            GenEx.LineToArray(xs.Skip(34).First(), FloatParser),
                                                            GenEx.LineToArray(xs.Skip(36).First(), FloatParser),
                                                            GenEx.LineToArray(xs.Skip(38).First(), FloatParser),
                                                            GenEx.LineToArray(xs.Skip(40).First(), FloatParser),
                                                            GenEx.LineToArray(xs.Skip(42).First(), FloatParser),
                                                            GenEx.LineToArray(xs.Skip(44).First(), FloatParser));
                if (lines_all.All(x => x != null))
                {
                    // ToArray parses the groups again, giving one ANNApplySmooth per group in file
                    // order.
                    return Tuple.Create(true, lines_all.ToArray());
                }
            }
            catch (Exception)
            {
            }
            return Tuple.Create(false, default(ANNApplySmooth[]));
        }

        private static float SmoothThreshold()
        {
            // A fixed threshold, serialized as its four float bytes at the front of the profile.
            return 0.5f;
        }

        internal static SmoothingProfile GetInternalSmoothProfile()
        {
            // Splitting on both '\r' and '\n' leaves an empty entry inside each CRLF pair, which
            // the trim-and-filter step then drops.
            var sn = CreateSmoothingNeeded(ColorReaderSDK.Properties.Resources.
                                        AnnParametersIsSmoothingNeeded.
                                        Split(new[] { '\r', '\n' }));
            if (!sn.Item1)
            {
                return null;
            }

            var rr = CreateSmoothANNArray(ColorReaderSDK.Properties.Resources
                .AnnParametersSmoothing.Split(new[] { '\r', '\n' }));
            if (!rr.Item1)
            {
                return null;
            }

            // Create adds the reserved bytes and sets the checksum to the byte-truncated sum of
            // the serialized profile.
            return SmoothingProfile.Create(SmoothThreshold(), sn.Item2, rr.Item2);
        }
    }
}
