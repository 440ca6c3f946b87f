/*
 * Five explicitly numbered entity states; ToolText marks each new text entity Inserted.
 */
namespace DXFEditor.Entities
{
    public enum EntityState
    {
        Normal = 0,
        Edited = 1,
        Inserted = 2,
        Deleted = 3,
        InsertedPassive = 4,
    }
}
