// Stand-in of the host program's plug-in framework: the base classes a plug-in and its layers
// derive from, the interface the host reaches them through, expressions, notifications and the
// image events of printing. Plain: the host calls these members, the plug-in answers through
// events that the host handles.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.Events;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.Properties;

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins
{
    public enum RenderType
    {
        Undefined,
        Print,
        SaveDialog,
        Thumbnail
    }

    public enum Severity
    {
        Error
    }

    public class Notification
    {
        public Notification(Severity severity, string message)
        {
            Severity = severity;
            Message = message;
        }

        public Severity Severity { get; private set; }
        public string Message { get; private set; }
    }

    public class Fingerprint
    {
        public string AdditionalFingerprint { get; set; }
    }

    public enum ExpressionDataType
    {
        Text
    }

    /// <summary>
    /// An expression of the host's scripting language; the host evaluates it for the current
    /// record when it is registered as the variable Scope.Name.
    /// </summary>
    [TypeConverter(typeof(ExpressionConverter))]
    public class Expression
    {
        string expressionText = string.Empty;

        public event ComponentModel.PropertyValueChangedEventHandler PropertyValueChanged;

        public ExpressionDataType ExpectedType { get; set; }
        public string Scope { get; set; }
        public string Name { get; set; }

        public string ExpressionText
        {
            get { return expressionText; }
            set
            {
                string oldValue = expressionText;
                expressionText = value;
                ComponentModel.PropertyValueChangedEventHandler handler = PropertyValueChanged;
                if (handler != null)
                    handler(this, oldValue, value, new PropertyChangedEventArgs("set_ExpressionText"));
            }
        }

        /// <summary>The host's value for the current record; the text itself when the host gives none.</summary>
        public object Result
        {
            get { return Library_PSMailAPI.EvaluateVariable(Scope, Name, ExpressionText) ?? ExpressionText; }
        }
    }

    /// <summary>Edits an expression in a property grid as its text, which the host must accept.</summary>
    public class ExpressionConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
                return base.ConvertFrom(context, culture, value);
            if (!Library_PSMailAPI.ParseExpression(text))
                throw new FormatException("Not a valid expression: " + text);
            Expression expression = new Expression();
            expression.ExpressionText = text;
            return expression;
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            Expression expression = value as Expression;
            if (expression != null && destinationType == typeof(string))
                return expression.ExpressionText;
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    public interface IPsmPlugin
    {
        string Title { get; }
        PluginPropertiesBase Properties { get; }
        XmlDocument Xml { get; set; }
        void Edit();
    }

    public delegate int GetJobIndexHandler(PsmPlugin plugin);

    /// <summary>
    /// Base of a plug-in: a user control that the host places on a layout, renders and prints.
    /// </summary>
    public abstract class PsmPlugin : UserControl
    {
        protected internal RenderType renderType = RenderType.Undefined;

        /// <summary>Raised for every image the plug-in prints; the host draws it.</summary>
        public event EventHandler<PrintImageEventArgs> PrintImage;
        /// <summary>Raised for every image the plug-in registers for the page being prepared.</summary>
        public event EventHandler<RegisterImageEventArgs> RegisterImage;
        public event EventHandler PrintProgress;
        /// <summary>Answers the index of the print job (batch) that the current record belongs to.</summary>
        public event GetJobIndexHandler GetJobIndex;

        /// <summary>The record being printed or previewed, set by the host.</summary>
        public int RecordNumber { get; set; }

        public Image Icon_16x16 { get; set; }
        public Image Icon_64x64 { get; set; }

        public virtual string Requirement { get { return string.Empty; } }

        public virtual List<Notification> QuickVerify() { return new List<Notification>(); }
        public virtual List<Notification> Verify() { return new List<Notification>(); }
        public virtual List<Notification> FinalVerify() { return new List<Notification>(); }

        public virtual void PrintInitialize() { }
        public virtual void PrintPrepare() { }
        public virtual void PrintFinalize() { }

        /// <summary>Sets the render type on the plug-in and its layers and paints them onto hDC.</summary>
        public virtual List<Notification> Render(RenderType type, IntPtr hDC)
        {
            renderType = type;
            using (Graphics graphics = Graphics.FromHdc(hDC))
            {
                OnPrint(new PaintEventArgs(graphics, ClientRectangle));
                foreach (Control control in Controls)
                {
                    PsmPluginLayer layer = control as PsmPluginLayer;
                    if (layer == null)
                        continue;
                    layer.renderType = type;
                    GraphicsState state = graphics.Save();
                    graphics.TranslateTransform(layer.Left, layer.Top);
                    layer.Print(new PaintEventArgs(graphics, layer.ClientRectangle));
                    graphics.Restore(state);
                }
            }
            return new List<Notification>();
        }

        /// <summary>Asks the host to repaint its view of the plug-in.</summary>
        protected void ReRender()
        {
            Library_PSMailAPI.UpdateCurrentView();
        }

        protected void Fire_PrintProgress()
        {
            EventHandler handler = PrintProgress;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected internal void OnPrintImage(PrintImageEventArgs e)
        {
            EventHandler<PrintImageEventArgs> handler = PrintImage;
            if (handler != null)
                handler(this, e);
        }

        protected void OnRegisterImage(RegisterImageEventArgs e)
        {
            EventHandler<RegisterImageEventArgs> handler = RegisterImage;
            if (handler != null)
                handler(this, e);
        }

        protected int OnGetJobIndex()
        {
            GetJobIndexHandler handler = GetJobIndex;
            return handler == null ? 0 : handler(this);
        }
    }

    /// <summary>A layer of a plug-in: a child control that paints with the plug-in.</summary>
    public class PsmPluginLayer : UserControl
    {
        protected internal RenderType renderType = RenderType.Undefined;

        public virtual Fingerprint Fingerprint { get { return new Fingerprint(); } }

        /// <summary>The properties of the plug-in that holds this layer.</summary>
        public PluginPropertiesBase Properties
        {
            get
            {
                IPsmPlugin plugin = Parent as IPsmPlugin;
                return plugin == null ? null : plugin.Properties;
            }
        }

        internal void Print(PaintEventArgs e)
        {
            OnPrint(e);
        }

        protected void OnPrintImage(PrintImageEventArgs e)
        {
            PsmPlugin plugin = Parent as PsmPlugin;
            if (plugin != null)
                plugin.OnPrintImage(e);
        }
    }

}

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.Events
{
    public class PrintImageEventArgs : EventArgs
    {
        public PrintImageEventArgs(string fileName, Matrix transform)
        {
            FileName = fileName;
            Transform = transform;
        }

        public string FileName { get; private set; }
        public Matrix Transform { get; private set; }
    }

    public class RegisterImageEventArgs : EventArgs
    {
        public RegisterImageEventArgs(string fileName, Matrix transform)
        {
            FileName = fileName;
            Transform = transform;
        }

        public string FileName { get; private set; }
        public Matrix Transform { get; private set; }
    }
}
