/*
 * Reflection helpers that classify a field as const, readonly or neither; ExCanSet is true only
 * when it is neither, and the first two return false for null.
 */
using System.Reflection;

public static class FieldInfoEx
{
    public static bool ExIsConst(this FieldInfo fieldInfo)
    {
        if (fieldInfo == null) return false;
        return fieldInfo.IsLiteral && !fieldInfo.IsInitOnly;
    }

    public static bool ExIsReadOnly(this FieldInfo fieldInfo)
    {
        if (fieldInfo == null) return false;
        return fieldInfo.IsInitOnly && !fieldInfo.IsLiteral;
    }

    public static bool ExCanSet(this FieldInfo fieldInfo)
    {
        return !fieldInfo.ExIsConst() && !fieldInfo.ExIsReadOnly();
    }
}
