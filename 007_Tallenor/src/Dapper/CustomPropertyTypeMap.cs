/*
 * Implements a Dapper type map for one type by handing every column-to-property choice to a
 * selector given at construction, where the type and selector are both checked for null. The type
 * is built through its parameterless constructor, and each column name requested through GetMember
 * is passed to the selector, with any property found wrapped as a member map.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Dapper
{
    /// <summary>
    /// Maps columns to properties using a caller-supplied property selector.
    /// </summary>
    public sealed class CustomPropertyTypeMap : SqlMapper.ITypeMap
    {
        private readonly Type _type;
        /// <summary>
        /// Called with the mapped type and a column name; a null result means that column has no
        /// property.
        /// </summary>
        private readonly Func<Type, string, PropertyInfo> _propertySelector;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomPropertyTypeMap(Type type, Func<Type, string, PropertyInfo> propertySelector)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (propertySelector == null)
            {
                throw new ArgumentNullException("propertySelector");
            }

            _type = type;
            _propertySelector = propertySelector;
        }

        /// <summary>
        /// Finds the constructor.
        /// </summary>
        /// <param name="names">The column names.</param>
        /// <param name="types">The types.</param>
        /// <returns>The parameterless constructor, or null if there is none.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConstructorInfo FindConstructor(string[] names, Type[] types)
        {
            // The empty type array selects a public parameterless instance constructor, so the
            // names and types given are ignored.
            return _type.GetConstructor(new Type[0]);
        }

        /// <summary>
        /// Not supported; always throws <see cref="NotSupportedException"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SqlMapper.IMemberMap GetConstructorParameter(ConstructorInfo constructor, string columnName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the mapping for a particular member to a column.
        /// </summary>
        /// <param name="columnName">The column name.</param>
        /// <returns>
        /// Returns a valid member map, or NULL if this type does not have a suitable mapping.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SqlMapper.IMemberMap GetMember(string columnName)
        {
            // The selector runs on every call, with no caching here, so its own cost and
            // exceptions pass straight through.
            PropertyInfo prop = _propertySelector(_type, columnName);
            if (prop != null)
            {
                return new SimpleMemberMap(columnName, prop);
            }

            return null;
        }
    }
}
