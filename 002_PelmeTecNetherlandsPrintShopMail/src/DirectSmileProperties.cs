/*
 * Holds the settings of a plugin frame that shows a background image from a configured host, port
 * and image set, along with a list of text layers, and keeps the frame sized to that image. Bounds
 * assignments made through the BoundingBox setter run SnapBounds. With layout information from
 * Fire_RequestLayoutProperties and a non-empty BackgroundImageSize, SnapBounds keeps the image's
 * aspect ratio or snaps the frame to a layout corner. UpdateBounds re-runs this when the snap
 * mode, the image size or document membership changes. GetProperties places one
 * TextLayerPropertyDescriptor per layer ahead of the reflected properties, and layer edits are
 * re-raised as this object's change events.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Reflection;

using LibPSMAPI = PelmeTec.Netherlands.Library_PSMailAPI;

using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.Drawing;
using PelmeTec.Netherlands.PrintShopMail60.Properties;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.Properties;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.Design;
using PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro.ComponentModel;

using PelmeTec.Netherlands.Globalization;


namespace PelmeTec.Netherlands.PrintShopMail60.Plugins.SoldaTro
{
    public class DirectSmileProperties : PluginPropertiesBase, ICustomTypeDescriptor
    {
        /// <summary>
        /// Hooks document-membership changes to recompute bounds and forwards edits made inside the
        /// initial layer collection; the bounds handler is attached only once the BoundingBox
        /// setter stores new bounds.
        /// </summary>
        public DirectSmileProperties()
            : base()
        {
            this.IsPartOfDocumentChanged += this.DirectSmileProperties_IsPartOfDocumentChanged;
            this.textLayers.PropertyValueChanged += this.textLayers_PropertyValueChanged;
        }

        ~DirectSmileProperties()
        {
            this.IsPartOfDocumentChanged -= this.DirectSmileProperties_IsPartOfDocumentChanged;
            this.BoundingBox.PropertyValueChanged -= BoundingBox_PropertyValueChanged;
        }

        public override void CloneFrom(PropertiesBase source)
        {
            // Assigning BackgroundImageSize runs UpdateBounds when the size differs, so the copied
            // image size already applies before base.CloneFrom runs.
            if (source is DirectSmileProperties)
            {
                // don't forget to clone as well any property that is
                // private/protected
                this.BackgroundImageSize = ((DirectSmileProperties)source).BackgroundImageSize;
            }

            base.CloneFrom(source); // to be done as last step
        }

        /// <summary>
        /// Snapping to content is always off here; the attributes hide it and mark it read-only in
        /// the grid.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public override bool SnapFrameToContent
        {
            get
            {
                return false;
            }
        }

        public override bool LockPosition
        {
            get
            {
                return base.LockPosition;
            }
            // Corner modes require a locked position, so unlocking while snapped switches the mode
            // to No; that setter writes base.LockPosition directly and so does not re-enter this
            // override.
            set
            {
                base.LockPosition = value;

                if (!value && this.SnapFrameToLayout != SnapToLayout.No)
                {
                    this.SnapFrameToLayout = SnapToLayout.No;
                }
            }
        }

        protected override void RegisterExpressions(bool register)
        {
            base.RegisterExpressions(register);
        }

        /// <summary>
        /// Registers or unregisters one variable per layer with the host library, passing the same
        /// flag for every layer. On registration each layer first gets this object's __Name as its
        /// scope and "TextLayer" plus its index as its name, e.g. TextLayer0, TextLayer1; on
        /// unregistration the stored names are reused. It reads this.TextLayers, so the collection
        /// must be swapped between an unregister call and a register call.
        /// </summary>
        private void RegisterTextLayers(bool register)
        {
            for (int i = 0; i < this.TextLayers.Count; i++)
            {
                TextLayer tl = this.TextLayers[i];
                if (register)
                {
                    tl.Scope = this.__Name;
                    tl.Name = "TextLayer" + i;
                }
                LibPSMAPI.RegisterVariable(register, this.__Name, tl.Name, tl.ExpressionText, tl.ExpectedType, true);
            }
        }

        /// <summary>
        /// Undefined is the starting value of the field and is hidden from the grid; SnapBounds
        /// leaves bounds untouched while it is set, and UpdateBounds replaces it with No.
        /// </summary>
        [TypeConverter(typeof(GlobalizedEnumConverter))]
        public enum SnapToLayout
        {
            No,

            TopLeft,

            BottomRight,

            [Browsable(false)]
            Undefined
        }

        private SnapToLayout snapFrameToLayout = SnapToLayout.Undefined;

        [GlobalizedDisplayName(typeof(DirectSmileProperties), CONSTANTS.Properties.LanguageNamespace, CONSTANTS.Properties.DefaultLanguage, "Snap Frame to Layout")]
        [GlobalizedDescription(typeof(DirectSmileProperties), CONSTANTS.Properties.LanguageNamespace, CONSTANTS.Properties.DefaultLanguage, "Snap Frame to Layout Description")]
        [GlobalizedCategory(typeof(PluginPropertiesBase), "PelmeTec.Netherlands.PrintShopMail60.Resources.Languages", "en-US", "Frame", 1)]
        [RefreshProperties(RefreshProperties.All)]
        [PropertyOrder(1)]
        public SnapToLayout SnapFrameToLayout
        {
            get
            {
                return this.snapFrameToLayout;
            }

            set
            {
                // An unchanged value returns before any event fires, and a false result from
                // Fire_PropertyValueChanging vetoes the change and keeps the old mode.
                if (this.snapFrameToLayout == value)
                {
                    return;
                }

                SnapToLayout oldValue = this.snapFrameToLayout;

                // notify UI
                if (!this.Fire_PropertyValueChanging(MethodInfo.GetCurrentMethod().Name, oldValue, value))
                {
                    return;
                }

                this.snapFrameToLayout = value;

                this.Fire_PropertyValueChanged(MethodInfo.GetCurrentMethod().Name, oldValue, value);

                // Any mode other than No locks the position through base, skipping the
                // LockPosition override, clears the rotation and lets UpdateBounds place the frame
                // over the layout; No only unlocks. The field is set before this point because
                // UpdateBounds and SnapBounds read it.
                if (value != SnapToLayout.No)
                {
                    if (!base.LockPosition)
                    {
                        base.LockPosition = true;
                    }
                    this.Rotation = 0;
                    this.UpdateBounds();
                }
                else
                {
                    if (base.LockPosition)
                    {
                        base.LockPosition = false;
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the host most recently set on any instance, read once when this object is
        /// created.
        /// </summary>
        private string host = GLOBALS_DS.LastKnownHost;

        [GlobalizedDisplayName(typeof(DirectSmileProperties), CONSTANTS.Properties.LanguageNamespace, CONSTANTS.Properties.DefaultLanguage, "Host")]
        [GlobalizedDescription(typeof(DirectSmileProperties), CONSTANTS.Properties.LanguageNamespace, CONSTANTS.Properties.DefaultLanguage, "Host Description")]
        [GlobalizedCategory(typeof(DirectSmileProperties), CONSTANTS.Properties.LanguageNamespace, CONSTANTS.Properties.DefaultLanguage, "DirectSmile", 15)]
        [Editor(typeof(DSConnectionEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [TypeConverter(typeof(TypeConverter))]
        [PropertyOrder(1)]
        [RefreshProperties(RefreshProperties.All)]
        public string Host
        {
            get
            {
                return this.host;
            }
            set
            {
                if (this.host == value)
                {
                    return;
                }

                string oldValue = string.Copy(this.host);

                // notify UI
                if (!this.Fire_PropertyValueChanging(MethodInfo.GetCurrentMethod().Name, oldValue, value))
                {
                    return;
                }

                this.host = value;

                this.Fire_PropertyValueChanged(MethodInfo.GetCurrentMethod().Name, oldValue, value);

                // saving last host for new plugins
                GLOBALS_DS.LastKnownHost = this.host;
            }
        }


        private string imageSet = string.Empty;

        [GlobalizedDisplayName(typeof(DirectSmileProperties), CONSTANTS.Properties.LanguageNamespace, CONSTANTS.Properties.DefaultLanguage, "Image Set")]
        [GlobalizedDescription(typeof(DirectSmileProperties), CONSTANTS.Properties.LanguageNamespace, CONSTANTS.Properties.DefaultLanguage, "Image Set Description")]
        [GlobalizedCategory(typeof(DirectSmileProperties), CONSTANTS.Properties.LanguageNamespace, CONSTANTS.Properties.DefaultLanguage, "DirectSmile", 15)]
        [Editor(typeof(DSConnectionEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [TypeConverter(typeof(TypeConverter))]
        [PropertyOrder(3)]
        [RefreshProperties(RefreshProperties.All)]
        public string ImageSet
        {
            get
            {
                return this.imageSet;
            }
            set
            {
                if (this.imageSet == value)
                {
                    return;
                }

                string oldValue = string.Copy(this.imageSet);

                // notify UI
                if (!this.Fire_PropertyValueChanging(MethodInfo.GetCurrentMethod().Name, oldValue, value))
                {
                    return;
                }

                this.imageSet = value;

                this.Fire_PropertyValueChanged(MethodInfo.GetCurrentMethod().Name, oldValue, value);
            }
        }

        /// <summary>
        /// Both fill colours are hidden and read-only in the grid but still pass straight through
        /// to the base class.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [Obsolete]
        public override CMYKColor FillColor
        {
            get
            {
                return base.FillColor;
            }

            set
            {
                base.FillColor = value;
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public override CMColor cmFillColor
        {
            get
            {
                return base.cmFillColor;
            }

            set
            {
                base.cmFillColor = value;
            }
        }

        /// <summary>
        /// The change handler on this collection moves with it whenever TextLayers is replaced.
        /// </summary>
        private TextLayerCollection textLayers = new TextLayerCollection();

        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public TextLayerCollection TextLayers
        {
            get
            {
                return this.textLayers;
            }

            // Order matters here. The handler is detached and the old layers are unregistered
            // while the field still holds the old collection, then the new layers are registered
            // and hooked. Registration happens only while the frame is part of a document. The
            // changed event fires even when the same collection is assigned, and there is no veto
            // step.
            set
            {
                TextLayerCollection oldValue = this.textLayers;
                this.textLayers.PropertyValueChanged -= this.textLayers_PropertyValueChanged;

                if (this.IsPartOfDocument)
                {
                    this.RegisterTextLayers(false);
                }

                this.textLayers = value;

                if (this.IsPartOfDocument)
                {
                    this.RegisterTextLayers(true);
                }

                this.textLayers.PropertyValueChanged += this.textLayers_PropertyValueChanged;
                this.Fire_PropertyValueChanged("TextLayers", oldValue, value);
            }
        }

        /// <summary>
        /// Re-raises a layer edit as a change of this object, keeping the layer's property name.
        /// </summary>
        private void textLayers_PropertyValueChanged(object sender, object oldValue, object newValue, PropertyChangedEventArgs e)
        {
            this.Fire_PropertyValueChanged(e.PropertyName, oldValue, newValue);
        }

        /// <summary>
        /// A 0x0 size counts as no background, and in that case SnapBounds returns the requested
        /// bounds as they are.
        /// </summary>
        private System.Drawing.Size backgroundImageSize = new System.Drawing.Size(0, 0);

        [Browsable(false)]
        public System.Drawing.Size BackgroundImageSize
        {
            get
            {
                return this.backgroundImageSize;
            }
            // Only a different size triggers UpdateBounds; this property raises no change events.
            set
            {
                if (value == this.backgroundImageSize)
                {
                    return; // then leave
                }

                this.backgroundImageSize = value;

                this.UpdateBounds();
            }
        }

        /// <summary>
        /// Starts true on every new instance and is a plain flag with no events.
        /// </summary>
        private bool connectionRefreshNeeded = true;

        [Browsable(false)]
        public bool ConnectionRefreshNeeded
        {
            get
            {
                return this.connectionRefreshNeeded;
            }
            set
            {
                this.connectionRefreshNeeded = value;
            }
        }

        private bool showSmilyDialog = false;

        /// <summary>
        /// Hidden from the grid, but it uses the same veto and change events as the visible
        /// settings.
        /// </summary>
        [Browsable(false)]
        public bool ShowSmilyDialog
        {
            get
            {
                return this.showSmilyDialog;
            }
            set
            {
                if (this.showSmilyDialog == value)
                {
                    return;
                }

                bool oldValue = this.showSmilyDialog;

                // notify UI
                if (!this.Fire_PropertyValueChanging(MethodInfo.GetCurrentMethod().Name, oldValue, value))
                {
                    return;
                }

                this.showSmilyDialog = value;

                this.Fire_PropertyValueChanged(MethodInfo.GetCurrentMethod().Name, oldValue, value);
            }
        }

        /// <summary>
        /// Like the host, starts from the port most recently set on any instance.
        /// </summary>
        private string port = GLOBALS_DS.LastKnownPort;

        [Browsable(false)]
        public string Port
        {
            get
            {
                return this.port;
            }
            set
            {
                if (this.port == value)
                {
                    return;
                }

                string oldValue = string.Copy(this.port);

                // notify UI
                if (!this.Fire_PropertyValueChanging(MethodInfo.GetCurrentMethod().Name, oldValue, value))
                {
                    return;
                }

                this.port = value;

                this.Fire_PropertyValueChanged(MethodInfo.GetCurrentMethod().Name, oldValue, value);

                // saving last port for new plugins
                GLOBALS_DS.LastKnownPort = this.port;
            }
        }

        /// <summary>
        /// UpdateBounds does nothing while IsPartOfDocument is false, so bounds are recomputed only
        /// when the frame belongs to a document.
        /// </summary>
        void DirectSmileProperties_IsPartOfDocumentChanged(PluginPropertiesBase pluginProperties, EventArgs e)
        {
            this.UpdateBounds();
        }

        public override Bounds BoundingBox
        {
            get
            {
                return base.BoundingBox;
            }

            // Each assignment, including the ones made by UpdateBounds, is snapped against the
            // current bounds, and an unchanged result is not stored. The width and height handler
            // moves from the old Bounds object to the new one, so only the stored instance reports
            // direct edits.
            set
            {
                Bounds newBounds = SnapBounds(this.BoundingBox, value);

                if (this.BoundingBox != newBounds)
                {
                    this.BoundingBox.PropertyValueChanged -= BoundingBox_PropertyValueChanged;
                    base.BoundingBox = newBounds;
                    this.BoundingBox.PropertyValueChanged += BoundingBox_PropertyValueChanged;
                }
            }
        }

        /// <summary>
        /// Handles direct edits to the width or height of the stored bounds. It rebuilds the
        /// previous bounds from the old value and passes them to SnapBounds with the edited bounds,
        /// so the proportional branch can tell which side changed. For example, with a 200x100
        /// image and a 100x50 frame, setting the height to 80 gives the ratio 80/100 and a 160x80
        /// frame, while setting the width to 150 gives 0.75 and 150x75. The result is assigned
        /// through the setter, which snaps it once more.
        /// </summary>
        private void BoundingBox_PropertyValueChanged(object sender, object oldValue, object newValue, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "set_Width":
                    this.BoundingBox = SnapBounds(new Bounds(this.BoundingBox.Left, this.BoundingBox.Top, (float)oldValue, this.BoundingBox.Height), this.BoundingBox);
                    break;

                case "set_Height":
                    this.BoundingBox = SnapBounds(new Bounds(this.BoundingBox.Left, this.BoundingBox.Top, this.BoundingBox.Width, (float)oldValue), this.BoundingBox);
                    break;

                default:

                    break;
            }
        }

        // used for resizing, while UpdateBounds() is used for redraw / reload plugin properties warps
        Bounds SnapBounds(Bounds currentBounds, Bounds desiredBounds)
        {
            // Starts from the desired bounds and changes them only when the host supplies layout
            // properties, the mode is not Undefined and a background size is known.
            float top = desiredBounds.Top, left = desiredBounds.Left, width = desiredBounds.Width, height = desiredBounds.Height;

            LayoutProperties layoutProperties = this.Fire_RequestLayoutProperties();
            if (layoutProperties != null && this.SnapFrameToLayout != SnapToLayout.Undefined)
            {
                System.Drawing.Size background = this.BackgroundImageSize;

                // background present?
                if (!background.IsEmpty)
                {
                    SnapToLayout snapFrameToLayout = this.SnapFrameToLayout;
                    // When the layout fits to object size, corner snapping is ignored and the
                    // frame is kept proportional instead.
                    if (layoutProperties.FitToObjectSize)
                    {
                        snapFrameToLayout = SnapToLayout.No;
                    }

                    // Proportional mode scales the image by one side, the height when only the
                    // height moved and the width otherwise; e.g. a 200x100 image with a desired
                    // width of 300 gives ratio 1.5 and a 300x150 frame.
                    if (snapFrameToLayout == SnapToLayout.No) // fit proportional
                    {
                        // if no prop. changed, fall to width
                        float ratio = FloatEquals(width, currentBounds.Width) && !FloatEquals(height, currentBounds.Height) ? height / BackgroundImageSize.Height : width / BackgroundImageSize.Width;

                        width = ratio * BackgroundImageSize.Width;
                        height = ratio * BackgroundImageSize.Height;
                    }
                    else // snap to layout
                    {
                        // to find out proportional ratio of width or height
                        float ratio = Math.Min(width / BackgroundImageSize.Width, height / BackgroundImageSize.Height);

                        // The smaller ratio fits the whole image inside the desired box: a 600x400
                        // box and a 300x100 image give ratios 2 and 4, so the frame becomes
                        // 600x200.
                        width = ratio * BackgroundImageSize.Width;
                        height = ratio * BackgroundImageSize.Height;

                        // TopLeft keeps the requested left and top, which UpdateBounds sets to
                        // 0,0; BottomRight moves the frame so its far corner meets the layout
                        // size, which in the example above gives left 0 and top 200.
                        if (this.SnapFrameToLayout == SnapToLayout.BottomRight)
                        {
                            left = (float)((Dimensions)layoutProperties.LayoutSize).Width - width;
                            top = (float)((Dimensions)layoutProperties.LayoutSize).Height - height;
                        }
                    }
                }
            }

            return new Bounds(left, top, width, height);
        }

        /// <summary>
        /// The tolerance keeps float rounding from making an untouched side look changed when
        /// SnapBounds chooses the ratio.
        /// </summary>
        bool FloatEquals(float value1, float value2)
        {
            // The tolerance is 10^-3 points.
            return Math.Abs(value1 - value2) < Math.Pow(10, -3);
        }


        public override void UpdateBounds()
        {
            // there's no layout when the plugin is not part of a document
            if (!this.IsPartOfDocument)
            {
                return;
            }

            LayoutProperties layoutProperties = this.Fire_RequestLayoutProperties();

            // leave function, then size has been changed implicitly by constructor
            if (layoutProperties == null)
            {
                return;
            }

            if (this.SnapFrameToLayout == SnapToLayout.No || this.SnapFrameToLayout == SnapToLayout.Undefined)
            {
                // Assigning a copy forces it through the BoundingBox setter, so the current bounds
                // are snapped again; a loaded frame whose mode is still Undefined is kept as saved.
                this.BoundingBox = new Bounds(this.BoundingBox);
            }
            else
            {
                // Corner modes request the whole layout area starting at 0,0; the BoundingBox
                // setter then shrinks it to the image's aspect and, for BottomRight, moves it into
                // the corner.
                this.BoundingBox = new Bounds(0, 0, (float)((Dimensions)layoutProperties.LayoutSize).Width, (float)((Dimensions)layoutProperties.LayoutSize).Height);
            }

            // loaded plugin has always undefined, set to some value
            if (this.SnapFrameToLayout == SnapToLayout.Undefined)
            {
                // This runs after the bounds pass, so a loaded frame keeps its saved size; going
                // through the setter also fires change events and unlocks the position if it was
                // locked.
                this.SnapFrameToLayout = SnapToLayout.No;
            }
        }
        #region ICustomTypeDescriptor implementation

        /// <summary>
        /// Each TypeDescriptor call passes true for noCustomTypeDesc, so the lookup reads the
        /// type's metadata instead of calling back into this interface implementation, which would
        /// recurse.
        /// </summary>
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Layer descriptors come first, then the reflected properties that pass the attribute
        /// filter; the layer descriptors are added without filtering. They are built fresh on each
        /// call, so they point at the current collection. If no reflected property passes the
        /// filter, the result is empty and the layers are left out too.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(this, attributes, true);
            PropertyDescriptorCollection pdcWithLayers = new PropertyDescriptorCollection(null);
            if (pdc.Count > 0)
            {
                for (int i = 0; i < this.TextLayers.Count; i++)
                {
                    TextLayerPropertyDescriptor pd = new TextLayerPropertyDescriptor(this.TextLayers, i);
                    pdcWithLayers.Add(pd);
                }

                foreach (PropertyDescriptor pd in pdc)
                {
                    pdcWithLayers.Add(pd);
                }
            }

            return pdcWithLayers;
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return this.GetProperties(null);
        }

        /// <summary>
        /// Every descriptor, layer descriptors included, gets this object as its owner; the layer
        /// descriptors ignore it and read their collection directly.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
        #endregion // ICustomTypeDescriptor implementation
    }
}
