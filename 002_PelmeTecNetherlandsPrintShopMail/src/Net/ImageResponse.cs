/*
 * Wraps a DSImage and exposes its key as separate lines and its position and size as read-only
 * properties.
 */
using System;
using WelmeTro;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net
{
    class ImageResponse : ResponsePacket
    {
        private DSImage dsImage;

        internal ImageResponse(DSImage dsImage)
        {
            this.dsImage = dsImage;
        }

        internal DSImage DsImage
        {
            get { return dsImage; }
        }

        internal String[] Keys
        {
            // Splits only on CRLF and drops empty entries, so "a\r\n\r\nb" gives ["a","b"] and an
            // empty key gives an empty array.
            get { return dsImage.key.Split(new String[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries); }
        }

        internal int Left
        {
            get { return dsImage.x; }
        }

        internal int Top
        {
            get { return dsImage.y; }
        }

        internal int Width
        { 
            get { return dsImage.w; }
        }

        internal int Height
        {
            get { return dsImage.h; }
        }
    }
}
