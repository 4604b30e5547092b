using System.Collections.Generic;

namespace ScopeGUI.Services
{
	/// <summary>
	/// A Service manager should be a wrapper to interact with the services required by the scope (GUI).
	/// </summary>
	public class ServiceManager
	{
		/// <summary>
		/// Keyed by the short type name, so two interfaces with the same name in different
		/// namespaces share one slot.
		/// </summary>
		private readonly Dictionary<string, object> services = new Dictionary<string, object>();

		/// <summary>
		/// Return the service of a specific interface type
		/// </summary>
		/// <typeparam name="T">Type interface for which the service is to be returned</typeparam>
		/// <returns>The corresponding service, null if no service is registered with this type</returns>
		public T GetService<T>()
		{
			if( !services.ContainsKey( typeof( T ).Name ) )
			{
				// Returns null for reference types and the default value for value types when
				// nothing is registered.
				return default( T );
			}
			return (T)services[ typeof( T ).Name ];
		}

		/// <summary>
		/// Register a service of a specific interface type
		/// </summary>
		/// <typeparam name="T">Type interface for which the service is to be registered</typeparam>
		/// <param name="concreteService">The service to be registered, if null de service is unregistered</param>
		public void RegisterService<T>( object concreteService )
		{
			// An existing key is overwritten even with null; the key then stays and GetService
			// returns null.
			if( services.ContainsKey( typeof( T ).Name ) )
			{
				services[ typeof( T ).Name ] = concreteService;
			}
			else
			{
				// A null service for an unregistered type is ignored rather than stored.
				if( concreteService != null )
				{
					services.Add( typeof( T ).Name, concreteService );
				}
			}
		}

		/// <summary>
		/// Remove all the registered services.
		/// </summary>
		internal void UnRegisterServices()
		{
			if( services != null )
			{
				services.Clear();
			}
		}
	}
}
