// Stand-in of the host program's property objects: the base that stores an object's properties
// and announces their changes (a change can be vetoed), the layout's properties, and the base
// of a plug-in's properties with its frame, document membership and state events.
using System;
using System.ComponentModel;
using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.Drawing;
using PelmeTec.Netherlands.PrintShopMail60.Properties;

namespace PelmeTec.Netherlands.PrintShopMail60.Properties
{
    public class PropertiesBase
    {
        public event PropertyValueChangingEventHandler PropertyValueChanging;
        public event PropertyValueChangedEventHandler PropertyValueChanged;

        string name;

        /// <summary>The object's name in the document, the scope of its variables; a rename can be vetoed.</summary>
        public string __Name
        {
            get { return name; }
            set
            {
                string oldValue = name;
                if (oldValue == value || !Fire_PropertyValueChanging("set___Name", oldValue, value))
                    return;
                name = value;
                Fire_PropertyValueChanged("set___Name", oldValue, value);
            }
        }

        public string Identifier { get; set; }

        public virtual void CloneFrom(PropertiesBase source)
        {
            __Name = source.__Name;
            Identifier = source.Identifier;
        }

        /// <summary>False when a listener vetoes the change.</summary>
        protected bool Fire_PropertyValueChanging(string name, object oldValue, object newValue)
        {
            PropertyValueChangingEventHandler handler = PropertyValueChanging;
            if (handler == null)
                return true;
            PropertyValueChangingEventArgs e = new PropertyValueChangingEventArgs(name);
            handler(this, oldValue, newValue, e);
            return !e.Cancel;
        }

        protected void Fire_PropertyValueChanged(string name, object oldValue, object newValue)
        {
            PropertyValueChangedEventHandler handler = PropertyValueChanged;
            if (handler != null)
                handler(this, oldValue, newValue, new PropertyChangedEventArgs(name));
        }
    }

    public class LayoutProperties : PropertiesBase
    {
        public LayoutProperties()
            : this(0, 0)
        {
        }

        public LayoutProperties(double width, double height)
        {
            LayoutSize = new Dimensions(width, height);
        }

        public Dimensions LayoutSize { get; set; }
        public bool FitToObjectSize { get; set; }
    }

    public class DataFieldProperties : PropertiesBase
    {
    }

    public class RegionalSettingsProperties : PropertiesBase
    {
    }
}

namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.Properties
{
    public delegate void IsPartOfDocumentChangedHandler(PluginPropertiesBase pluginProperties, EventArgs e);
    public delegate LayoutProperties RequestLayoutPropertiesHandler(PluginPropertiesBase pluginProperties);
    public delegate void StateChangedHandler(PluginPropertiesBase pluginProperties, bool refreshLayout);

    public class Border
    {
        public double Size { get; set; }
    }

    public class PluginPropertiesBase : PropertiesBase
    {
        bool isPartOfDocument;
        bool lockPosition;
        Bounds boundingBox = new Bounds(0, 0, 100, 100);

        public event IsPartOfDocumentChangedHandler IsPartOfDocumentChanged;
        /// <summary>Answers the properties of the layout that holds the plug-in.</summary>
        public event RequestLayoutPropertiesHandler RequestLayoutProperties;
        public event StateChangedHandler StateChanged;

        public PluginPropertiesBase()
        {
            Border = new Border();
        }

        public Border Border { get; private set; }
        public float Rotation { get; set; }
        public virtual bool SnapFrameToContent { get { return true; } }
        public virtual CMYKColor FillColor { get; set; }
        public virtual CMColor cmFillColor { get; set; }

        public virtual bool LockPosition
        {
            get { return lockPosition; }
            set { lockPosition = value; }
        }

        /// <summary>The frame on the layout, in points.</summary>
        public virtual Bounds BoundingBox
        {
            get { return boundingBox; }
            set { boundingBox = value; }
        }

        /// <summary>Set by the host when the plug-in joins or leaves a document; expressions follow.</summary>
        public bool IsPartOfDocument
        {
            get { return isPartOfDocument; }
            set
            {
                if (isPartOfDocument == value)
                    return;
                isPartOfDocument = value;
                RegisterExpressions(value);
                IsPartOfDocumentChangedHandler handler = IsPartOfDocumentChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        protected virtual void RegisterExpressions(bool register)
        {
        }

        public virtual void UpdateBounds()
        {
        }

        /// <summary>The layout's properties, or null when the plug-in is on no layout.</summary>
        protected LayoutProperties Fire_RequestLayoutProperties()
        {
            RequestLayoutPropertiesHandler handler = RequestLayoutProperties;
            return handler == null ? null : handler(this);
        }

        public void Fire_StateChanged(bool refreshLayout)
        {
            StateChangedHandler handler = StateChanged;
            if (handler != null)
                handler(this, refreshLayout);
        }
    }

    public class ImageObjectProperties : PluginPropertiesBase
    {
    }

    public class PDFPageProperties : PluginPropertiesBase
    {
    }

    public class VariableTextProperties : PluginPropertiesBase
    {
        /// <summary>Whether variable text may be laid out vertically; a host-wide setting.</summary>
        public static bool CanUseVerticalLayout { get; set; }
    }
}
