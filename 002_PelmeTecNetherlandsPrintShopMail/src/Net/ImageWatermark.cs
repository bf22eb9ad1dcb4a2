namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net
{
	/// <summary>
	/// The type of watermark of an image.
	/// </summary>
	internal enum ImageWatermark
	{
		/// <summary>
		/// No watermark, no branding logo.
		/// </summary>
		None = 0,
		/// <summary>
		/// DirectSmile watermark.
		/// </summary>
		DirectSmile = 1,
		/// <summary>
		/// Generic watermark for white labels.
		/// </summary>
		Generic = 2
	}
}
