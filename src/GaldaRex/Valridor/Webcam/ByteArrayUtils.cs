/*
 * Byte-sequence helpers: Compare tests a needle at a fixed offset, and Find locates its first
 * occurrence inside a window of an array.
 */
using System;

namespace GaldaRex.Valridor.Webcam
{
    internal class ByteArrayUtils
    {
        /// <summary>
        /// There is no bounds check, so startIndex plus needle.Length must not exceed array.Length
        /// or indexing throws. An empty needle returns true.
        /// </summary>
        public static bool Compare(Byte[] array, Byte[] needle, int startIndex)
        {
            int length = needle.Length;

            for (int i = 0, p = startIndex; i < length; i++, p++)
            {
                if (array[p] != needle[i])
                {
                    return (false);
                }
            }

            return (true);
        }

        public static int Find(byte[] array, byte[] needle, int startIndex, int count)
        {
            int needleLen = needle.Length;

            while (count >= needleLen)
            {
                // The search range stops where the needle still fits. For array {1,2,1,2,3},
                // needle {2,3}, start 0 and count 5, the 2 at index 1 is followed by 1, so the
                // window moves to start 2, count 3, and index 3 is returned.
                int i = Array.IndexOf<byte>(array, needle[0], startIndex, count - needleLen + 1);

                if (i == -1)
                    return (-1);

                int p, j;
                for (p = i, j = 0; j < needleLen; j++, p++)
                {
                    if (array[p] != needle[j])
                        break;
                }

                if (j == needleLen)
                {
                    // found needle
                    return (i);
                }

                // next search
                count -= ((i - startIndex) + 1);
                startIndex = i + 1;
            }

            return (-1);
        }
    }
}
