/*
 * Host brick that creates the engine when loaded, passing itself as the owner, and exposes it as
 * the provided port. Start resumes the engine and Stop pauses it, so rule evaluation follows the
 * brick's run state and rules loaded while stopped wait for Start. Releasing unloads every rule;
 * the other lifecycle hooks do nothing.
 */
using System.Xml;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;

namespace DependenciesEngine
{
	public class DependencyEngineBrick : ArchitectureLayer.Architecture.Brick
	{
		const string DEPENDENCIES_ENGINE_PORT = "DependenciesEngine";

		/// <summary>
		/// Consumers get the engine under this port name; the field is null until Loading runs.
		/// </summary>
		[ProvidedPort(DEPENDENCIES_ENGINE_PORT)]
		public DependenciesEngine dependenciesEngine;

		#region Brick private members

        protected override void Loading(XmlDocument doc)
		{
			this.dependenciesEngine = new DependenciesEngine(this);
		}
		
		protected override void Initializing()
		{
		}

		protected override void LoadingData(XmlElement dataElement)
		{
		}

		protected override void Releasing()
		{
			// The rules and indexes are cleared and the attribute event handlers detached.
			this.dependenciesEngine.UnloadAllDependencies();
		}

		protected override void Saving(System.Xml.XmlElement savedDataElement)
		{
		}

		protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
		{
		}

		protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
		{
		}

		protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
		{
		}

		protected override void RemoteDomainRemoved(string removedRemoteDomainId)
		{
		}

		public override void BeforeRelease()
		{
		}

        /// <summary>
        /// Resume also evaluates every rule queued while the brick was stopped.
        /// </summary>
        public override void Start()
        {
        	this.dependenciesEngine.Resume();
        }

        public override void Stop()
        {
			this.dependenciesEngine.Pause();
        }
		protected override void OnLoadContext(XmlElement elementContext)
		{}
		protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
		{}
		#endregion
	}
}
