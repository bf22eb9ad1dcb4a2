/*
 * Gathers order requests and writes them as one XML document: a version 1.0 declaration, then a
 * PartnerRequest root holding an Orders element with one child per order, in the order they were
 * added. Each call builds a new document and leaves the list as it is.
 */
using System;
using System.Collections.Generic;

using System.Xml;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net
{
    internal class OrderPartnerRequest : PartnerRequest
    {
        private List<OrderRequest> orders = new List<OrderRequest>();

        internal OrderPartnerRequest()
            : base()
        {
        }

        internal void AddOrderRequest(OrderRequest order)
        {
            // Overwrites any earlier timestamp with the local time at which the order is queued.
            order.TimeStamp = DateTime.Now;
            this.orders.Add(order);
        }

        internal override int GetCount()
        {
            return this.orders.Count;
        }

        internal override XmlDocument ToXmlDocument()
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));

            XmlElement xmlPartnerRequest = doc.CreateElement("PartnerRequest");

            XmlElement xmlOrders = doc.CreateElement("Orders");
            foreach (OrderRequest order in this.orders)
            {
                // Each order creates its element from this same document, which AppendChild
                // requires.
                xmlOrders.AppendChild(order.ToXmlElement(doc));
            }

            xmlPartnerRequest.AppendChild(xmlOrders);

            doc.AppendChild(xmlPartnerRequest);

            return doc;
        }
    }
}
