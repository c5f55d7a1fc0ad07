/*
 * Declares a dirty flag: IsDirty reads it and MarkDirty sets it.
 */
namespace ELRITRA
{
    public interface IFileManager
    {
        bool IsDirty();
        void MarkDirty(bool value);
    }
}
