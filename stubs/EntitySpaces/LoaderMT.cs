// Stand-in for the EntitySpaces ORM (EntitySpaces.LoaderMT): the provider factory the application
// registers. Every connection is served by the SQLite provider of this stand-in.
using EntitySpaces.Interfaces;

namespace EntitySpaces.LoaderMT
{
	public class esDataProviderFactory : IDataProviderFactory
	{
	}
}
