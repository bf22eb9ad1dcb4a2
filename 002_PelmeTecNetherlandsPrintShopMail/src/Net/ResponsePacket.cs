/*
 * Defines a base type for responses and a partner response that keeps the received DSXML value and
 * parses its xml text into a document when constructed.
 */
using System.Net.Sockets;
using System.Xml;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net {
	using WelmeTro;

	internal abstract class ResponsePacket {
		protected ResponsePacket() {
		}
	}

	internal class PartnerResponse : ResponsePacket {

		DSXML dsXml;
		XmlDocument xmldoc;

		internal PartnerResponse(DSXML xml)
			: base() {
			dsXml = xml;
			xmldoc = new XmlDocument();
			xmldoc.XmlResolver = null;
			// Malformed text throws here, so construction fails. Setting DsXml later does not
			// reparse XmlDoc.
			xmldoc.LoadXml(xml.xml);
		}

		internal DSXML DsXml {
			get {
				return dsXml;
			}
			set {
				dsXml = value;
			}
		}

		internal XmlDocument XmlDoc {
			get {
				return xmldoc;
			}
			set {
				xmldoc = value;
			}
		}
	}
}
