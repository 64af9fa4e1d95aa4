/*
 * Gives the program one shared PersistenceManager, created with a
 * DefaultUnityPersistenceFileInterface on the first read of the property and returned unchanged on
 * later reads.
 */
using peldador.Utils.Persistence;

namespace peldador.Skyfish.Persistence
{
	public static class PersistenceBridge
	{
		private static PersistenceManager _sPersistenceManagerInstance;
		public static PersistenceManager PersistenceManager
		{
			get
			{
				if (_sPersistenceManagerInstance == null)
					_sPersistenceManagerInstance = new PersistenceManager(new DefaultUnityPersistenceFileInterface());
				return _sPersistenceManagerInstance;
			}
		}
	}
}
