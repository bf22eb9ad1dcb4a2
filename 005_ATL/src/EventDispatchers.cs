/*
 * Forwards managed events to native handler tables. Each method first checks that the handler
 * pointer and the function slot it needs are non-null. It then calls that slot as an unmanaged
 * function pointer, with the handler passed first. Strings are pinned and passed as UTF-16 char
 * pointers for the duration of the call. Bools go out as bytes 1 and 0, and a byte answer counts
 * as true when it is non-zero.
 */
using System.ComponentModel;
using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.PrintShopMail60.Plugins;

/*===========================================================
/
/ The handlers of the dispatchers: each forwards its event to
/ the native callback handler and returns its answer
/
/===========================================================*/

internal partial class EventDispatcher_LibraryMultiUp
{
    // Without a handler function the engine's own defaults stand: not skipped, not blank, one copy.

    unsafe bool CALLBACK_OnFireProgress(int current, int max)
    {
        // With no handler the result is true.
        if (m_pCallbackHandler == null || m_pCallbackHandler->OnFireProgress == null)
            return true;
        // Any non-zero byte counts as true.
        return ((delegate*<ILibraryMultiUpCallbackHandler*, int, int, byte>)m_pCallbackHandler->OnFireProgress)(m_pCallbackHandler, current, max) != 0;
    }

    unsafe bool CALLBACK_OnLayoutIsSkipped(int layoutNo, int recNo)
    {
        if (m_pCallbackHandler == null || m_pCallbackHandler->OnLayoutIsSkipped == null)
            return false;
        return ((delegate*<ILibraryMultiUpCallbackHandler*, int, int, byte>)m_pCallbackHandler->OnLayoutIsSkipped)(m_pCallbackHandler, layoutNo, recNo) != 0;
    }

    unsafe bool CALLBACK_OnLayoutIsBlank(int layoutNo, int recNo)
    {
        if (m_pCallbackHandler == null || m_pCallbackHandler->OnLayoutIsBlank == null)
            return false;
        return ((delegate*<ILibraryMultiUpCallbackHandler*, int, int, byte>)m_pCallbackHandler->OnLayoutIsBlank)(m_pCallbackHandler, layoutNo, recNo) != 0;
    }

    unsafe int CALLBACK_OnGetNumberOfLayoutCopies(int layoutNo, int recNo)
    {
        if (m_pCallbackHandler == null || m_pCallbackHandler->OnGetNumberOfLayoutCopies == null)
            return 1;
        // The handler's count is returned unchanged, with no clamping.
        return ((delegate*<ILibraryMultiUpCallbackHandler*, int, int, int>)m_pCallbackHandler->OnGetNumberOfLayoutCopies)(m_pCallbackHandler, layoutNo, recNo);
    }
}

internal unsafe partial class EventDispatcher_LibraryPSMailAPI
{
    object CALLBACK_OnRequestEvaluateVariable(string scope, string name, string expressionText)
    {
        if (m_pCallbackHandler == null || m_pCallbackHandler->OnRequestEvaluateVariable == null)
            return null;
        // Each pointer stays valid only inside this block. A null string gives a null pointer.
        fixed (char* pScope = scope, pName = name, pExpression = expressionText)
        {
            char* result = ((delegate*<ILibraryPSMailAPICallbackHandler*, char*, char*, char*, char*>)m_pCallbackHandler->OnRequestEvaluateVariable)(m_pCallbackHandler, pScope, pName, pExpression);
            // new string copies the characters up to the first NUL, so the returned string no
            // longer depends on the handler's buffer.
            return result == null ? null : new string(result);
        }
    }

    void CALLBACK_OnRequestRegisterVariable(bool register, string scope, string name, string expressionText, ExpressionDataType expectedType, bool isText)
    {
        if (m_pCallbackHandler == null || m_pCallbackHandler->OnRequestRegisterVariable == null)
            return;
        // `register` and `isText` are passed as 1 or 0, and expectedType as its underlying int
        // value.
        fixed (char* pScope = scope, pName = name, pExpression = expressionText)
            ((delegate*<ILibraryPSMailAPICallbackHandler*, byte, char*, char*, char*, int, byte, void>)m_pCallbackHandler->OnRequestRegisterVariable)(m_pCallbackHandler, register ? (byte)1 : (byte)0, pScope, pName, pExpression, (int)expectedType, isText ? (byte)1 : (byte)0);
    }

    void CALLBACK_OnRequestUpdateCurrentView()
    {
        if (m_pCallbackHandler != null && m_pCallbackHandler->OnRequestUpdateCurrentView != null)
            ((delegate*<ILibraryPSMailAPICallbackHandler*, void>)m_pCallbackHandler->OnRequestUpdateCurrentView)(m_pCallbackHandler);
    }

    bool CALLBACK_OnRequestParseExpression(string expressionText)
    {
        // With no handler, every expression counts as parsed.
        if (m_pCallbackHandler == null || m_pCallbackHandler->OnRequestParseExpression == null)
            return true;
        fixed (char* pExpression = expressionText)
            return ((delegate*<ILibraryPSMailAPICallbackHandler*, char*, byte>)m_pCallbackHandler->OnRequestParseExpression)(m_pCallbackHandler, pExpression) != 0;
    }
}

internal unsafe partial class EventDispatcher_PropertiesBase
{
    /// <summary>A 0 answer of the handler vetoes the change.</summary>
    internal void CALLBACK_OnPropertyValueChanging(object sender, object oldValue, object newValue, PropertyValueChangingEventArgs e)
    {
        if (m_pCallbackHandler == null || m_pCallbackHandler->OnPropertyValueChanging == null)
            return;
        // Old and new values are passed as their ToString text. A null value stays a null pointer.
        fixed (char* pName = e.PropertyName, pOld = oldValue == null ? null : oldValue.ToString(), pNew = newValue == null ? null : newValue.ToString())
            if (((delegate*<IPropertiesBaseCallbackHandler*, char*, char*, char*, byte>)m_pCallbackHandler->OnPropertyValueChanging)(m_pCallbackHandler, pName, pOld, pNew) == 0)
                e.Cancel = true;
    }

    /// <summary>
    /// The handler's answer is not read, so it has no effect here.
    /// </summary>
    internal void CALLBACK_OnPropertyValueChanged(object sender, object oldValue, object newValue, PropertyChangedEventArgs e)
    {
        if (m_pCallbackHandler == null || m_pCallbackHandler->OnPropertyValueChanged == null)
            return;
        fixed (char* pName = e.PropertyName, pOld = oldValue == null ? null : oldValue.ToString(), pNew = newValue == null ? null : newValue.ToString())
            ((delegate*<IPropertiesBaseCallbackHandler*, char*, char*, char*, void>)m_pCallbackHandler->OnPropertyValueChanged)(m_pCallbackHandler, pName, pOld, pNew);
    }
}
