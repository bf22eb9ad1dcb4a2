using System;
using System.Collections.Generic;
using System.Xml;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net 
{
	/// <summary>
	/// Represents a SetInfoResponse from DSR-5 BackOffice
	/// </summary>
	class SetInfoResponse 
	{

		/// <summary>
		/// Contains the list of layers that has the type TEXT.  
		/// Property is read-only as a call to the constructor is needed
		/// to update this internal list.
		/// </summary>
		readonly List<string> textLayerNames = new List<string>();

		readonly XmlDocument xml;

		/// <summary>
		/// Constructs a new SetInfoResponse object using the given XML 
		/// formatted string.  
		/// </summary>
		/// <param name="xml">XML formatted string</param>
		internal SetInfoResponse(String xml)
		{
			this.xml = new XmlDocument();
			this.xml.LoadXml(xml);

			// The list is cleared before parsing so it only ever holds the layers named in this
			// one reply.
			textLayerNames.Clear();
			XmlElement layers = this.xml.DocumentElement["Layers"];
			if (layers != null) 
			{
				
				foreach (XmlNode node in layers.ChildNodes) 
				{
					// Only direct Layer children of the Layers element count; text and comment
					// nodes are skipped.
					if (node is XmlElement && node.Name == "Layer") 
					{
						XmlElement layerElement = (XmlElement) node;
						if (layerElement.GetAttribute("Type") == "TEXT") 
						{
							// A Layer without a Name attribute adds an empty string, since
							// GetAttribute returns empty rather than null.
							textLayerNames.Add(layerElement.GetAttribute("Name"));
						}
					}
				}
			}
		}


		/// <summary>
		/// Gets the XmlDocument
		/// </summary>
		internal XmlDocument Xml 
		{
			get { return xml; }
		}


		/// <summary>
		/// The width of the image for the set
		/// </summary>
		internal int Width 
		{
			get 
			{
				try 
				{
					// A missing or non-numeric Width attribute parses to an exception, so callers
					// see 0 instead of a failure.
					return int.Parse(xml.DocumentElement.GetAttribute("Width"));
				} 
				catch (Exception) 
				{
					return 0;
				}
			}
		}


		/// <summary>
		/// The height of the image for the set
		/// </summary>
		internal int Height 
		{
			get 
			{
				try 
				{
					// Same rule as Width: an absent or malformed Height reads as 0.
					return int.Parse(xml.DocumentElement.GetAttribute("Height"));
				} 
				catch (Exception) 
				{
					return 0;
				}
			}
		}


		/// <summary>
		/// List of the names of the set's text layers
		/// </summary>
		internal List<string> TextLayerNames 
		{
			get { return textLayerNames; }
		}

	}
}
