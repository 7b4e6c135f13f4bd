using System;
using System.IO;

namespace BitmapHeader
{
    /// <summary>
    /// The 14-byte file header and the 40-byte Windows 3.x info header of a .bmp file. A missing or
    /// short file leaves the header empty, so it is not valid.
    /// </summary>
    public class Windows3XHeader
    {
        private const ushort Signature_BM = 0x4D42;
        private const uint BI_RGB = 0;

        private ushort Signature;
        private uint InfoHeaderSize;
        private ushort Planes;
        private uint Compression;
        public ushort BitsPerPixel;

        public Windows3XHeader(string FileName)
        {
            byte[] header = new byte[54];
            try
            {
                using (FileStream file = File.OpenRead(FileName))
                {
                    if (file.Read(header, 0, header.Length) < header.Length)
                    {
                        return;
                    }
                }
            }
            catch (IOException)
            {
                return;
            }
            Signature = BitConverter.ToUInt16(header, 0);
            InfoHeaderSize = BitConverter.ToUInt32(header, 14);
            Planes = BitConverter.ToUInt16(header, 26);
            BitsPerPixel = BitConverter.ToUInt16(header, 28);
            Compression = BitConverter.ToUInt32(header, 30);
        }

        /// <summary>
        /// True for a 'BM' file with a 40-byte info header and one plane; Uncompressed asks as well
        /// that the pixels are stored raw (BI_RGB).
        /// </summary>
        public bool IsBitmapValid(bool Uncompressed)
        {
            bool valid = Signature == Signature_BM && InfoHeaderSize == 40 && Planes == 1;
            return valid && (!Uncompressed || Compression == BI_RGB);
        }
    }
}
