/*
 * None means single-sided; Horizontal or Vertical mirror back-page cells along that axis.
 */
namespace MultiUp
{
    public enum DuplexMirroring 
    {
        None,
        Horizontal,
        Vertical
    }
}
