/*
 * Fills each field of a type, chosen by its TypeDef row in this assembly's manifest module, with a
 * delegate of that same type bound to a method resolved from the field's own token.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Tallenor.Bianmin
{
	internal class DelegateTable
	{
		static DelegateTable() { module = typeof( DelegateTable ).Assembly.ManifestModule; }

		internal static Module module;
	
		[MethodImpl( MethodImplOptions.NoInlining )]
		static internal void Load( Int32 typeRow )
		{
			Type type = module.ResolveType( 0x02000000 + typeRow );
			foreach( FieldInfo field in type.GetFields() )
			{
				// For example, field token 0x04000005 gives method token 0x0A000005.
				MethodInfo method = (MethodInfo) module.ResolveMethod( field.MetadataToken + 0x06000000 );
				field.SetValue( null, Delegate.CreateDelegate( type, method ) );
			}
		}

		internal delegate void ObjectCallback( Object o );
	}
}
