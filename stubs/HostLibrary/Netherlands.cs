// Stand-in of the host program's managed libraries: the global settings, the scripting API that
// evaluates expressions, and the component-model, drawing and globalization helpers that
// plug-ins use. Only the members that the project's code uses; the host itself is not rebuilt.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;

namespace PelmeTec.Netherlands
{
    /// <summary>
    /// Each static Library_PSMailAPI call forwards to whichever handler is subscribed to its
    /// matching event at that moment, so a host must subscribe before plug-ins register, evaluate
    /// or parse; with no handler, evaluation gives null, parsing accepts anything, and registering
    /// or repainting does nothing. GLOBALS is read on every resource lookup, so changing
    /// LanguageCode changes later display names, descriptions and category texts. Those attributes
    /// try the embedded resource set baseName.LanguageCode, then baseName.culture, and fall back to
    /// the key itself. Bounds raises PropertyValueChanged only when Width or Height is set, passing
    /// the old and new values, while Left and Top change silently.
    /// </summary>
    public enum MetricUnit
    {
        Millimeter,
        Inch,
        Point
    }

    /// <summary>The host's global settings.</summary>
    public static class GLOBALS
    {
        public static MetricUnit MetricUnit = MetricUnit.Millimeter;
        public static string LanguageCode = "en-US";
    }

    public delegate object RequestEvaluateVariableHandler(string scope, string name, string expressionText);
    public delegate void RequestRegisterVariableHandler(bool register, string scope, string name, string expressionText, PrintShopMail60.Plugins.ExpressionDataType expectedType, bool isText);
    public delegate void RequestUpdateCurrentViewHandler();
    public delegate bool RequestParseExpressionHandler(string expressionText);

    /// <summary>
    /// The scripting API: plug-ins register their expressions as variables, and the host answers
    /// the requests raised here (it evaluates and parses expressions and repaints its view).
    /// </summary>
    public static class Library_PSMailAPI
    {
        public static event RequestEvaluateVariableHandler RequestEvaluateVariable;
        public static event RequestRegisterVariableHandler RequestRegisterVariable;
        public static event RequestUpdateCurrentViewHandler RequestUpdateCurrentView;
        public static event RequestParseExpressionHandler RequestParseExpression;

        /// <summary>Prepares the API for a session; the stand-in has nothing to prepare.</summary>
        public static void Initialize()
        {
        }

        public static void RegisterVariable(bool register, string scope, string name, string expressionText, PrintShopMail60.Plugins.ExpressionDataType expectedType, bool isText)
        {
            RequestRegisterVariableHandler handler = RequestRegisterVariable;
            if (handler != null)
                handler(register, scope, name, expressionText, expectedType, isText);
        }

        /// <summary>The host's value of the variable's expression for the current record, or null when nobody answers.</summary>
        public static object EvaluateVariable(string scope, string name, string expressionText)
        {
            RequestEvaluateVariableHandler handler = RequestEvaluateVariable;
            return handler == null ? null : handler(scope, name, expressionText);
        }

        public static void UpdateCurrentView()
        {
            RequestUpdateCurrentViewHandler handler = RequestUpdateCurrentView;
            if (handler != null)
                handler();
        }

        /// <summary>True when the host accepts the expression (or nobody is asked).</summary>
        public static bool ParseExpression(string expressionText)
        {
            RequestParseExpressionHandler handler = RequestParseExpression;
            return handler == null || handler(expressionText);
        }
    }
}

namespace PelmeTec.Netherlands.ComponentModel
{
    public delegate void PropertyValueChangedEventHandler(object sender, object oldValue, object newValue, PropertyChangedEventArgs e);

    public class PropertyValueChangingEventArgs : CancelEventArgs
    {
        public PropertyValueChangingEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; private set; }
    }

    public delegate void PropertyValueChangingEventHandler(object sender, object oldValue, object newValue, PropertyValueChangingEventArgs e);

    public interface INotifyPropertyValueChanged
    {
        event PropertyValueChangedEventHandler PropertyValueChanged;
    }

    /// <summary>Offers the descriptions that the host sets as a property's standard values.</summary>
    public class DescriptionConverter<T> : StringConverter
    {
        public static string[] Descriptions { get; set; }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return Descriptions != null;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(Descriptions ?? new string[0]);
        }
    }

    public class LayoutSizeDescriptionConverter : DescriptionConverter<LayoutSizeDescriptionConverter>
    {
    }

    public class PageSizeDescriptionConverter : DescriptionConverter<PageSizeDescriptionConverter>
    {
    }

    public class PaperTrayNameConverter : DescriptionConverter<PaperTrayNameConverter>
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; private set; }
    }
}

namespace PelmeTec.Netherlands.Drawing
{
    using PelmeTec.Netherlands.ComponentModel;

    /// <summary>A frame in points; width and height changes are announced with the old value.</summary>
    public class Bounds
    {
        float left, top, width, height;

        public event PropertyValueChangedEventHandler PropertyValueChanged;

        public Bounds(float left, float top, float width, float height)
        {
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
        }

        public Bounds(Bounds source)
            : this(source.left, source.top, source.width, source.height)
        {
        }

        public float Left { get { return left; } set { left = value; } }
        public float Top { get { return top; } set { top = value; } }

        public float Width
        {
            get { return width; }
            set { float old = width; width = value; Fire("set_Width", old, value); }
        }

        public float Height
        {
            get { return height; }
            set { float old = height; height = value; Fire("set_Height", old, value); }
        }

        void Fire(string name, float oldValue, float newValue)
        {
            PropertyValueChangedEventHandler handler = PropertyValueChanged;
            if (handler != null)
                handler(this, oldValue, newValue, new PropertyChangedEventArgs(name));
        }
    }

    public class Dimensions
    {
        public Dimensions(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class CMYKColor
    {
    }

    /// <summary>A colour: red, green, blue and alpha from 0 to 1.</summary>
    public class CMColor
    {
        public CMColor(double red, double green, double blue, double alpha)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }

        public double Red { get; private set; }
        public double Green { get; private set; }
        public double Blue { get; private set; }
        public double Alpha { get; private set; }

        public override bool Equals(object obj)
        {
            CMColor other = obj as CMColor;
            return other != null && Red == other.Red && Green == other.Green && Blue == other.Blue && Alpha == other.Alpha;
        }

        public override int GetHashCode()
        {
            return Red.GetHashCode() ^ Green.GetHashCode() ^ Blue.GetHashCode() ^ Alpha.GetHashCode();
        }
    }

    public class ColorSpace
    {
    }

    public class ICCProfile
    {
    }

    public class Seperation
    {
    }

    public class TiffEps
    {
    }

    /// <summary>Colour management; the stand-in has one workspace that leaves colours as they are.</summary>
    public class ColorManager
    {
        public static ColorManager workspace = new ColorManager();

        public Bitmap ColorMatchBitmapToOutput(Bitmap bitmap, string outputProfile)
        {
            return bitmap;
        }
    }
}

namespace PelmeTec.Netherlands.Globalization
{
    internal static class Lookup
    {
        /// <summary>
        /// The text of key in the resources baseName.&lt;GLOBALS.LanguageCode&gt; of the type's assembly,
        /// else in baseName.&lt;culture&gt;, else the key itself.
        /// </summary>
        internal static string Text(Type type, string baseName, string culture, string key)
        {
            Assembly assembly = type.Assembly;
            foreach (string code in new[] { GLOBALS.LanguageCode, culture })
            {
                string name = baseName + "." + code;
                if (Array.IndexOf(assembly.GetManifestResourceNames(), name + ".resources") < 0)
                    continue;
                string text = new ResourceManager(name, assembly).GetString(key);
                if (text != null)
                    return text;
            }
            return key;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class GlobalizedDisplayNameAttribute : DisplayNameAttribute
    {
        readonly Type type;
        readonly string baseName, culture, key;

        public GlobalizedDisplayNameAttribute(Type type, string baseName, string culture, string key)
        {
            this.type = type;
            this.baseName = baseName;
            this.culture = culture;
            this.key = key;
        }

        public override string DisplayName { get { return Lookup.Text(type, baseName, culture, key); } }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class GlobalizedDescriptionAttribute : DescriptionAttribute
    {
        readonly Type type;
        readonly string baseName, culture, key;

        public GlobalizedDescriptionAttribute(Type type, string baseName, string culture, string key)
        {
            this.type = type;
            this.baseName = baseName;
            this.culture = culture;
            this.key = key;
        }

        public override string Description { get { return Lookup.Text(type, baseName, culture, key); } }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class GlobalizedCategoryAttribute : CategoryAttribute
    {
        readonly Type type;
        readonly string baseName, culture;

        public GlobalizedCategoryAttribute(Type type, string baseName, string culture, string key, int order)
            : base(key)
        {
            this.type = type;
            this.baseName = baseName;
            this.culture = culture;
            Order = order;
        }

        public int Order { get; private set; }

        protected override string GetLocalizedString(string value)
        {
            return Lookup.Text(type, baseName, culture, value);
        }
    }
}
