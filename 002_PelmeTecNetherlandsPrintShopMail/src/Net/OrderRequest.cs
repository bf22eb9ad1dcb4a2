/*
 * Defines a request abstraction with a count and an XML document form. It also defines an order
 * that carries a name, a timestamp and a list of name/value parameters, and can write itself as an
 * Order XML element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net
	{
	internal abstract class PartnerRequest
		{
		internal abstract int GetCount ();
		internal abstract XmlDocument ToXmlDocument ();
		}

	internal class OrderRequest
		{
		private string name;
		private DateTime timeStamp = DateTime.MinValue;

		private List<Parameter> parameters = new List<Parameter> ();

		internal OrderRequest (string name)
			{
			this.name = name;
			}

		internal string Name
			{
			get
				{
				return name;
				}
			set
				{
				name = value;
				}
			}

		internal DateTime TimeStamp
			{
			get
				{
				return timeStamp;
				}
			set
				{
				timeStamp = value;
				}
			}

		internal List<Parameter> Parameters
			{
			get
				{
				return parameters;
				}
			set
				{
				parameters = value;
				}
			}

		#region Xml

		/// <summary>
		/// Builds an Order element with one Parameter child per list entry, in list order.
		/// TimeStamp is not written, and the element still has to be appended by the caller.
		/// </summary>
		internal XmlElement ToXmlElement (XmlDocument xmldoc)
			{
			XmlElement parent = xmldoc.CreateElement ("Order");
			parent.SetAttribute ("Name", Name);

			foreach (Parameter p in Parameters)
				{
				XmlElement param = xmldoc.CreateElement ("Parameter");
				param.SetAttribute ("Name", p.Name);
				param.SetAttribute ("Value", p.Value);
                parent.AppendChild ( param );
				}

			return parent;
			}
		#endregion

		}
	}
