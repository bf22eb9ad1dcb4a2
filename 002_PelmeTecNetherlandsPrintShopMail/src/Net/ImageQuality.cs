namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net
{
	/// <summary>
	/// The quality of an image.
	/// </summary>
	internal enum ImageQuality
	{
		/// <summary>
		/// Worst image quality.
		/// </summary>
		Worst = 1,
		/// <summary>
		/// Image quality level one. This is the worst quality.
		/// </summary>
		One = 1,
		/// <summary>
		/// Image quality level two.
		/// </summary>
		Two = 2,
		/// <summary>
		/// Image quality level three.
		/// </summary>
		Three = 3,
		/// <summary>
		/// Image quality level four.
		/// </summary>
		Four = 4,
		/// <summary>
		/// Image quality level five.
		/// </summary>
		Five = 5,
		/// <summary>
		/// Image quality level six.
		/// </summary>
		Six = 6,
		/// <summary>
		/// Image quality level seven.
		/// </summary>
		Seven = 7,
		/// <summary>
		/// Image quality level eight.
		/// </summary>
		Eight = 8,
		/// <summary>
		/// Image quality level nine.
		/// </summary>
		Nine = 9,
		/// <summary>
		/// Image quality level ten. This is the best quality.
		/// </summary>
		Ten = 10,
		/// <summary>
		/// Best image quality.
		/// </summary>
		Best = 10
	}
}
