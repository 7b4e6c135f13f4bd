/*
 * Declares the data shapes for Targa image headers: a header class whose fields == and != compare
 * one by one, enums for image type codes, pixel layouts and origin corners, a constant holder, and
 * two colour classes whose channels start at zero.
 */
using System;
using System.Drawing;

namespace TargaReader
{
    /// <summary>
    /// Nine single-value fields plus the five-byte colorMapSpec array make up the header, and ==
    /// and != compare all ten.
    /// </summary>
    public class TargaHeader
    {
        public Byte idLength;
        public Byte colorMapType;
        public Byte imageTypeCode;
        /// <summary>
        /// Each instance gets its own five zero bytes; SequenceEqual compares length and contents,
        /// and throws ArgumentNullException if either side's array has been set to null.
        /// </summary>
        public Byte[] colorMapSpec = new Byte[5];
        public UInt16 xOrigin;
        public UInt16 yOrigin;
        public UInt16 width;
        public UInt16 height;
        public Byte bpp;
        public Byte imageDesc;

        /// <summary>
        /// Two null operands are equal, and a null operand never equals a header.
        /// </summary>
        public static bool operator ==(TargaHeader Left, TargaHeader Right)
        {
            // Using `is null` avoids calling this operator recursively: null == null gives true,
            // and header == null gives false.
            if (Left is null || Right is null) { return Left is null && Right is null; }
            if (!(Left.idLength == Right.idLength)) { return false; }
            if (!(Left.colorMapType == Right.colorMapType)) { return false; }
            if (!(Left.imageTypeCode == Right.imageTypeCode)) { return false; }
            if (!(Left.xOrigin == Right.xOrigin)) { return false; }
            if (!(Left.yOrigin == Right.yOrigin)) { return false; }
            if (!(Left.width == Right.width)) { return false; }
            if (!(Left.height == Right.height)) { return false; }
            if (!(Left.bpp == Right.bpp)) { return false; }
            if (!(Left.imageDesc == Right.imageDesc)) { return false; }
            // The array is compared last, only after every scalar field has matched.
            if (!System.Linq.Enumerable.SequenceEqual(Left.colorMapSpec, Right.colorMapSpec)) { return false; }
            return true;
        }


        public static bool operator !=(TargaHeader Left, TargaHeader Right)
        {
            // Mirrors the null rule of ==, so null != null gives false and header != null gives
            // true.
            if (Left is null || Right is null) { return !(Left is null && Right is null); }
            if (Left.idLength != Right.idLength) { return true; }
            if (Left.colorMapType != Right.colorMapType) { return true; }
            if (Left.imageTypeCode != Right.imageTypeCode) { return true; }
            if (Left.xOrigin != Right.xOrigin) { return true; }
            if (Left.yOrigin != Right.yOrigin) { return true; }
            if (Left.width != Right.width) { return true; }
            if (Left.height != Right.height) { return true; }
            if (Left.bpp != Right.bpp) { return true; }
            if (Left.imageDesc != Right.imageDesc) { return true; }
            // Contents are compared as in ==, so != stays the exact negation of ==.
            if (!System.Linq.Enumerable.SequenceEqual(Left.colorMapSpec, Right.colorMapSpec)) { return true; }
            return false;
        }

        /// <summary>
        /// Delegates to object.Equals, which compares references, not the fields that == checks.
        /// </summary>
        public override bool Equals(Object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns the object hash rather than a hash of the header fields, in line with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode(); ;
        }

        public override string ToString()
        {
            return base.ToString();
        }
    
    };

    /// <summary>
    /// Each run-length variant is its raw counterpart plus 8; for example TGA_RGB (2) becomes
    /// TGA_RGB_RLE (10).
    /// </summary>
    public enum TGATypes
    {
        TGA_NODATA = 0,
        TGA_INDEXED = 1,  /* Raw Color-Mapped */
        TGA_RGB = 2,  /* Raw 24/32-bit */
        TGA_GRAYSCALE = 3,  /* Raw 8-bit Grayscale/Mono */
        TGA_INDEXED_RLE = 9,  /* Run-Length-Encoded Color-Mapped Targa */
        TGA_RGB_RLE = 10, /* Run-Length-Encoded 24/32 Targa */
        TGA_GRAYSCALE_RLE = 11, /* Run-Length-Encoded Grayscale Targa */
    };

    public enum TGAFormat
    {
        IMAGE_RGB = 0,
        IMAGE_RGBA = 1,
        IMAGE_LUMINANCE = 2,
    };
    /// <summary>
    /// Values use only bits 0x10 and 0x20, and TOP_RIGHT (0x30) is both bits combined.
    /// </summary>
    public enum TGAOrient
    {
        BOTTOM_LEFT = 0x00,
        BOTTOM_RIGHT = 0x10,
        TOP_LEFT = 0x20,
        TOP_RIGHT = 0x30,
    };

    internal class TargaHeaderInfoNProcessing
    {
        public const uint IMAGE_DATA_UNSIGNED_BYTE = 0;
    }

    public class rgba_t
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        /// <summary>
        /// Sets every channel to zero explicitly, which is also the default value of a byte field.
        /// </summary>
        public rgba_t()
        {
            r = 0;
            g = 0;
            b = 0;
            a = 0;
        }
    }

    public class rgb_t
    {
        public byte r;
        public byte g;
        public byte b;

        public rgb_t()
        {
            r = 0;
            g = 0;
            b = 0;
        }
    }
}
