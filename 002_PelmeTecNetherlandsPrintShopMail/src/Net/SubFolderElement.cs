using System;
using System.Xml;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net 
{
	/// <summary>
	/// Represents a subfolder with DS-r
	/// </summary>
	class SubFolderElement 
	{
		readonly XmlElement xml;

		/// <summary>
		/// Constructs a new SubFolderElement using the given XmlElement.
		/// </summary>
		/// <param name="xml">Valid XmlElement node</param>
		internal SubFolderElement (XmlElement xml) 
		{
			// Only a SubFolder element is accepted, so the accessors below can rely on its
			// attributes and content.
			if (xml.Name != "SubFolder") 
				throw new XmlException (@"The SubFolderElement class cannot be constructed by any other XML element than ""SubFolder"".");
			this.xml = xml;
		}


		/// <summary>Gets the XmlNode</summary>
		internal XmlElement Xml 
		{
			get { return xml; }
		}

		/// <summary>Gets the Name of the subfolder</summary>
		internal String Name 
		{
			get { return xml.GetAttribute ("Name"); }
		}


		/// <summary>Gets the Alias (also known as 'description') of the subfolder</summary>
		internal String Alias 
		{
			get { return xml.GetAttribute ("Alias"); }
		}

		/// <summary>Gets the thumbnail of the subfolder</summary>
		internal byte[] ThumbnailData 
		{
			get 
			{
				// The element's inner text holds the thumbnail as Base64; invalid text makes this
				// getter throw a FormatException.
				return Convert.FromBase64String (xml.InnerText);
			}
		}

		public override string ToString ()
		{
			// The alias is what a list control shows for this object.
			return this.Alias;
		}

	}
}
