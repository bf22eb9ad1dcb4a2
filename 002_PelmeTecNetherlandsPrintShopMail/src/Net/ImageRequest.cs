using System;
using System.Xml;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net 
{
	/// <summary>
	/// Represents an image that is yet to be fetched
	/// </summary>
	class ImageRequest 
	{
		String key;
		String setFilename;
		String textInImage;
		Int32 dpi;
		ImageWatermark watermark;
		ImageQuality quality;

		/// <summary>
		/// MinValue marks a request that has not yet been stamped.
		/// </summary>
		DateTime timeStamp = DateTime.MinValue;

		/// <summary>
		/// Constructs a new ImageRequest object
		/// </summary>
		/// <param name="key">Key for the image</param>
		/// <param name="setFilename">Optional complete location of the set. If overridden,
		/// the original location in the session is overridden for the serverside cache.
		/// Because this differs from overriding the setRequest, there's no need to reload the
		/// pgf file from disk.</param>
		/// <param name="textInImage">Text to draw into the image, usually an address</param>
		/// <param name="dpi">Resolution of the resulting image</param>
		/// <param name="watermark">Kind of watermark to add to the image</param>
		/// <param name="quality">Quality of image</param>
		internal ImageRequest (String key, String setFilename, String textInImage, Int32 dpi,
			ImageWatermark watermark, ImageQuality quality)
		{
			this.key = key;
			this.setFilename = setFilename;
			this.textInImage = textInImage;
			this.dpi = dpi;
			this.watermark = watermark;
			this.quality = quality;
		}

		internal String Key 
		{
			get { return key; }
			set { key = value; }
		}

		internal String SetFilename 
		{
			get { return setFilename; }
			set { setFilename = value; }
		}

		internal String TextInImage 
		{
			get { return textInImage; }
			set { textInImage = value; }
		}
		
		internal Int32 DPI 
		{
			get { return dpi; }
			set { dpi = value; }
		}

		internal ImageWatermark Watermark 
		{
			get { return watermark; }
			set { watermark = value; }
		}

		internal ImageQuality Quality 
		{
			get { return quality; }
			set { quality = value; }
		}

		internal DateTime TimeStamp 
		{
			get { return timeStamp; }
			set { timeStamp = value; }
		}

		internal XmlElement ToXmlElement (XmlDocument xmldoc) 
		{
			// Attribute names here form the request sent to the image service and must match what
			// it expects.
			XmlElement element = xmldoc.CreateElement ("Image");
			element.SetAttribute ("ID", this.Key);
			// A null SetFilename or TextInImage is written as an empty attribute by SetAttribute.
			element.SetAttribute ("SetFilename", this.SetFilename);
			element.SetAttribute ("TextInImage", this.TextInImage);
			// DPI is written as a plain integer in the current culture.
			element.SetAttribute ("DPI", this.DPI.ToString ());
			// Enums are sent by numeric value, so reordering or renumbering ImageWatermark or
			// ImageQuality changes what the service receives.
			element.SetAttribute ("Watermark", ((int) this.Watermark).ToString ());
			element.SetAttribute ("Quality", ((int) this.Quality).ToString ());			
			return element;
		}
	}
}
