using System;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net {

	/// <summary>
	/// Delegate for the send partner request.
	/// </summary>
	internal delegate void SendPartnerRequestAsync(PartnerRequest partnerRequest);
}
