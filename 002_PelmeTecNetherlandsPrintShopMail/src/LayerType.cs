namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro
{
	/// <summary>
	/// Enumaration of the document layer types.
	/// </summary>
	internal enum LayerType
	{
		/// <summary>
		/// Foreground layers are above all background layers.
		/// </summary>
		Foreground = 0,
		/// <summary>
		/// Background layers are under all foreground layers.
		/// </summary>
		Background = 1
	}
}
