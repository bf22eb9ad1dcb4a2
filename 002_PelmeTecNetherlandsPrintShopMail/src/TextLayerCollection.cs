using System;
using System.Net.Sockets;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Properties;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Resources.Languages;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Net;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro
{
	public class TextLayerCollection : System.Collections.CollectionBase, ICloneable, INotifyPropertyValueChanged
	{
		#region NotifyPropertyValueChanged event handling
		// Declaration of the event that is fired when a property value changes
		private PelmeTec.Netherlands.ComponentModel.PropertyValueChangedEventHandler propertyValueChangedEventHandler;

		// The public event-accessor
		public event PelmeTec.Netherlands.ComponentModel.PropertyValueChangedEventHandler PropertyValueChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { propertyValueChangedEventHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { propertyValueChangedEventHandler -= value; }
		}

		// Method to fire the event with specified property-name, old and new value of the property
		protected void Fire_PropertyValueChanged(string propertyName, object oldValue, object newValue)
		{
			// Without subscribers nothing is raised and no event arguments are allocated.
			if (propertyValueChangedEventHandler != null)
			{
				PropertyChangedEventArgs p = new PropertyChangedEventArgs(propertyName);
				propertyValueChangedEventHandler(this, oldValue, newValue, p);
			}
		}
		#endregion

		public TextLayerCollection() : base()
		{ }

		/// <summary>
		/// The finalizer detaches the handler from each layer it subscribed to in Add.
		/// </summary>
		~TextLayerCollection()
		{
			foreach (TextLayer textLayer in this.List)
				textLayer.PropertyValueChanged -= new PelmeTec.Netherlands.ComponentModel.PropertyValueChangedEventHandler(this.Text_PropertyValueChanged);
		}

		public override string ToString()
		{
			string rtn = string.Empty;

			if (this.Count > 0)
			{
				// Layers are joined with the literal two-character separator \# in list order,
				// e.g. "A", "B", "C" gives A\#B\#C; an empty collection yields an empty string.
				rtn = this[0].Result.ToString();
				for (int i = 1; i < this.Count; i++)
					rtn = rtn + @"\#" + this[i].Result.ToString();
			}

			return rtn;
		}

		public void Add(TextLayer layer)
		{
			// Subscribing before adding means every stored layer forwards its text changes; layers
			// added to List directly would not be synchronized.
			layer.PropertyValueChanged += new PelmeTec.Netherlands.ComponentModel.PropertyValueChangedEventHandler(this.Text_PropertyValueChanged);
			this.List.Add(layer);
		}

		public TextLayer this[int index]
		{
			get { return (TextLayer)this.List[index]; }
		}

		public int IndexOf(TextLayer layer)
		{
			return this.List.IndexOf(layer);
		}

		#region INotifyPropertyValueChanged Members
		private void Text_PropertyValueChanged(object sender, object oldValue, object newValue, PropertyChangedEventArgs e)
		{
			TextLayer textLayer = sender as TextLayer;
			// Only string values are forwarded, so changes to other TextLayer properties never
			// reach listeners of this collection.
			if (textLayer != null && newValue is String)
			{
				// Currently we are only interested in synchronizing the text strings between [Text1..TextX)
				// Note that Fire_PropertyValueChanged may only be called from this class in this case because we do not want to
				// synchronize other 'dynamic' properties in 'TextLayer'!
				Fire_PropertyValueChanged("TextLayer" + this.IndexOf(textLayer).ToString() + ".set_ExpressionText", oldValue, newValue);
			}
		}
		#endregion

		#region ICloneable Members

		public object Clone()
		{
			TextLayerCollection rtnCollection = new TextLayerCollection();
			// Each layer is cloned and added through Add, so the copy subscribes to its own layers
			// and shares none with the original.
			foreach (TextLayer t in this)
				rtnCollection.Add((TextLayer)t.Clone());

			return rtnCollection;
		}
		#endregion
	}
}
