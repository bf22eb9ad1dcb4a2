/*
 * Wraps one root string that is given at construction and can be read or replaced through Root.
 */
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Resources.Languages;
using System.Net.Sockets;
using PelmeTec.Netherlands.ComponentModel;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net
{
	internal class TemplateRequest
	{
		private string root;

		internal TemplateRequest(string root)
		{			
			this.root = root;
		}

		internal string Root
		{
			get { return this.root; }
			// The setter stores any value, null included, without checking it.
			set { this.root = value; }
		}


	}

}
