/*
 * Wraps a DSBGImage received as a response packet and exposes its name, width and height as
 * read-only properties that read straight from the wrapped object.
 */
using WelmeTro;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net
	{
	internal class BackgroundImageResponse : ResponsePacket
		{

        private DSBGImage dsBgImage = null;

        internal BackgroundImageResponse ( DSBGImage dsBgImage )
            {
            this.dsBgImage = dsBgImage;
            }

        internal DSBGImage DsBgImage
            {
            get
                { 
                return dsBgImage; 
                }
            }

        /// <summary>
        /// The getters read through to the wrapped object, so a null image passed to the
        /// constructor fails only when a property is read.
        /// </summary>
        internal string Name
            {
            get
                {
                return this.dsBgImage.name;
                }
            }

        internal int Width
            {
            get
                {
                return this.dsBgImage.w;
                }
            }

        internal int Height
            {
            get
                {
                return this.dsBgImage.h;
                }
            }

        }
	}
