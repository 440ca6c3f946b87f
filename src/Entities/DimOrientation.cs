/*
 * Two orientations, Horizontal and Vertical, numbered 0 and 1 by default.
 */
namespace DXFEditor.Entities
{
    public enum DimOrientation
    {
        Horizontal,
        Vertical
    }
}
