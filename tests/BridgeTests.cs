/*
 * Drives Module1's native-facing entry points the way a native host would, building each native
 * object in raw memory from Module1.@new and reading results back through pointer offsets. The
 * tests cover rectangle math and archiving, colours, GC handles and wrappers, growable arrays,
 * BSTR and variant copies with error mapping, versions, the multi-up engine with native callbacks,
 * property change forwarding, hosting a property grid in a form, colour profiles, and app-domain
 * exit handling. Several tests set module-wide state, such as engine settings and plugin folders,
 * before calling the code that reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using MultiUp;
using PelmeTec.Netherlands.ComponentModel;
using PelmeTec.Netherlands.Drawing;
using PelmeTec.Netherlands.PrintShopMail60.Plugins;
using PelmeTec.Netherlands.PrintShopMail60.Properties;
using PelmeTec.Netherlands.Windows.Forms;
using PsmLibrary.Monitoring;
using Xunit;

namespace Tests
{
    /// <summary>Module1 called as the native host calls it, with native memory from the stand-in's operator new.</summary>
    public unsafe class BridgeTests
    {
        /// <summary>
        /// Returns a block of exactly sizeof(T) bytes. Tests use a fresh block as an empty object,
        /// for example the empty BSTR that IsBstrEmpty must report as empty.
        /// </summary>
        static T* New<T>() where T : unmanaged
        {
            return (T*)Module1.@new((uint)sizeof(T));
        }

        /// <summary>
        /// Copies count consecutive doubles out of native memory so that xUnit can compare them as
        /// an array.
        /// </summary>
        static double[] Doubles(void* p, int count)
        {
            double[] d = new double[count];
            for (int i = 0; i < count; i++)
                d[i] = ((double*)p)[i];
            return d;
        }

        /// <summary>
        /// Builds the rectangle with Module1.SetRect, passing the values in left, top, right,
        /// bottom order.
        /// </summary>
        static CDoubleRect* Rect(double l, double t, double r, double b)
        {
            CDoubleRect* rect = New<CDoubleRect>();
            Module1.SetRect(rect, l, t, r, b);
            return rect;
        }

        [Fact]
        public void RectangleArithmeticAndSerialisation()
        {
            // a is given with its corners swapped, and b starts as a fresh block that
            // SubtractPoint fills.
            CDoubleRect* a = Rect(10, 20, 4, 8), b = New<CDoubleRect>();
            CDoublePoint* d = New<CDoublePoint>();
            ((double*)d)[0] = 1;
            ((double*)d)[1] = 2;
            Module1.SubtractPoint(a, b, d);
            // Each coordinate minus the point (1, 2), with the smaller values first: 4-1=3, 8-2=6,
            // 10-1=9, 20-2=18.
            Assert.Equal(new double[] { 3, 6, 9, 18 }, Doubles(b, 4));

            Module1.NormalizeRect(a);
            Assert.Equal(new double[] { 4, 8, 10, 20 }, Doubles(a, 4));
            Assert.Equal(new[] { 6d, 12d }, new[] { Module1.GetWidth(a), Module1.GetHeight(a) });
            CRect* frame = Module1.InitRect(New<CRect>(), 4, 8, 10, 20);
            // The edges are inclusive: a frame with exactly the same edges (4, 8, 10, 20) still
            // counts as containing a.
            Assert.True(Module1.IsInside(a, frame));
            Module1.InitRect(frame, 5, 8, 10, 20);
            // Moving the frame's left edge to 5 puts a's left edge of 4 outside it.
            Assert.False(Module1.IsInside(a, frame));
            // Width is 10-5=5 and height is 20-8=12.
            Assert.Equal(new[] { 5, 12 }, new[] { Module1.GetRectWidth(frame), Module1.GetRectHeight(frame) });
            Assert.True(Module1.IsInside(Rect(5, 9, 10, 19), a));
            Assert.False(Module1.IsInside(Rect(3, 9, 10, 19), a));

            CDoubleRect* u = New<CDoubleRect>();
            // The all-zero rectangle still takes part in the union, so the result starts at (0, 0)
            // instead of taking only the second rectangle.
            Module1.UnionRect(u, Rect(0, 0, 0, 0), Rect(5, 5, 10, 10));
            Assert.Equal(new double[] { 0, 0, 10, 10 }, Doubles(u, 4));
            Module1.IntersectRect(u, Rect(0, 0, 10, 10), Rect(5, 5, 20, 20));
            Assert.Equal(new double[] { 5, 5, 10, 10 }, Doubles(u, 4));
            // Rectangles that do not overlap give an all-zero intersection.
            Module1.IntersectRect(u, Rect(0, 0, 10, 10), Rect(20, 0, 30, 10));
            Assert.Equal(new double[] { 0, 0, 0, 0 }, Doubles(u, 4));

            CArchive* ar = New<CArchive>();
            // The archive is opened with a null argument, and ArchiveData then returns the bytes
            // written to it.
            Module1.ArchiveOpen(ar, null);
            Module1.WriteRect(ar, a);
            byte[] data = Module1.ArchiveData(ar);
            // The rectangle is written as four 8-byte doubles in left, top, right, bottom order.
            Assert.Equal(new double[] { 4, 8, 10, 20 }, new[] { BitConverter.ToDouble(data, 0), BitConverter.ToDouble(data, 8), BitConverter.ToDouble(data, 16), BitConverter.ToDouble(data, 24) });
            Module1.ArchiveClose(ar);
        }

        /// <summary>
        /// Reads the managed CMColor that the native colour's wrapper roots.
        /// </summary>
        static CMColor Color(CCMColor* c)
        {
            return Module1.GcRootCMColor_Target((gcroot_CMColor*)Module1.GetColorWrapper(c));
        }

        [Fact]
        public void ColoursFromPackedValuesCompareByValue()
        {
            CCMColor* c = New<CCMColor>(), same = New<CCMColor>(), other = New<CCMColor>(), copy = New<CCMColor>();
            // The packed value holds red in its low byte: for 0x00FF8000, red is 0x00, green is
            // 0x80 (128/255) and blue is 0xFF. The second argument becomes the alpha.
            Module1.CCMColorConstruct(c, 0x00FF8000u, 0.5);
            Module1.CCMColorConstruct(same, 0x00FF8000u, 0.5);
            Module1.CCMColorConstruct(other, 0x000080FFu, 0.5);
            // The copy is made through the marshalling helper. Destroying it later must leave c
            // still comparable.
            CCMColor.MarshalCopy(copy, c);

            Assert.Equal(new[] { 0d, 128 / 255d, 1d, 0.5 }, new[] { Color(c).Red, Color(c).Green, Color(c).Blue, Color(c).Alpha });
            Assert.False(Module1.CCMColorNotEquals(c, same));
            Assert.False(Module1.CCMColorNotEquals(c, copy));
            Assert.True(Module1.CCMColorNotEquals(c, other));
            Gdiplus.Color* argb = New<Gdiplus.Color>();
            Module1.MakeColor(argb, 255, 16, 32, 48);
            // Alpha takes the high byte, followed by red, green and blue, so (255, 16, 32, 48)
            // packs to 0xFF102030.
            Assert.Equal(unchecked((int)0xFF102030u), *(int*)argb);
            Assert.Equal(0xFF102030u, Module1.MakeArgb(255, 16, 32, 48));
            CCMColor.MarshalDestroy(copy);
            Assert.False(Module1.CCMColorNotEquals(c, same));
        }

        [Fact]
        public void HandlesHoldTheirTargetsAndWrappersOwnTheirObjects()
        {
            gcroot_Object* root = New<gcroot_Object>(), copy = New<gcroot_Object>();
            object target = new object();
            Module1.InitObjectHandle(root);
            Assert.Null(Module1.GetObject(root));
            Module1.SetObject(root, target);
            // The copy gets its own handle to the same target, so freeing root leaves copy's
            // target reachable.
            Module1.InitObjectHandle(copy, root);
            Module1.FreeObjectHandle(root);
            Assert.Same(target, Module1.GetObject(copy));
            // The handle in root has already been freed, so freeing it again throws.
            Assert.Throws<InvalidOperationException>(() => Module1.FreeObjectHandle(root));
            Module1.FreeObjectHandle(copy);
            Handle_Object* boxed = New<Handle_Object>();
            Module1.BoxedRootInit(boxed, 42);
            Assert.Equal(42, Module1.BoxedRootGet(boxed));

            CEventLogManager* manager = New<CEventLogManager>();
            Module1.CreateEventLogManager(manager);
            CEventLogManager_wrapper* wrapper = Module1.GetEventLogManagerWrapper(manager);
            Assert.IsType<EventLogManager>(Module1.GetEventLogManager((gcroot_EventLogManager*)wrapper));
            Module1.DestroyEventLogManager(manager);
            // Destroying the manager clears the handle slot at the start of its wrapper.
            Assert.Equal(0, *(int*)wrapper);
        }

        /// <summary>
        /// Roots n in a new wrapper and builds a native CNotification on top of it.
        /// </summary>
        static CNotification* Note(Notification n)
        {
            CNotification_wrapper* wrapper = New<CNotification_wrapper>();
            Module1.GcRootNotification_Construct((gcroot_Notification*)wrapper);
            Module1.GcRootNotification_Assign((gcroot_Notification*)wrapper, n);
            return Module1.CNotificationConstruct(New<CNotification>(), wrapper);
        }

        /// <summary>
        /// Reads the string's buffer as a null-terminated UTF-16 string.
        /// </summary>
        static string Text(ATL.CStringT* s)
        {
            return new string(Module1.CSimpleStringGetString((ATL.CSimpleStringT*)s));
        }

        [Fact]
        public void ArraysGrowAndHoldTheirElements()
        {
            CArray_CNotification* notes = New<CArray_CNotification>();
            CNotification* note = Note(new Notification(Severity.Error, "x"));
            // Add returns the index of the new element: first 0, then 1.
            Assert.Equal(0, Module1.NotificationArrayAdd(notes, note));
            Assert.Equal(1, Module1.NotificationArrayAdd(notes, note));
            // Setting index 3 grows the array to a size of 4. The element at index 2, which
            // nothing sets, is left as zero.
            Module1.NotificationArraySetAtGrow(notes, 3, note);
            // The array keeps its element pointer at the second int and its size at the third.
            // Notification elements are 4 bytes each.
            CNotification* elements = (CNotification*)*((int*)notes + 1);
            Assert.Equal(4, *((int*)notes + 2));
            // Index 1 holds the note that was added second.
            Assert.False(Module1.CNotificationNotEquals((CNotification*)((byte*)elements + 4), note));
            Assert.Equal(0, *(int*)((byte*)elements + 8));
            Assert.Throws<CInvalidArgException>(() => Module1.NotificationArraySetAtGrow(notes, -1, note));

            CArray_CColorSpace* spaces = New<CArray_CColorSpace>();
            CColorSpace* space = New<CColorSpace>();
            // The colour space keeps its wrapper pointer in its second int. Both Add calls copy
            // that pointer.
            CColorSpace_wrapper* spaceWrapper = New<CColorSpace_wrapper>();
            ColorSpace colorSpace = new ColorSpace();
            Module1.GcRootColorSpace_Construct((gcroot_ColorSpace*)spaceWrapper);
            Module1.GcRootColorSpace_Assign((gcroot_ColorSpace*)spaceWrapper, colorSpace);
            *((int*)space + 1) = (int)spaceWrapper;
            Module1.ColorSpaceArrayAdd(spaces, space);
            Module1.ColorSpaceArrayAdd(spaces, space);
            // Colour space elements are 8 bytes each, so the element at offset 8 is the second
            // one.
            CColorSpace* second = (CColorSpace*)(*((int*)spaces + 1) + 8);
            Assert.Same(colorSpace, Module1.GcRootColorSpace_Target((gcroot_ColorSpace*)Module1.CColorSpaceGetWrapper(second)));

            CArray_CString* sizes = New<CArray_CString>();
            ATL.CStringT* text = New<ATL.CStringT>();
            foreach (string s in new[] { "A4", "Letter" })
            {
                // The same text object is reused for each value, so StringArrayAdd must copy the
                // text for both values to survive.
                Module1.CStringSet(text, s);
                Module1.StringArrayAdd((CStringArray*)sizes, text);
            }
            // Publishes the array's strings to LayoutSizeDescriptionConverter.Descriptions.
            Module1.SetLayoutSizeDescriptions(sizes);
            Assert.Equal(new[] { "A4", "Letter" }, LayoutSizeDescriptionConverter.Descriptions);
            Assert.Equal(2, Module1.DescriptionArrayGetCount(sizes));
            Assert.Equal("Letter", Text(Module1.DescriptionArrayGetAt(sizes, 1)));
            // An index equal to the count is out of range and throws.
            Assert.Throws<CInvalidArgException>(() => Module1.DescriptionArrayGetAt(sizes, 2));
        }

        [Fact]
        public void StringsVariantsCopiesAndErrorMapping()
        {
            ATL.CComBSTR* source = New<ATL.CComBSTR>(), copy = New<ATL.CComBSTR>(), empty = New<ATL.CComBSTR>();
            // Six bytes hold the three characters. The allocation by byte length below reads
            // exactly those 6 bytes.
            char* abc = (char*)Module1.@new(6);
            abc[0] = 'a';
            abc[1] = 'b';
            abc[2] = 'c';
            *(int*)source = (int)Module1.SysAllocStringByteLen((int)abc, 6);
            Module1.CopyBstr(copy, source);
            // CopyBstr allocates a new buffer, not a shared pointer.
            Assert.NotEqual(*(int*)source, *(int*)copy);
            Assert.Equal("abc", new string((char*)*(int*)copy));
            Assert.Equal("abc", new string(Module1.DuplicateBstr(source)));
            Assert.True(Module1.IsBstrEmpty(empty));
            Assert.False(Module1.IsBstrEmpty(copy));
            // Copying an empty BSTR leaves the target null.
            Module1.CopyBstr(copy, empty);
            Assert.Equal(0, *(int*)copy);

            ATL.CComVariant* variant = New<ATL.CComVariant>(), dispatch = New<ATL.CComVariant>();
            *(short*)dispatch = 9;
            // Copying a variant with type code 9 is refused with a COleException carrying the
            // error code below.
            COleException e = Assert.Throws<COleException>(() => Module1.CopyVariant(variant, dispatch));
            Assert.Equal(unchecked((int)0x80020008), e.ErrorCode);
            // After the failure, the target variant holds type code 10 with that same error code
            // in its value slot at offset 8.
            Assert.Equal(new[] { 10, unchecked((int)0x80020008) }, new[] { (int)*(short*)variant, *(int*)((byte*)variant + 8) });
            *(short*)dispatch = 8;
            *(int*)((byte*)dispatch + 8) = *(int*)source;
            // A variant with type code 8 carrying the BSTR pointer copies to a variant whose
            // offset-8 value reads as "abc".
            Module1.CopyVariant(variant, dispatch);
            Assert.Equal("abc", new string((char*)*(int*)((byte*)variant + 8)));

            byte* from = (byte*)Module1.@new(4), to = (byte*)Module1.@new(4);
            from[3] = 7;
            Module1.CheckedMemcpy(to, 4, from, 4);
            Assert.Equal(7, to[3]);
            // The destination size of 2 is smaller than the 4 bytes requested, so the copy is
            // refused.
            Assert.Throws<CInvalidArgException>(() => Module1.CheckedMemcpy(to, 2, from, 4));
            // A code with no mapping, here 80, is returned unchanged. Code 12 maps to
            // CMemoryException and code 22 maps to CInvalidArgException.
            Assert.Equal(80, Module1.AfxCrtErrorCheck(80));
            Assert.Throws<CMemoryException>(() => Module1.AfxCrtErrorCheck(12));
            Assert.Throws<CInvalidArgException>(() => Module1.AfxCrtErrorCheck(22));
            // HRESULT 0x8007000E becomes CMemoryException. Any other failure code shown here
            // becomes a COleException that keeps the code.
            Assert.Throws<CMemoryException>(() => Module1.ThrowHResult(unchecked((int)0x8007000E)));
            Assert.Equal(unchecked((int)0x80004005), Assert.Throws<COleException>(() => Module1.ThrowHResult(unchecked((int)0x80004005))).ErrorCode);
        }

        [Fact]
        public void VersionsAndExtendedBooleans()
        {
            CVersion* v = New<CVersion>(), copy = New<CVersion>(), zero = New<CVersion>(), clamped = New<CVersion>();
            Module1.CVersionCreate(v, 1, 2, 3, 4);
            Module1.CVersionCreate(copy, v);
            Module1.CVersionCreate(zero);
            // The negative third field is stored as 0, as the Version(1, 2, 0, 4) read back below
            // shows.
            Module1.CVersionCreate(clamped, 1, 2, -3, 4);

            Assert.Equal(4, Module1.CVersionFieldCount(v));
            Assert.True(Module1.CVersionIsValid(v));
            Assert.False(Module1.CVersionNotEquals(v, copy));
            Assert.True(Module1.CVersionNotEquals(v, clamped));
            Assert.Equal(new Version(1, 2, 0, 4), Module1.VersionRootGet((gcroot_Version*)Module1.CVersionGetWrapper(clamped)));
            Assert.Equal(0, Module1.CVersionFieldCount(zero));
            // A version built with no fields reports 0 fields and is not valid.
            Assert.False(Module1.CVersionIsValid(zero));
            Module1.CVersionAssign(zero, v);
            Assert.False(Module1.CVersionNotEquals(zero, v));
            Module1.CVersionDestroy(v);
            // The copy is independent of v, so destroying v leaves it with all four fields.
            Assert.Equal(4, Module1.CVersionFieldCount(copy));

            CExtendedBoolean* a = New<CExtendedBoolean>(), b = New<CExtendedBoolean>();
            *(byte*)b = 1;
            // The extended boolean keeps its flag in the first byte and a CString at offset 4.
            Module1.CStringSet((ATL.CStringT*)((byte*)b + 4), "unknown");
            Module1.CExtendedBooleanAssign(a, b);
            // Destroying the source after Assign must not affect a, so Assign copies the string.
            Module1.CExtendedBooleanDestruct(b);
            Assert.Equal(1, *(byte*)a);
            Assert.Equal("unknown", Text((ATL.CStringT*)((byte*)a + 4)));
        }

        /// <summary>
        /// Collects the property callbacks in order. The property test clears it before use because
        /// it is static.
        /// </summary>
        static List<string> calls = new List<string>();

        /// <summary>
        /// Skips layout 2 of record 2 only.
        /// </summary>
        static byte Skipped(ILibraryMultiUpCallbackHandler* h, int layout, int record)
        {
            return (byte)(layout == 2 && record == 2 ? 1 : 0);
        }

        /// <summary>
        /// Marks layout 1 of record 3 as blank only.
        /// </summary>
        static byte Blank(ILibraryMultiUpCallbackHandler* h, int layout, int record)
        {
            return (byte)(layout == 1 && record == 3 ? 1 : 0);
        }

        /// <summary>
        /// Gives layout 1 of record 1 two copies and every other layout one.
        /// </summary>
        static int Copies(ILibraryMultiUpCallbackHandler* h, int layout, int record)
        {
            return layout == 1 && record == 1 ? 2 : 1;
        }

        [Fact]
        public void EngineSettingsCallbacksAndTotalsThroughTheBridge()
        {
            ILibraryMultiUpCallbackHandler* handler = New<ILibraryMultiUpCallbackHandler>();
            handler->OnLayoutIsSkipped = (delegate*<ILibraryMultiUpCallbackHandler*, int, int, byte>)&Skipped;
            handler->OnLayoutIsBlank = (delegate*<ILibraryMultiUpCallbackHandler*, int, int, byte>)&Blank;
            handler->OnGetNumberOfLayoutCopies = (delegate*<ILibraryMultiUpCallbackHandler*, int, int, int>)&Copies;
            // The dispatcher calls the native handler's function pointers, and the gcroot keeps
            // the dispatcher reachable from native code.
            EventDispatcher_LibraryMultiUp dispatcher = new EventDispatcher_LibraryMultiUp(handler);
            gcroot_EventDispatcher_LibraryMultiUp* root = New<gcroot_EventDispatcher_LibraryMultiUp>();
            Module1.DispatcherRootInit(root);
            Module1.DispatcherRootSet(root, dispatcher);
            // Module-wide layout settings that Engine.Calculate reads, so they must be set before
            // it runs.
            Module1.SetRepetition(2, 2);
            fixed (char* xyz = "XYZ")
                Module1.SetPriorities(xyz);
            Module1.SetMirroringMode(0);
            Module1.SetReverseX(false);
            Module1.SetReverseY(false);
            Module1.SetReverseZ(false);
            Module1.SetAddPadding(false);
            Module1.SetCompressStack(true);

            // The dispatcher must be subscribed before Calculate for the callbacks to be called.
            Module1.DispatcherRootGet(root).Subscribe();
            try
            {
                Engine.Calculate(1, 2, 1, 3, 0, false);
            }
            finally
            {
                // Unsubscribing and freeing in finally stops the callbacks from reaching later
                // engine runs, even when Calculate throws.
                Module1.DispatcherRootDereference(root).Unsubscribe();
                Module1.DispatcherRootFree(root);
            }

            Assert.Equal(new[] { "1/1 1/1|2/1 1/2", "b 2/3|- -" }, new[] { EngineTests.Page(1), EngineTests.Page(2) });
            // Record 1 gives 2+1=3 printed layouts, which matches GetNumLayoutsPerRecord(1).
            // Records 2 and 3 add one printed layout each, for 5 in total, along with one skip and
            // one blank.
            Assert.Equal(new[] { 2, 2, 5, 1, 1, 1, 3 }, new[] { Module1.GetTotalPages(), Module1.GetTotalSheets(), Module1.GetTotalPrintedLayouts(),
                Module1.GetTotalPaddedBlanks(), Module1.GetTotalBlanks(), Module1.GetTotalSkips(), Module1.GetNumLayoutsPerRecord(1) });
            Assert.True(Module1.IsLastPageOfJob(2));
        }

        static byte Changing(IPropertiesBaseCallbackHandler* h, char* name, char* oldValue, char* newValue)
        {
            calls.Add("changing " + new string(name) + " " + new string(newValue));
            // Returning 0 refuses the change. Here the new value "veto" is refused.
            return (byte)(new string(newValue) == "veto" ? 0 : 1);
        }

        static void Changed(IPropertiesBaseCallbackHandler* h, char* name, char* oldValue, char* newValue)
        {
            calls.Add("changed " + new string(name) + " " + new string(newValue));
        }

        [Fact]
        public void PropertiesForwardTheirChangesUntilDetached()
        {
            IDataFieldPropertiesCallbackHandler* handler = New<IDataFieldPropertiesCallbackHandler>();
            handler->Base.OnPropertyValueChanging = (delegate*<IPropertiesBaseCallbackHandler*, char*, char*, char*, byte>)&Changing;
            handler->Base.OnPropertyValueChanged = (delegate*<IPropertiesBaseCallbackHandler*, char*, char*, char*, void>)&Changed;
            CDataFieldProperties* p = Module1.CDataFieldPropertiesConstruct(New<CDataFieldProperties>());
            Module1.CDataFieldPropertiesSetCallbackHandler(p, handler);
            CPropertiesBase_wrapper* wrapper = Module1.CPropertiesBaseGetWrapper((CPropertiesBase*)p);
            // The managed PropertiesBase is rooted 4 bytes into the native wrapper.
            PropertiesBase properties = Module1.PropertiesBaseRootGet((gcroot_PropertiesBase*)((byte*)wrapper + 4));
            calls.Clear();

            properties.__Name = "Field1";
            // The vetoed change produces a "changing" call but no "changed" call.
            properties.__Name = "veto";
            Module1.PropertiesBaseWrapperDetachEventsIfAttached(wrapper);
            // After the events are detached, this change reaches neither callback.
            properties.__Name = "Field2";

            Assert.IsType<DataFieldProperties>(properties);
            Assert.Equal(new[] { "changing set___Name Field1", "changed set___Name Field1", "changing set___Name veto" }, calls);
            Module1.CDataFieldPropertiesDestruct(p);
        }

        [Fact]
        public void PluginsAreCountedAndAGridIsHostedRefreshedAndTabbed()
        {
            // The plugin folder must be set before ReloadPlugins. The test output directory is
            // expected to hold exactly one plugin.
            PluginManager.Folder = AppDomain.CurrentDomain.BaseDirectory;
            Module1.ReloadPlugins();
            Assert.Equal(1, Module1.GetPluginCount());

            Form window = new Form();
            // The form is shown so that it has a window handle to act as the grid's parent.
            window.Show();
            CWnd* parent = New<CWnd>();
            *(IntPtr*)((byte*)parent + 32) = window.Handle;
            CPropertyGridEx* grid = Module1.ConstructPropertyGrid(New<CPropertyGridEx>());
            CWinFormsControl_PropertyGridEx* gridWindow = Module1.GetPropertyGridWindow(Module1.GetPropertyGridWrapper(grid));
            CRect* rect = Module1.InitRect(New<CRect>(), 0, 0, 300, 200);
            // Style 0x10000000 is the visible flag, and the rectangle (0, 0, 300, 200) becomes the
            // control's bounds.
            Assert.Equal(1, Module1.CreatePropertyGridControl(gridWindow, 0x10000000u, Module1.RectAsTagRect(rect), parent, 1));
            PropertyGridEx control = Module1.GetPropertyGridControl(gridWindow);
            Assert.Same(window, control.Parent);
            Assert.Equal(control.Handle, (IntPtr)Module1.GetPropertyGridHandle(gridWindow));

            Bounds bounds = new Bounds(1, 2, 3, 4);
            control.SelectedObject = bounds;
            // Selects the Height row among the grid items of the bounds object.
            control.SelectedGridItem = control.SelectedGridItem.Parent.GridItems["Height"];
            // With argument 0 the selection moves from Height to Left, and with 1 it moves back to
            // Height.
            Assert.Equal(1, Module1.ProcessTab(grid, 0));
            Assert.Equal("Left", control.SelectedGridItem.Label);
            Assert.Equal(1, Module1.ProcessTab(grid, 1));
            Assert.Equal("Height", control.SelectedGridItem.Label);
            bounds.Height = 40;
            // Changing the object does not update the grid by itself. RefreshGrid rereads the
            // value, which then shows as 40f.
            Module1.RefreshGrid(grid);
            Assert.Equal(40f, control.SelectedGridItem.Value);

            // Destroying the grid disposes the hosted control.
            Module1.DestroyPropertyGrid(grid);
            Assert.True(control.IsDisposed);
            window.Dispose();
        }

        [Fact]
        public void CmsBuildsProfilesAndRefusesOtherBytes()
        {
            using (Cms cms = new Cms())
            {
                Assert.NotEqual(IntPtr.Zero, (IntPtr)cms.GetLabProfile());
                Assert.NotEqual(IntPtr.Zero, (IntPtr)cms.GetMonoGammaProfile(2.2));
                // Eight arbitrary bytes do not form a profile, so a null pointer is returned
                // instead of an exception being thrown.
                Assert.Equal(IntPtr.Zero, (IntPtr)cms.GetMemoryProfile(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }));
            }
        }

        static int atExitRuns;

        static void CountAtExit()
        {
            atExitRuns++;
        }

        [Fact]
        public void TheModuleStartsWhenLoadedAndRunsItsAppDomainAtExitListOnceOnUnload()
        {
            // A call into Module1 makes sure its startup has run, which sets
            // currentDomainInitialized to 1.
            Module1.SetReverseX(false);
            Assert.Equal(1, Module1.currentDomainInitialized);
            // Registration returns 1, and the function waits to be run when the domain unloads.
            Assert.Equal(1, Module1._atexit_m_appdomain(&CountAtExit));
            Module1.DomainUnload(null, EventArgs.Empty);
            // A second unload finds the exit list already run, so CountAtExit runs only once.
            Module1.DomainUnload(null, EventArgs.Empty);
            Assert.Equal(1, atExitRuns);
        }
    }
}
