/*
 * Connects four static MultiUp.Engine events to this object's CALLBACK_ methods while holding a
 * raw pointer to an unmanaged callback handler; Subscribe and Unsubscribe should be called as a
 * pair.
 */
using MultiUp;
using System.Windows.Forms;


internal partial class EventDispatcher_LibraryMultiUp
{
    // Defines references to unmanaged COM member functions

    protected unsafe ILibraryMultiUpCallbackHandler* m_pCallbackHandler;

    // Defines a constructor to initialize references to unmanaged COM member functions

    public unsafe EventDispatcher_LibraryMultiUp(ILibraryMultiUpCallbackHandler* pCallbackHandler)
    {
        // The pointer is stored as given and never freed or checked here, so the caller must keep
        // it valid while subscribed.
        m_pCallbackHandler = pCallbackHandler;
    }

    // Defines event handler registration and unregistration routines

    public void Subscribe()
    {
        // The events are static, so they keep this instance alive until Unsubscribe; each extra
        // Subscribe call adds duplicate handlers.
        MultiUp.Engine.FireProgress += new MultiUp.Engine.FireProgressHandler(CALLBACK_OnFireProgress);
        MultiUp.Engine.CallbackLayoutIsSkipped += new MultiUp.Engine.CallbackLayoutIsSkippedHandler(CALLBACK_OnLayoutIsSkipped);
        MultiUp.Engine.CallbackLayoutIsBlank += new MultiUp.Engine.CallbackLayoutIsBlankHandler(CALLBACK_OnLayoutIsBlank);
        MultiUp.Engine.CallbackGetNumberOfLayoutCopies += new MultiUp.Engine.CallbackGetNumberOfLayoutCopiesHandler(CALLBACK_OnGetNumberOfLayoutCopies);
    }

    public void Unsubscribe()
    {
        // A new delegate still matches the registered one because delegates compare by target and
        // method; removing one not registered does nothing.
        MultiUp.Engine.FireProgress -= new MultiUp.Engine.FireProgressHandler(CALLBACK_OnFireProgress);
        MultiUp.Engine.CallbackLayoutIsSkipped -= new MultiUp.Engine.CallbackLayoutIsSkippedHandler(CALLBACK_OnLayoutIsSkipped);
        MultiUp.Engine.CallbackLayoutIsBlank -= new MultiUp.Engine.CallbackLayoutIsBlankHandler(CALLBACK_OnLayoutIsBlank);
        MultiUp.Engine.CallbackGetNumberOfLayoutCopies -= new MultiUp.Engine.CallbackGetNumberOfLayoutCopiesHandler(CALLBACK_OnGetNumberOfLayoutCopies);
    }
}
