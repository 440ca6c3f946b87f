/*
 * Flag values take one bit each, so snap types combine with bitwise OR.
 */
using System;

namespace DXFEditor
{
    [Flags]
    public enum SnapPointType
    {
        None = 0,
        Endpoint = 1,
        Midpoint = 2,
        Center = 4,
        Intersection = 8,
    }
}
