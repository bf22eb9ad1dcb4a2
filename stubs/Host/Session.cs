// Stand-in of the host program: starts the bridge as the native host does (library, language,
// metric unit), and answers the scripting API's requests (Library_PSMailAPI) through the bridge's
// CLibraryPSMailAPI with its own native callback handler: expressions are evaluated from the
// records, variables registered, the view repainted. It puts one plug-in on a layout.
using System;
using System.Xml;
using PelmeTec.Netherlands;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro;
using PelmeTec.Netherlands.PrintShopMail60.Properties;

namespace Host
{
    internal static unsafe class Session
    {
        internal static Records Records = new Records();

        /// <summary>Raised when the plug-in asks the host to repaint its view.</summary>
        internal static event Action ViewUpdateRequested;

        static CLibraryPSMailAPI* library;
        static char* lastValue;
        static readonly object valueLock = new object();

        /// <summary>Starts the bridge once per process; later calls only change the records and the language.</summary>
        internal static void Start(Records records, string languageCode)
        {
            Records = records;
            ATL.CStringT* code = (ATL.CStringT*)Module1.@new(8u);
            Module1.CStringSet(code, languageCode);
            Module1.SetLanguageCode(code);
            Module1.CStringDestroy(code);
            Module1.delete(code);
            if (library != null)
                return;

            Module1.InitializeLibrary();
            Module1.SetMetricUnit((int)MetricUnit.Point);
            ILibraryPSMailAPICallbackHandler* handler = (ILibraryPSMailAPICallbackHandler*)Module1.@new((uint)sizeof(ILibraryPSMailAPICallbackHandler));
            handler->OnRequestEvaluateVariable = (delegate*<ILibraryPSMailAPICallbackHandler*, char*, char*, char*, char*>)&EvaluateVariable;
            handler->OnRequestRegisterVariable = (delegate*<ILibraryPSMailAPICallbackHandler*, byte, char*, char*, char*, int, byte, void>)&RegisterVariable;
            handler->OnRequestUpdateCurrentView = (delegate*<ILibraryPSMailAPICallbackHandler*, void>)&UpdateCurrentView;
            handler->OnRequestParseExpression = (delegate*<ILibraryPSMailAPICallbackHandler*, char*, byte>)&ParseExpression;
            library = Module1.CLibraryPSMailAPIConstruct((CLibraryPSMailAPI*)Module1.@new(8u), handler);
        }

        static string Text(char* text)
        {
            return text == null ? null : new string(text);
        }

        /// <summary>The expression's value for the current record, valid until the next call.</summary>
        static char* EvaluateVariable(ILibraryPSMailAPICallbackHandler* handler, char* scope, char* name, char* expressionText)
        {
            string value = Records.Evaluate(Text(expressionText) ?? string.Empty);
            lock (valueLock)
            {
                Module1.delete(lastValue);
                lastValue = (char*)Module1.@new((uint)(value.Length + 1) * 2);
                for (int i = 0; i < value.Length; i++)
                    lastValue[i] = value[i];
                return lastValue;
            }
        }

        static void RegisterVariable(ILibraryPSMailAPICallbackHandler* handler, byte register, char* scope, char* name, char* expressionText, int expectedType, byte isText)
        {
            Records.Register(register != 0, Text(scope), Text(name), Text(expressionText));
        }

        static void UpdateCurrentView(ILibraryPSMailAPICallbackHandler* handler)
        {
            Action update = ViewUpdateRequested;
            if (update != null)
                update();
        }

        static byte ParseExpression(ILibraryPSMailAPICallbackHandler* handler, char* expressionText)
        {
            return Records.Parse(Text(expressionText)) ? (byte)1 : (byte)0;
        }

        /// <summary>A plug-in framed on the whole of a layout of 600 x 400 points, with the settings of an Xml file if one is given.</summary>
        internal static SoldaTro CreatePlugin(string settingsFile)
        {
            SoldaTro plugin = new SoldaTro();
            plugin.Properties.__Name = "SoldaTro1";
            plugin.Properties.RequestLayoutProperties += p => new LayoutProperties(600, 400);
            plugin.Properties.BoundingBox = new PelmeTec.Netherlands.Drawing.Bounds(0, 0, 600, 400);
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
