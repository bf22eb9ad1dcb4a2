/*
 * Builds the XML request document for a batch of image jobs. Callers create the request with the
 * output flags, queue ImageRequest objects through AddImageRequest, then call ToXmlDocument.
 * ToXmlDocument writes a PartnerRequest root element whose attributes carry the flags and some
 * fixed settings. Under it, an Images element holds one child per queued request, in the order
 * they were added.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net
{
    class ImagePartnerRequest : PartnerRequest
    {
        private int jobID;
        private bool preflight;
        private bool showSmilyDialog;
        private bool cropImages;
        private List<ImageRequest> imageRequests = new List<ImageRequest>();

        /// <summary>
        /// Passes -1 as the job ID, which makes ToXmlDocument leave out the JobID attribute.
        /// </summary>
        internal ImagePartnerRequest(bool cropImages, bool showSmilyDialog, bool preflight)
            : this(-1, cropImages, showSmilyDialog, preflight)
        {}

        /// <summary>Main constructor.</summary>
        internal ImagePartnerRequest(int jobID, bool cropImages, bool showSmilyDialog, bool preflight)
        {
            this.jobID = jobID;
            this.cropImages = cropImages;
            this.showSmilyDialog = showSmilyDialog;
            this.preflight = preflight;
        }

        internal int JobID
        {
            get { return jobID; }
            set { jobID = value; }
        }

        internal bool Preflight
        {
            get { return preflight; }
            set { preflight = value; }
        }

        internal bool ShowSmilyDialog
        {
            get { return showSmilyDialog; }
            set { showSmilyDialog = value; }
        }

        internal bool CropImages
        {
            get { return cropImages; }
            set { cropImages = value; }
        }

        internal void AddImageRequest(ImageRequest request)
        {
            // Overwrites any timestamp the caller set with the local time at the moment the
            // request is queued.
            request.TimeStamp = DateTime.Now;
            imageRequests.Add(request);
        }

        override internal Int32 GetCount()
        {
            // Returns the number of queued image requests, or zero if none were added.
            return imageRequests.Count;
        }

        override internal XmlDocument ToXmlDocument()
        {
            XmlDocument doc = new XmlDocument();

            // The declaration has no encoding or standalone value, and it is appended before the
            // root so it comes first.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            XmlElement root = doc.CreateElement("PartnerRequest");

            // A negative ID such as the default -1 is omitted, while 0 and above are written, so
            // 42 gives JobID="42".
            if (JobID >= 0)
            {
                root.SetAttribute("JobID", JobID.ToString());
            }
            root.SetAttribute("PartnerID", "");
            root.SetAttribute("OutputFolder", "");
            // The caller's flags map true to "On" and false to "Off"; the other attributes are
            // fixed values.
            root.SetAttribute("ImageCroping", cropImages ? "On" : "Off");
            root.SetAttribute("StreamImagesViaTCP", "On");
            root.SetAttribute("ShowSmilyDialog", showSmilyDialog ? "On" : "Off");
            root.SetAttribute("RedrawAllImages", "Off");
            root.SetAttribute("Silent", "On");
            root.SetAttribute("LastResponseFilename", "");
            root.SetAttribute("Preflight", Preflight ? "On" : "Off");
            root.SetAttribute("Language", GLOBALS.LanguageCode);
            XmlElement imgs = doc.CreateElement("Images");
            // The Images element is written even when no requests were queued.
            foreach (ImageRequest request in imageRequests)
            {
                imgs.AppendChild(request.ToXmlElement(doc));
            }
            root.AppendChild(imgs);

            doc.AppendChild(root);

            return doc;
        }
    }   
}
