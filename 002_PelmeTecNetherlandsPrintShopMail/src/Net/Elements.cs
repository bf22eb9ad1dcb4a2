/*
 * Wraps an XML "File" element so its Name and Alias attributes can be read, and describes a server
 * endpoint together with a host name resolved when it is created.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Net;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net {
	internal class FileElement {

		readonly XmlElement xml;

		internal FileElement(XmlElement xml) {
			// Missing attributes come back from GetAttribute as empty strings rather than null.
			if (xml.Name != "File") {
				throw new XmlException("The FileElement class cannot be constructed by any other XML element than \"File\".", null);
			}
			this.xml = xml;
		}

		internal XmlElement Xml {
			get {
				return xml;
			}
		}

		internal string Name {
			get {
				return xml.GetAttribute("Name");
			}
		}

		internal string Alias {
			get {
				return xml.GetAttribute("Alias");
			}
		}

		public override string ToString() {
			return Alias;
		}
	}

	internal class DSServer {

		IPEndPoint remoteAddress;
		String hostName;

		internal DSServer(IPEndPoint remoteAddress) {
			this.remoteAddress = remoteAddress;
			// Construction performs a blocking reverse DNS lookup, and a failed lookup throws from
			// the constructor.
			IPHostEntry host = Dns.GetHostEntry(remoteAddress.Address);
			hostName = host.HostName;
		}

		internal IPEndPoint RemoteAddress {
			get {
				return remoteAddress;
			}
		}

		internal string HostName {
			get {
				return hostName;
			}
		}

		public override string ToString() {
			return HostName;
		}
	}
}
