/*
 * Holds plugin-wide settings shared through static members: a last-known host and port, numeric
 * error codes, an image cache expiration, per-request connection timeouts and the language
 * resource namespace with its default culture. All are constants except the two static strings in
 * GLOBALS_DS, which can be reassigned at run time.
 */
using System.Net.Sockets;
using System.Windows.Forms;

using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Properties;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Resources.Languages;


namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro
{
    public static class GLOBALS_DS
    {
        /// <summary>
        /// Both fields are mutable internal statics. Any code in the assembly can overwrite them,
        /// and the host starts out empty.
        /// </summary>
        internal static string LastKnownHost = string.Empty;
        /// <summary>
        /// The port is kept as text, so it has to be parsed before it can be used as a number.
        /// </summary>
        internal static string LastKnownPort = "5000";
    }

    /// <summary>
    /// Standard constants used within this plugin
    /// </summary>
	internal class CONSTANTS
	{
		#region Error constants
		/// <summary>
		/// The codes 101 and 102 are distinct integers, so the two failures can be told apart.
		/// </summary>
		internal const int Error_DongleDoesNotRespond = 101;
		internal const int Error_SmilysCouldNotBeDebited = 102;
		#endregion

		#region Other constants
		internal const int ImageFileCacheExpirationInMins = 60;
		internal const string DirectSmilePartnerID = "";
		#endregion

        #region Custom Connection Settings for DirectSmile connection
        internal static class DSConnectionSettings
        {
            /// <summary>
            /// Each kind of request has its own timeout. Print image requests allow the largest
            /// value, 240, and discovery the smallest, 1.
            /// </summary>
            internal const int TimeoutForDiscovery = 1;
            internal const int TimeoutForTemplateRequest = 10;
            internal const int TimeoutForSetInfoRequest = 10;
            internal const int TimeoutForPrintImageRequest = 240;
            internal const int TimeoutForPreviewImageRequest = 60;
            internal const int ReceiveTimeout = 120;
        }
        #endregion

		#region Misc Public objects
		internal static class Properties
		{
			internal const string LanguageNamespace = "PelmeTec.Netherlands.PrintShopMail60.Plugins.DirectSmile.Resources.Languages";
			internal const string DefaultLanguage = "en-US";						
		}
		#endregion

	}
}
