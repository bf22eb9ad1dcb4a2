/*
 * Provides a modal property-grid editor that opens an edit form on a DirectSmileProperties object.
 * The form edits that object directly, and on any result other than Cancel the object is told
 * through reflection that its state changed.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Reflection;


namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Design
	{
	internal class DSConnectionEditor : UITypeEditor
		{
		public override UITypeEditorEditStyle GetEditStyle (ITypeDescriptorContext context)
			{
			return UITypeEditorEditStyle.Modal;
			}
		public override Object EditValue (ITypeDescriptorContext context,
                                          IServiceProvider provider,
                                          Object value)
			{
			if (context.Instance is DirectSmileProperties)
				{
				EditForm form = new EditForm (context.Instance as DirectSmileProperties);
				if (form.ShowDialog () != System.Windows.Forms.DialogResult.Cancel)
					{
					// GetMethod by name finds only a public method, so a non-public handler is
					// skipped silently.
					MethodInfo mi = context.Instance.GetType ().GetMethod ("Fire_StateChanged");
					if (mi != null)
						{
						mi.Invoke (context.Instance, new Object [] { true });
						}
					}
				form.Dispose ();
				}
			// The original value is always handed back, since changes live on the instance.
			return value;
			}
		}
	}
