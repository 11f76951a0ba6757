using System;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace VALVAVAN.ERG.Logic.DataAccess.Util
{
    public class ZipUtility
    {
        public ZipUtility()
        { }

        /// <summary>
        /// Compresses the input string using DeflaterOutputStream compression
        /// </summary>
        /// <param name="data">the input string to be compressed</param>
        /// <returns>an array of bytes that is the compressed version of the input string</returns>
        public static byte[] CompressData(string data)
        {
            try
            {
                byte[] buffer = Encoding.UTF8.GetBytes(data);
                var stream = new MemoryStream();

                // Close must come before ToArray because it flushes the last compressed block;
                // reading the array earlier returns incomplete data.
                Stream compressionStream = new DeflaterOutputStream(stream);
                compressionStream.Write(buffer, 0, buffer.Length);
                compressionStream.Close();
                return stream.ToArray();
            }
            catch (Exception ex)
            {
                throw new DataAccessException("Error compressing the data!", ex);
            }
        }

        /// <summary>
        /// Decompresses the input byte array using InflaterInputStream
        /// </summary>
        /// <param name="data">the input byte array to be decompressed</param>
        /// <returns>decompressed string</returns>
        public static string DecompressString(byte[] data)
        {
            var decompressed = new StringBuilder();
            int totalLength = 0;

            // A chunk boundary may split a multi-byte UTF-8 character, so one decoder reads all
            // chunks and keeps the bytes of a split character for the next one.
            byte[] buf = new byte[4096];
            Decoder decoder = Encoding.UTF8.GetDecoder();
            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buf.Length)];

            Stream stream = new InflaterInputStream(new MemoryStream(data));
            try
            {
                while (true)
                {
                    int sizeRead = stream.Read(buf, 0, buf.Length);
                    // A read of 0 marks the end of the inflated data.
                    if (sizeRead <= 0)
                        break;

                    totalLength += sizeRead;
                    decompressed.Append(chars, 0, decoder.GetChars(buf, 0, sizeRead, chars, 0));
                }
                stream.Close();
                return decompressed.ToString();
            }
            catch (Exception ex)
            {
                throw new DataAccessException("Error decompressing the data!", ex);
            }
        }
    }
}
