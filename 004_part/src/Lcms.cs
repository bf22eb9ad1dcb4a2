using System.Runtime.InteropServices;

/// <summary>
/// The Little CMS calls of Cms, on Little CMS 2 (liblcms2): the lcms 1 names stay, and the two that
/// changed reach their lcms2 counterparts (a gamma curve needs no entry count, and is freed as a
/// tone curve).
/// </summary>
internal unsafe partial class Module1
{
  const string Lcms2 = "liblcms2.so.2";

  [DllImport(Lcms2)]
  internal static extern void* cmsOpenProfileFromMem(void* mem, uint size);

  [DllImport(Lcms2)]
  internal static extern void* cmsD50_xyY();

  [DllImport(Lcms2)]
  internal static extern void* cmsCreateLab4Profile(void* whitePoint);

  [DllImport(Lcms2, EntryPoint = "cmsBuildGamma")]
  static extern GAMMATABLE* cmsBuildGamma2(void* contextID, double gamma);

  internal static GAMMATABLE* cmsBuildGamma(int nEntries, double gamma)
  {
    return cmsBuildGamma2(null, gamma);
  }

  [DllImport(Lcms2)]
  internal static extern void* cmsCreateGrayProfile(void* whitePoint, GAMMATABLE* transferFunction);

  [DllImport(Lcms2, EntryPoint = "cmsFreeToneCurve")]
  internal static extern void cmsFreeGamma(GAMMATABLE* curve);
}
