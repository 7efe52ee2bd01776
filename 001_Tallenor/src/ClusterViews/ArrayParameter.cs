/*
 * Parameter object for ClusterWarnForm's delete: Dapper expands the array in `ids` for an `in @ids` list.
 */
namespace ClusterViews
{
    internal class ArrayParameter<T>
    {
        public ArrayParameter(T ids) { this.ids = ids; }

        public T ids { get; }
    }
}
