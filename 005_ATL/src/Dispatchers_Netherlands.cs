/*
 * Wraps raw pointers to native callback-handler interfaces in small managed dispatcher classes,
 * one per plugin object or property page. Each dispatcher takes its handler pointer in the
 * constructor, keeps it in a protected field and hands it back through GetCallbackHandler. The
 * property dispatchers cast their specific handler pointer to a shared base-interface pointer, so
 * all of them store it the same way in EventDispatcher_PropertiesBase. The PSMail API dispatcher
 * also hooks four static library events to its CALLBACK_ methods as soon as it is built. The PSM
 * plugin dispatcher can copy a GDI+ Matrix into a native tagXFORM.
 */
using System;
using System.Drawing.Drawing2D;

using System.Windows.Forms;
/*===========================================================
/
/ Event dispatchers for plugin NETHERLANDS
/
/===========================================================*/

internal unsafe class EventDispatcher_PswTemplate
{
    /// <summary>
    /// Raw pointer kept as given, with no null check; its target must stay valid while this
    /// dispatcher uses it.
    /// </summary>
    protected IPswTemplateCallbackHandler* m_pCallbackHandler;

    public EventDispatcher_PswTemplate(IPswTemplateCallbackHandler* pCallbackHandler)
    {
        m_pCallbackHandler = pCallbackHandler;
    }

    public IPswTemplateCallbackHandler* GetCallbackHandler()
    {
        return m_pCallbackHandler;
    }
}

/*==============================================
/
/
/==============================================*/
internal unsafe partial class EventDispatcher_LibraryPSMailAPI
{
    protected ILibraryPSMailAPICallbackHandler* m_pCallbackHandler;

    public EventDispatcher_LibraryPSMailAPI(ILibraryPSMailAPICallbackHandler* pCallbackHandler)
    {
        // The pointer is stored before the events are subscribed, so a CALLBACK_ method raised
        // right after subscribing already sees the handler.
        m_pCallbackHandler = pCallbackHandler;

        // Subscribe to notifications
        PelmeTec.Netherlands.Library_PSMailAPI.RequestEvaluateVariable    += CALLBACK_OnRequestEvaluateVariable;
        // The events are static, so they keep a reference to this instance for as long as these
        // subscriptions remain; each new dispatcher adds another set of subscribers.
        PelmeTec.Netherlands.Library_PSMailAPI.RequestRegisterVariable    += CALLBACK_OnRequestRegisterVariable;
        PelmeTec.Netherlands.Library_PSMailAPI.RequestUpdateCurrentView   += CALLBACK_OnRequestUpdateCurrentView;
        PelmeTec.Netherlands.Library_PSMailAPI.RequestParseExpression     += CALLBACK_OnRequestParseExpression;

    }

    public ILibraryPSMailAPICallbackHandler* GetCallbackHandler()
    {
        return m_pCallbackHandler;
    }
}

/*===========================================================
/
/ Properties classes dispatchers
/
/===========================================================*/
internal unsafe partial class EventDispatcher_PropertiesBase
{
    protected IPropertiesBaseCallbackHandler* m_pCallbackHandler;
    /// <summary>
    /// Starts false; unlike the PSMail API dispatcher, this constructor subscribes to nothing.
    /// </summary>
    protected bool m_bIsSubscribed;

    public EventDispatcher_PropertiesBase(IPropertiesBaseCallbackHandler* pCallbackHandler)
    {
        m_pCallbackHandler = pCallbackHandler;
        m_bIsSubscribed = false;
    }

    public IPropertiesBaseCallbackHandler* GetCallbackHandler()
    {
        return m_pCallbackHandler;
    }
}

/*===========================================================
/
/ Plugin Properties base dispatcher
/
/===========================================================*/
internal unsafe class EventDispatcher_PluginPropertiesBase : EventDispatcher_PropertiesBase
{
    /// <summary>
    /// Casting a pointer type only changes how the address is read, not the address itself. The
    /// same address is stored as the base handler type.
    /// </summary>
    public EventDispatcher_PluginPropertiesBase(IPluginPropertiesBaseCallbackHandler* pCallbackHandler)
        : base((IPropertiesBaseCallbackHandler*)pCallbackHandler)
    {
    }
}
/*===========================================================
/
/ PSM Plugin Object dispatchers
/
/===========================================================*/
internal unsafe class EventDispatcher_PsmPlugin
{
    protected IPsmPluginCallbackHandler* m_pCallbackHandler;

    public EventDispatcher_PsmPlugin(IPsmPluginCallbackHandler* pCallbackHandler)
    {
        m_pCallbackHandler = pCallbackHandler;
    }

    public IPsmPluginCallbackHandler* GetCallbackHandler()
    {
        return m_pCallbackHandler;
    }

    /// <summary>
    /// Copies the six affine values in Elements order: the 2x2 linear part (M11, M12, M21, M22),
    /// then the X and Y offsets. For example, a translation of (10, 5) gives eM11 = 1, eM12 = 0,
    /// eM21 = 0, eM22 = 1, eDx = 10, eDy = 5. xf must point to writable memory.
    /// </summary>
    unsafe protected void MatrixToXFORM(Matrix transform, tagXFORM* xf)
    {
        xf->eM11 = transform.Elements[0];
        xf->eM12 = transform.Elements[1];
        xf->eM21 = transform.Elements[2];
        xf->eM22 = transform.Elements[3];
        xf->eDx  = transform.Elements[4];
        xf->eDy  = transform.Elements[5];
    }


}
/*===========================================================
/
/ PropertyGridEx dispatchers
/
/===========================================================*/
internal unsafe class EventDispatcher_PropertyGridEx : IDisposable
{
    protected IPropertyGridExCallbackHandler* m_pCallbackHandler;

    public EventDispatcher_PropertyGridEx(IPropertyGridExCallbackHandler* pCallbackHandler)
    {
        m_pCallbackHandler = pCallbackHandler;
    }

    /// <summary>
    /// Builds the dispatcher with no handler. GetCallbackHandler returns null until
    /// SetCallbackHandler is called.
    /// </summary>
    public EventDispatcher_PropertyGridEx()
    {
        m_pCallbackHandler = null;
    }

    private void ReleaseManagedResources()
    {
    }

    public IPropertyGridExCallbackHandler* GetCallbackHandler()
    {
        return m_pCallbackHandler;
    }

    /// <summary>
    /// Replaces the stored pointer outright, and null is accepted. Nothing here releases or
    /// notifies the previous handler.
    /// </summary>
    public void SetCallbackHandler(IPropertyGridExCallbackHandler* pCallbackHandler)
    {
        m_pCallbackHandler = pCallbackHandler;
    }
    /// <summary>
    /// The standard dispose pattern: managed cleanup runs only when disposing is true. Derived
    /// classes can override this to release their own resources.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if(disposing)
        {
            // Dispose of all disposable members.
            ReleaseManagedResources();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        // Tells the garbage collector not to run a finalizer for this object after an explicit
        // Dispose.
        GC.SuppressFinalize(this);
    }

}
/*===========================================================
/
/ DataFieldProperties dispatchers
/
/===========================================================*/
internal unsafe class EventDispatcher_DataFieldProperties : EventDispatcher_PropertiesBase
{
    /// <summary>
    /// The data-field handler pointer is stored under the base properties type through the same
    /// address-preserving cast.
    /// </summary>
    public EventDispatcher_DataFieldProperties(IDataFieldPropertiesCallbackHandler* pCallbackHandler) 
        : base((IPropertiesBaseCallbackHandler*)pCallbackHandler)
    {
    }
}

/*===========================================================
/
/ LayoutProperties dispatchers
/
/===========================================================*/
internal unsafe class EventDispatcher_LayoutProperties : EventDispatcher_PropertiesBase
{
    public EventDispatcher_LayoutProperties(ILayoutPropertiesCallbackHandler* pCallbackHandler)
        : base((IPropertiesBaseCallbackHandler*)pCallbackHandler)
    {
    }

}
/*===========================================================
/
/ RegionalSettingsProperties dispatchers
/
/===========================================================*/
internal unsafe class EventDispatcher_RegionalSettingsProperties : EventDispatcher_PropertiesBase
{
    public EventDispatcher_RegionalSettingsProperties(IRegionalSettingsPropertiesCallbackHandler* pCallbackHandler)
        : base((IPropertiesBaseCallbackHandler*)pCallbackHandler)
    {
    }
}

/*===========================================================
/
/ ImageObjectProperties dispatchers
/
/===========================================================*/
internal unsafe class EventDispatcher_ImageObjectProperties : EventDispatcher_PluginPropertiesBase
{
    /// <summary>
    /// The first cast goes only to the plugin-properties handler type. That base constructor then
    /// casts it again to the shared properties handler type.
    /// </summary>
    public EventDispatcher_ImageObjectProperties(IImageObjectPropertiesCallbackHandler* pCallbackHandler)
        : base((IPluginPropertiesBaseCallbackHandler*)pCallbackHandler)
    {
    }
}


/*===========================================================
/
/ PDFPageProperties dispatchers
/
/===========================================================*/
internal unsafe class EventDispatcher_PDFPageProperties : EventDispatcher_PluginPropertiesBase
{
    public EventDispatcher_PDFPageProperties(IPDFPagePropertiesCallbackHandler* pCallbackHandler)
        : base((IPluginPropertiesBaseCallbackHandler*)pCallbackHandler)
    {
    }
}
/*===========================================================
/
/ VariableTextProperties dispatchers
/
/===========================================================*/
internal unsafe class EventDispatcher_VariableTextProperties : EventDispatcher_PluginPropertiesBase
{
    public EventDispatcher_VariableTextProperties(IVariableTextPropertiesCallbackHandler* pCallbackHandler)
        : base((IPluginPropertiesBaseCallbackHandler*)pCallbackHandler)
    {
    }
}
