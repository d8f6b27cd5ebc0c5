/*
 * Expands gzip-format data (gzip header and trailer around deflate data) held in a byte array.
 * Decompress copies the input into a decompressing GZipStream, and the expanded bytes collect in
 * an in-memory output stream that is returned as an array.
 */
using System.IO;
using Ionic.Zlib;

namespace Sollavo.Lib.Web.Zlib
{
    /// <summary>
    /// gzip 形式のデータを展開するクラスです.
    /// </summary>
    public class Gunzip
    {
        /// <summary>
        /// gzip 形式のデータを展開します.
        /// </summary>
        public static byte[] Decompress(byte[] src)
        {
            MemoryStream output = new MemoryStream();
            // The gzip stream writes decompressed bytes into output, and the true argument leaves
            // output usable after the gzip stream is closed.
            GZipStream gzipStream = new GZipStream(output, CompressionMode.Decompress, true);
            CopyStream(new MemoryStream(src), gzipStream);
            // Closing before ToArray makes sure the last decompressed block is flushed into
            // output.
            gzipStream.Close();
            return output.ToArray();
        }

        /// <summary>
        /// ストリームの内容を別のストリームへ書き写します.
        /// </summary>
        private static void CopyStream(Stream src, Stream dest)
        {
            byte[] buffer = new byte[1024];
            // Reads up to 1024 bytes per pass and stops when Read returns 0 at the end of the
            // source.
            int readSize = src.Read(buffer, 0, buffer.Length);
            while (readSize > 0)
            {
                dest.Write(buffer, 0, readSize);
                readSize = src.Read(buffer, 0, buffer.Length);
            }
            dest.Flush();
        }
    }
}
