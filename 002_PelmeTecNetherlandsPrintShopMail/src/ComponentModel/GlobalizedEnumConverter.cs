/*
 * Lets property grids show enum members as localized text and turn that text back into enum
 * values. Display text comes from GlobalizationTool, keyed by the member name. Parsing reverses
 * this by localizing members until one matches, so both directions depend on the same lookup.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Globalization;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.ComponentModel
{
    public class GlobalizedEnumConverter : EnumConverter
    {
        public GlobalizedEnumConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Null values and non-string targets use the standard enum conversion unchanged.
            if (value == null || destinationType != (typeof(String)))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            return GlobalizationTool.GetLocalizedString(value.ToString());
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Each member is localized through ConvertTo and compared by exact string equality;
            // the first match in Enum.GetValues order wins, and unmatched text goes to the base
            // converter.
            if (value != null && value is string)
            {
                foreach (object enumValue in Enum.GetValues(this.EnumType))
                {
                    string localizedString = (string)this.ConvertTo(context, culture, enumValue, typeof(String));
                    if (localizedString == (string)value)
                    {
                        return enumValue;
                    }
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// True on both standard-values overrides makes the grid offer a fixed drop-down list
        /// instead of free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
