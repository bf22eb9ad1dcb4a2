// Stand-in of the host program: puts one plug-in on a layout of the document and answers the
// requests of the scripting API (Library_PSMailAPI) from the records.
using System.Xml;
using PelmeTec.Netherlands;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro;
using PelmeTec.Netherlands.PrintShopMail60.Properties;

namespace Host
{
    internal static class Session
    {
        internal static Records Records = new Records();
        internal static HostWindow Window;

        /// <summary>Answers the scripting API's requests for this process.</summary>
        internal static void Start(Records records)
        {
            Records = records;
            Library_PSMailAPI.Initialize();
            Library_PSMailAPI.RequestEvaluateVariable += (scope, name, text) => Records.Evaluate(text);
            Library_PSMailAPI.RequestRegisterVariable += (register, scope, name, text, type, isText) => Records.Register(register, scope, name, text);
            Library_PSMailAPI.RequestParseExpression += text => Records.Parse(text);
            Library_PSMailAPI.RequestUpdateCurrentView += () => { if (Window != null) Window.UpdateView(); };
        }

        /// <summary>A plug-in on a layout of 600 x 400 points, with the settings of an Xml file if one is given.</summary>
        internal static SoldaTro CreatePlugin(string settingsFile)
        {
            SoldaTro plugin = new SoldaTro();
            plugin.Properties.__Name = "SoldaTro1";
            plugin.Properties.RequestLayoutProperties += p => new LayoutProperties(600, 400);
            plugin.Properties.IsPartOfDocument = true;
            if (settingsFile != null)
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(settingsFile);
                plugin.Xml = xml;
            }
            return plugin;
        }
    }
}
