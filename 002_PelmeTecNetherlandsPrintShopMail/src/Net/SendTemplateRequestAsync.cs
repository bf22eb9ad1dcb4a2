namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net
{
	/// <summary>
	/// Delegate for an asynchronous template request.
	/// </summary>
	/// <param name="templateRequest">The template request that was sent to receive this response.</param>
	internal delegate TemplateResponse SendTemplateRequestAsync(TemplateRequest templateRequest);
}
