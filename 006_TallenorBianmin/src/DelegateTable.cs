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
		static internal void Load( Int32 typemdt )
		{
			// Adding 0x02000000 makes a TypeDef metadata token. Each public static field then
			// receives a delegate of that type.
			Type type = module.ResolveType( 0x02000000 + typemdt );
			foreach( FieldInfo fi in type.GetFields() )
			{
				MethodInfo mi = (MethodInfo) module.ResolveMethod( fi.MetadataToken + 0x06000000 );
				fi.SetValue( null, (MulticastDelegate) Delegate.CreateDelegate( type, mi ) );
			}
		}

		internal delegate void ObjectCallback( Object o );
	}
}
