/*
 * Fills public static fields of a type with delegates at run time. BindDelegates resolves the type
 * from a TypeDef row, and that type is also the delegate type; each field's token is shifted to
 * find the method to bind.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;

namespace DelegateBinding
{
    internal class DelegateBinder
    {
        internal delegate void ObjectCallback(object o);

        internal static Module ManifestModule;//module

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DelegateBinder()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static DelegateBinder()
        {
            ManifestModule = typeof(DelegateBinder).Assembly.ManifestModule;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BindDelegates(int typeRow)
        {
            // Adding 0x02000000 makes typeRow a TypeDef row number in this module.
            Type t = ManifestModule.ResolveType(0x02000000 + typeRow);
            FieldInfo[] fields = t.GetFields();
            foreach (FieldInfo field in fields)
            {
                // A field token such as 0x04000005 plus 0x06000000 gives 0x0A000005, a MemberRef
                // token with the same row.
                MethodInfo method = (MethodInfo)ManifestModule.ResolveMethod(field.MetadataToken + 0x06000000);
                field.SetValue(null, Delegate.CreateDelegate(t, method));
            }
        }
    }

}
