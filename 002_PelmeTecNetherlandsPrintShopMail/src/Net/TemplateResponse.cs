/*
 * Parses an XML template listing into a response packet. The constructor loads the string, then
 * sorts the root's direct File and SubFolder children into two lists, wrapping each element. Path
 * and Status are read from root attributes on each access.
 */
using System.Collections.Generic;
using System.Xml;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net {
    internal class TemplateResponse : ResponsePacket {

        private readonly XmlDocument xml = null;
        private readonly List<SubFolderElement> subFolders = null;
        private readonly List<FileElement> files = null;

        internal TemplateResponse ( string xml ) {
            this.xml = new XmlDocument ();
            // A null resolver keeps the parser from fetching external DTDs or entities while
            // loading.
            this.xml.XmlResolver = null;

            // Malformed input makes LoadXml throw, so no partly built response is produced.
            this.xml.LoadXml ( xml );

            this.subFolders = new List<SubFolderElement> ();
            this.files = new List<FileElement> ();
            // Only direct children of the root are examined. Text, comments and elements with
            // other names are skipped, and deeper elements are not visited here.
            foreach ( XmlNode node in this.xml.DocumentElement.ChildNodes ) {
                if ( node is XmlElement ) {
                    XmlElement element = (XmlElement)node;
                    if ( node.Name == "File" )
                        files.Add ( new FileElement ( element ) );
                    else if ( node.Name == "SubFolder" )
                        subFolders.Add ( new SubFolderElement ( element ) );
                    }
                }
            }

        internal XmlDocument Xml {
            get {
                return this.xml;
                }
            }

        internal string Path {
            get {
                return this.xml.DocumentElement.GetAttribute ( "Path" );
                }
            }

        internal string Status {
            get {
                return this.xml.DocumentElement.GetAttribute ( "Status" );
                }
            }

        internal List<SubFolderElement> SubFolders {
            get {
                return this.subFolders;
                }
            }

        internal List<FileElement> Files {
            get {
                return this.files;
                }
            }

        }
    }
