/*
 * Presents one entry of a TextLayerCollection as its own property, so a property grid can list and
 * edit text layers one by one. Each descriptor keeps the collection and an index rather than the
 * layer, so it reads whatever object sits at that index when asked. The component argument passed
 * in by the grid is ignored. Captions and descriptions are built from localized strings, and edits
 * replace only the layer's expression text.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Globalization;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.ComponentModel
{
    public class TextLayerPropertyDescriptor : PropertyDescriptor
    {
        private TextLayerCollection collection;
        private int index;

        /// <summary>
        /// The property name is "TextLayer" plus the index, e.g. index 2 gives "TextLayer2", the
        /// same pattern used when layers are registered as variables.
        /// </summary>
        public TextLayerPropertyDescriptor(TextLayerCollection list, int index) :
            base("TextLayer" + index.ToString(), null)
        {
            this.collection = list;
            this.index = index;
        }

        public override string Category
        {
            get
            {
                return GlobalizationTool.GetLocalizedString("DirectSmile");
            }
        }

        public override string DisplayName
        {
            get
            {
                string layerName = this.collection[index].LayerName;
                // An empty layer name gets a generic caption; otherwise the name is passed as the
                // first argument to the localized format string.
                if (layerName.Length == 0)
                {
                    return GlobalizationTool.GetLocalizedString("TextForUnnamedLayer");
                }
                else
                {
                    return string.Format(GlobalizationTool.GetLocalizedString("TextForLayer"), layerName);
                }
            }
        }

        public override string Description
        {
            get
            {
                return GlobalizationTool.GetLocalizedString("TextForLayer Description");
            }
        }

        public override AttributeCollection Attributes
        {
            get
            {
                List<Attribute> list = new List<Attribute>();

                foreach (Attribute a in base.Attributes)
                {
                    list.Add(a);
                }

                // Layers are ordered from 10 upwards by index, so layer 0 gets order 10 and layer
                // 3 gets 13.
                list.Add(new PropertyOrderAttribute(index + 10));
                return new AttributeCollection(list.ToArray());
            }
        }

        public override object GetValue(
            object component)
        {
            return this.collection[this.index];
        }

        public override void SetValue(
            object component, object value)
        {
            // Only the expression text is copied onto the existing layer object; the value must be
            // an Expression or the cast throws.
            this.collection[this.index].ExpressionText = ((Expression)value).ExpressionText;
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type ComponentType
        {
            get { return this.collection.GetType(); }
        }

        public override Type PropertyType
        {
            get { return this.collection[this.index].GetType(); }
        }

        /// <summary>
        /// Returning false here and in CanResetValue keeps the designer from persisting or
        /// resetting layers through this descriptor.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }
    }
}
