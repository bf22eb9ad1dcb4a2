namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net 
{
	/// <summary>
	/// Represents a parameter in the DSR-5 documentation.
	/// </summary>
	class Parameter 
	{
		string name;
		string _value;

		/// <summary>
		/// Name and value are kept as given; null is not rejected.
		/// </summary>
		internal Parameter (string name, string value) 
		{
			this.name = name;
			this._value = value;
		}

		internal string Name 
		{
			get { return name; }
			set { name = value; }
		}

		internal string Value 
		{
			get { return _value; }
			set { _value = value; }
		}
	}
}
