namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.IO
{
	/// <summary>
	/// Enumeration of quality types.
	/// </summary>
	internal enum QualityType: int
	{
		/// <summary>
		/// Preview quality.
		/// </summary>
		Preview = 0,
		/// <summary>
		/// Print quality.
		/// </summary>
		Print = 1
	}
}
