/*
 * Builds native color profiles from a byte array, a Lab definition or a single gamma curve, and
 * hands each native handle back as an IntPtr boxed in a ValueType. Callers must unbox the result
 * to IntPtr themselves.
 */
using System;
using System.Runtime.InteropServices;

public enum MelraRoCMSFormat
{
    GRAY_16         = 196618,
    Lab_16          = 655386,
    CMYK_16         = 393250,
    RGB_16          = 262170,
    RGBA_8          = 262297,
}


public class Cms : IDisposable
{
    public unsafe ValueType GetMemoryProfile(byte[] profile)
    {
        void* buffer;
        // The whole array length becomes both the native buffer size and the byte count passed to
        // the open call.
        uint size = (uint)profile.GetLength(0);
        buffer = Module1.new1(size);
        IntPtr handle;
        Marshal.Copy(profile, 0, (IntPtr)buffer, (int)size);
        handle = new IntPtr(Module1.cmsOpenProfileFromMem(buffer, size));
        Module1.delete(buffer);
        return handle;
    }

    public unsafe ValueType GetLabProfile()
    {
        return new IntPtr(Module1.cmsCreateLab4Profile(Module1.cmsD50_xyY()));
    }

    public unsafe ValueType GetMonoGammaProfile(double dGamma)
    {
        GAMMATABLE *gTable;
        void* rProfile;

        // The gamma curve is sampled as a 256-entry table.
        gTable = Module1.cmsBuildGamma(256, dGamma);
        rProfile = Module1.cmsCreateGrayProfile(Module1.cmsD50_xyY(), gTable);
        Module1.cmsFreeGamma(gTable);
        return new IntPtr(rProfile);
    }

#region IDisposable Implementation

	protected virtual void Dispose(bool disposing)
	{
	}

	public void Dispose()
	{
		Dispose(true);

		GC.SuppressFinalize(this);
	}
#endregion

}
