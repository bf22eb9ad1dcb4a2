namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net 
{
	/// <summary>
	/// Represents a request for the information of a set
	/// </summary>
	class SetInfoRequest 
	{
		string path;

		internal SetInfoRequest (string path) 
		{
			// The path is stored as given; no check is made that it exists.
			this.path = path;
		}

		internal string Path 
		{
			get { return path; }
			set { path = value; }
		}
	}
}
