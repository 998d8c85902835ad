/*
 * Wraps a Type that must derive from SharedObjectSource. The constructor checks the type before
 * storing it, so Type always holds a subclass.
 */
using System;
using sessioninterfaces.ComputerCollectionTypes;

namespace EllaVan.ComputerCollectionCRProviderType
{
	public class SharedObjectSourceType
	{
		private Type _type;

		public Type Type { get { return _type; } }

		public SharedObjectSourceType( Type type )
		{
			CheckSharedObjectSource(type);
			SetSharedObjectSource(type);
		}

		private void SetSharedObjectSource( Type type )
		{
			_type = type;
		}

		private static void CheckSharedObjectSource( Type type )
		{
			// IsSubclassOf is false for SharedObjectSource itself, so the base type is rejected as
			// well.
			if( !type.IsSubclassOf(typeof(SharedObjectSource)) )
				throw new ArgumentException("Specified type is not a subtype of SharedObjectSource");
		}	
	}
}
