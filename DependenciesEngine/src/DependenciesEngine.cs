/*
 * Rule engine that keeps dependencies, grouped by name, and re-runs them when the attributes their
 * conditions read change. Load methods parse a buffer, reader or file into groups, register each
 * rule against its input attributes in a reverse index, and subscribe once to each attribute's
 * ValueChanged event. They then evaluate the new rules at once or, while paused, queue them for
 * Resume. A change handler pushes the attribute onto a stack that a single evaluation loop drains,
 * so values set by actions cascade to further rules without nested loops. Groups can be enabled,
 * disabled and unloaded, and unloading detaches the handler from attributes that no rule reads
 * anymore.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using DependenciesEngine.Loading;
using DependenciesEngine.Runtime;
using ArchitectureLayer.Services;

namespace DependenciesEngine
{
	public class DependenciesEngine : ArchitectureLayer.Architecture.FunctionalPort, IDependenciesEngine
	{
#region IDependenciesEngine membres
		
		public void LoadDependencies(string dependenciesToLoad, bool enable)
		{
			LoadDependencies(dependenciesToLoad, enable, null);
		}

		/// <summary>
		/// Parses the text into groups, registers each group, then evaluates the new rules if the
		/// engine is running or queues them for Resume otherwise. Any exception is reported to the
		/// services manager as a CRITICAL error instead of being thrown, and groups added before
		/// the failure stay registered.
		/// </summary>
		public void LoadDependencies(string dependenciesToLoad, bool enable, string groupId)
		{
			DateTime startTime = DateTime.Now;

			Parser dependenciesParser = new Parser(this.dataProvider, dependencyBrick.Kernel);
			try
			{
				IDictionary<string, List<Dependency>> dependencies = dependenciesParser.ParseBuffer(dependenciesToLoad, groupId);
				foreach (KeyValuePair<string, List<Dependency>> groupDependencies in dependencies)
				{
					string groupName = groupDependencies.Key;
					this.AddDependencies(groupName, groupDependencies.Value, enable);
				}

				DateTime endDateParsing = DateTime.Now;
				TimeSpan parsingDuration = endDateParsing - startTime;

				// The parsing time measured here includes registration; Debug output appears only
				// in builds where DEBUG is defined.
				System.Diagnostics.Debug.WriteLine("DependenciesEngine:LoadDependencies ;"+groupId+"; Parsing Duration : ;"+parsingDuration.TotalSeconds);

				// Evaluate dependencies
				if (isActive)
				{
					DateTime evaluationStartTime = DateTime.Now;

					// Every rule in every parsed group is checked once, including rules added
					// disabled, which CheckAndExecute then skips.
					foreach (List<Dependency> groupDependencies in dependencies.Values)
					{
						EvaluateDependenciesFrom(groupDependencies);
					}

					DateTime evaluationEndTime = DateTime.Now;
					TimeSpan evaluationDuration = evaluationEndTime - evaluationStartTime;

					Debug.WriteLine("DependenciesEngine:LoadDependencies ;" + groupId + "; Evaluate Duration : ;" + evaluationDuration.TotalSeconds);
				}
				else
				{
					// While paused the rules are only queued; Resume evaluates the queue and then
					// clears it.
					foreach (List<Dependency> groupDependencies in dependencies.Values)
					{
						this.loadedWhilePaused.AddRange(groupDependencies);
					}
				}
			}
			catch (Exception e)
			{
				dependencyBrick.Kernel.ServicesManager.NotifyError(ErrorLevel.CRITICAL, "Unable to load a dependency buffer : " + e.Message);
			}

			DateTime endDate = DateTime.Now;
			TimeSpan duration = endDate - startTime;
			// totalDuration accumulates over every load on this instance, failed ones included,
			// and nothing here resets it.
			totalDuration += duration;

			Debug.WriteLine("DependenciesEngine:LoadDependencies ;" + groupId + "; Duration : ;" + duration.TotalSeconds);
			Debug.WriteLine("DependenciesEngine:LoadDependencies ;" + groupId + "; TotalDuration : ;" + totalDuration.TotalSeconds);
		}

		/// <summary>
		/// Reads a module's file instead of a string: CheckAndUpdateModuleId validates it against
		/// the dependencies schema and returns an XmlReader, plus, through isolatedStorageFile, the
		/// path of an isolated-storage file that the finally block deletes.
		/// </summary>
		public void LoadDependencies(string moduleId, string dependenciesFilePath, bool enable, string groupId)
		{
			DateTime startTime = DateTime.Now;
			Parser dependenciesParser = new Parser(this.dataProvider, dependencyBrick.Kernel);
			XmlReader dependenciesReader = null;
			string isolatedStorageFile = null;
			try
			{
				// Relative schema path, resolved to an absolute path by the kernel before use.
				const String DEPENDENCIES_SCHEMA_PATH = @".\data\Schemas\CommonFmk\CommonDomain\DependenciesEngine\Dependencies.xsd";

				string schemaPath = dependencyBrick.Kernel.GetFullAbsoluteDataPath(null, DEPENDENCIES_SCHEMA_PATH);
				string errorMessage = string.Format("Model file {0} is not valid against the schema {1}", dependenciesFilePath, schemaPath);

				// A bit complex way to load dependecies : get an XmlReader first, and parse it with the changeId
				dependenciesReader = dependencyBrick.CheckAndUpdateModuleId(moduleId, dependenciesFilePath, schemaPath, errorMessage, out isolatedStorageFile);
				IDictionary<string, List<Dependency>> dependencies = dependenciesParser.ParseBuffer(dependenciesReader, groupId);
				foreach (KeyValuePair<string, List<Dependency>> groupDependencies in dependencies)
				{
					string groupName = groupDependencies.Key;
					this.AddDependencies(groupName, groupDependencies.Value, enable);
				}

				DateTime endDateParsing = DateTime.Now;
				TimeSpan parsingDuration = endDateParsing - startTime;

				System.Diagnostics.Debug.WriteLine("DependenciesEngine:LoadDependencies ;" + groupId + "; Parsing Duration : ;" + parsingDuration.TotalSeconds);

				// Evaluate dependencies
				if (isActive)
				{
					DateTime evaluationStartTime = DateTime.Now;

					foreach (List<Dependency> groupDependencies in dependencies.Values)
					{
						EvaluateDependenciesFrom(groupDependencies);
					}

					DateTime evaluationEndTime = DateTime.Now;
					TimeSpan evaluationDuration = evaluationEndTime - evaluationStartTime;

					Debug.WriteLine("DependenciesEngine:LoadDependencies ;" + groupId + "; Evaluate Duration : ;" + evaluationDuration.TotalSeconds);
				}
				else
				{
					foreach (List<Dependency> groupDependencies in dependencies.Values)
					{
						this.loadedWhilePaused.AddRange(groupDependencies);
					}
				}
			}
			catch (Exception e)
			{
				dependencyBrick.Kernel.ServicesManager.NotifyError(ErrorLevel.CRITICAL, "Unable to load a dependency buffer : " + e.Message);
			}
			finally
			{
				// The reader and the isolated-storage file are released whether parsing succeeded
				// or not; dependencyBrick is checked because DoRelease sets it to null.
				if (dependenciesReader != null)
				{
					dependenciesReader.Close();
				}
				// Delete isolated storage file
				if (isolatedStorageFile != null &&
					dependencyBrick != null)
				{
					dependencyBrick.DeleteIsolatedStorageFile(isolatedStorageFile);
				}
			}

			DateTime endDate = DateTime.Now;
			TimeSpan duration = endDate - startTime;
			totalDuration += duration;

			Debug.WriteLine("DependenciesEngine:LoadDependencies ;" + groupId + "; Duration : ;" + duration.TotalSeconds);
			Debug.WriteLine("DependenciesEngine:LoadDependencies ;" + groupId + "; TotalDuration : ;" + totalDuration.TotalSeconds);
		}

		public void LoadDependenciesFile(string dependenciesPath, bool enable)
		{
			LoadDependenciesFile(dependenciesPath, enable, null);
		}

		/// <summary>
		/// Same flow as the buffer overload, but a failure is rethrown as a new Exception carrying
		/// the path and the inner message, so the caller must handle it; the original exception is
		/// not attached as InnerException.
		/// </summary>
		public void LoadDependenciesFile(string dependenciesPath, bool enable, string groupId)
		{
			DateTime startTime = DateTime.Now;
			
			Parser dependenciesParser = new Parser(this.dataProvider, dependencyBrick.Kernel);
			try
			{
				IDictionary<string, List<Dependency>> dependencies = dependenciesParser.ParseFromFile(dependenciesPath, groupId);
				foreach (KeyValuePair<string, List<Dependency>> groupDependencies in dependencies)
				{
					string groupName = groupDependencies.Key;
					this.AddDependencies(groupName, groupDependencies.Value, enable);
				}
				
				DateTime endDateParsing = DateTime.Now;
				TimeSpan parsingDuration = endDateParsing - startTime;
				
				System.Diagnostics.Debug.WriteLine("DependenciesEngine:LoadDependencies Parsing Duration : ;" + parsingDuration.TotalSeconds);

				// Evaluate dependencies
				if (isActive)
				{
					DateTime evaluationStartTime = DateTime.Now;

					foreach (List<Dependency> groupDependencies in dependencies.Values)
					{
						EvaluateDependenciesFrom(groupDependencies);
					}

					DateTime evaluationEndTime = DateTime.Now;
					TimeSpan evaluationDuration = evaluationEndTime - evaluationStartTime;

					Debug.WriteLine("DependenciesEngine:LoadDependencies Evaluate Duration : ;" + evaluationDuration.TotalSeconds);
				}
				else
				{
					foreach (List<Dependency> groupDependencies in dependencies.Values)
					{
						this.loadedWhilePaused.AddRange(groupDependencies);
					}
				}
			}
			catch (Exception e)
			{
				throw new Exception("Unable to load a dependency file " + dependenciesPath + ": " + e.Message);
			}

			DateTime endDate = DateTime.Now;
			TimeSpan duration = endDate - startTime;
			totalDuration += duration;

			Debug.WriteLine("DependenciesEngine:LoadDependenciesFile ;" + dependenciesPath + "; Duration : ;" + duration.TotalSeconds);
			Debug.WriteLine("DependenciesEngine:LoadDependenciesFile ;" + dependenciesPath + "; TotalDuration : ;" + totalDuration.TotalSeconds);
		}

		/// <summary>
		/// Marks every rule of the group enabled and, if the engine is running, checks each one at
		/// once, so rules whose conditions already hold fire their actions. An unknown group name
		/// makes the dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public void EnableDependencies(string groupName)
		{
			lock(this)
			{
				DateTime startTime = DateTime.Now;

				IList<Dependency> dependencyList = this.dependencies[groupName];
				foreach (Dependency dependency in dependencyList)
				{
					dependency.isActive = true;
				}
				
				if (isActive)
					this.EvaluateDependenciesFrom(dependencyList);

				DateTime endDate = DateTime.Now;
				TimeSpan duration = endDate - startTime;
				Debug.WriteLine("DependenciesEngine:LoadDependencies ;" + groupName + "; Evaluate Duration : ;" + duration.TotalSeconds);
			}
		}

		/// <summary>
		/// Disabled rules stay subscribed and indexed; CheckAndExecute just skips them until
		/// EnableDependencies. An unknown name throws KeyNotFoundException.
		/// </summary>
		public void DisableDependencies(string groupName)
		{
			lock(this)
			{
				IList<Dependency> dependencyList = this.dependencies[groupName];
				foreach (Dependency dependency in dependencyList)
				{
					dependency.isActive = false;
				}
			}
		}

		/// <summary>
		/// While paused, attribute changes queue their impacted rules in loadedWhilePaused instead
		/// of evaluating them.
		/// </summary>
		public void Pause()
		{
			lock(this)
			{
				isActive = false;
			}
		}

		/// <summary>
		/// Evaluates the rules queued while paused, in queue order, then empties the queue. A rule
		/// queued several times, for example by two changes of one input, is checked once per
		/// entry.
		/// </summary>
		public void Resume()
		{
			lock(this)
			{
				isActive = true;
				EvaluateDependenciesFrom(this.loadedWhilePaused);
				this.loadedWhilePaused.Clear();
			}
		}
		
		public void RegisterAttributeProvider(IParametersManagerPort attributesProvider)
		{
			Debug.WriteLine("Registering attrib provider : " + attributesProvider.PMId + "," + attributesProvider.Id);
			this.dataProvider.RegisterAttributeProvider(attributesProvider);
		}
		
		public void UnregisterAttributeProvider(IParametersManagerPort attributesProvider)
		{
			this.dataProvider.UnregisterAttributeProvider(attributesProvider);
		}
		
		public bool GroupExists(string groupName)
		{
			return this.dependencies.ContainsKey(groupName);
		}
		
		/// <summary>
		/// Drops the group and removes its rules from every attribute's impacted list. Attributes
		/// left with no rules lose the handler and are removed from the index after the walk,
		/// because removing keys while enumerating Keys would throw InvalidOperationException. An
		/// unknown name only writes a debug warning.
		/// </summary>
		public void UnloadDependenciesFromGroup(string groupName)
		{
			List<Dependency> toRemove = new List<Dependency>();
			List<IAttribute> unusedAttributes = new List<IAttribute>();
			
			lock (this)
			{
				if (this.dependencies.ContainsKey(groupName))
				{
					this.dependencies.Remove(groupName);

					foreach (IAttribute attribute in this.impactedDependencies.Keys)
					{
						IList<Dependency> impactedDependenciesList = this.impactedDependencies[attribute];

						foreach (Dependency dependency in impactedDependenciesList)
						{
							if (dependency.groupName == groupName)
								toRemove.Add(dependency);
						}

						// Removal waits until the inner walk is done, since a List cannot change
						// while a foreach enumerates it; toRemove is reused for each attribute.
						foreach (Dependency dependency in toRemove)
						{
							impactedDependenciesList.Remove(dependency);
						}
						
						if (impactedDependenciesList.Count == 0)
						{
							unusedAttributes.Add(attribute);
							attribute.ValueChanged -= this.OnAttributeChanged;
						}
						
						toRemove.Clear();
					}

					foreach (IAttribute attribute in unusedAttributes)
					{
						this.impactedDependencies.Remove(attribute);
					}
					
					unusedAttributes.Clear();
				}
				else
				{
					Debug.WriteLine("WARNING : groupName argument '" + groupName + "' is unknown.");
				}
			}
		}
		
		public void UnloadAllDependencies()
		{
			// Attribute event subscriptions are removed, then the lists and the index are cleared.
			lock(this)
			{
				foreach (IAttribute attribute in this.impactedDependencies.Keys)
				{
					attribute.ValueChanged -= this.OnAttributeChanged;
				}
				this.modifiedAttributes.Clear();
				this.impactedDependencies.Clear();
				this.dependencies.Clear();
			}
		}

		/// <summary>
		/// Same cleanup as UnloadAllDependencies, done without the lock, and it also drops the
		/// brick reference.
		/// </summary>
		protected override void DoRelease()
		{
			foreach (IAttribute attribute in this.impactedDependencies.Keys)
			{
				attribute.ValueChanged -= this.OnAttributeChanged;
			}
			this.dependencies.Clear();
			this.modifiedAttributes.Clear();
			this.impactedDependencies.Clear();
			dependencyBrick = null;
		}
#endregion
		
		/// <summary>
		/// Subscribes each rule to the attributes its condition reads and sets its enabled flag,
		/// then appends the rules to the group, creating the group when it is new. A new group
		/// stores the passed list itself, so later loads into the same group grow that list.
		/// </summary>
		private void AddDependencies(string groupName, List<Dependency> dependenciesToAdd, bool enableGroup)
		{
			IEnumerable<IAttribute> inputAttributes;

			// Register on input attributes changed event
			foreach(Dependency dependency in dependenciesToAdd)
			{
				inputAttributes = dependency.GetCheckedAttributes();
				foreach (IAttribute attribute in inputAttributes)
				{
					AddImpactedDependency(attribute, dependency);
				}

				dependency.isActive = enableGroup;
			}
			
			if (dependencies.ContainsKey(groupName))
			{
				this.dependencies[groupName].AddRange(dependenciesToAdd);
			}
			else
			{
				dependencies.Add(groupName, dependenciesToAdd);
			}
		}

		/// <summary>
		/// Only the first rule for an attribute subscribes the handler, so one change raises one
		/// evaluation however many rules read it. Example: R1 and R2 both read A; R1 creates A's
		/// list and subscribes, while R2 only joins the list.
		/// </summary>
		private void AddImpactedDependency(IAttribute inputAttribute, Dependency dependency)
		{
			List<Dependency> impactedDependenciesList;

			if (this.impactedDependencies.ContainsKey(inputAttribute))
			{
				impactedDependenciesList = this.impactedDependencies[inputAttribute];
			}
			else
			{
				impactedDependenciesList = new List<Dependency>();
				impactedDependencies.Add(inputAttribute, impactedDependenciesList);
				inputAttribute.ValueChanged += this.OnAttributeChanged;
			}
			
			impactedDependenciesList.Add(dependency);
		}

		private void OnAttributeChanged(object sender, IAttribute attribute)
		{
			this.EvaluateDependenciesFrom(attribute);
		}
		
		private void EvaluateDependenciesFrom(IAttribute attribute)
		{
			// The attribute is pushed only when the engine is active. While paused, its
			// dependencies are queued for Resume instead.
			if (isActive)
			{
				this.modifiedAttributes.Push(attribute);
				// Do not create new stack frame if we're already inside the evaluation loop
				if (!this.evaluating)
					this.EvaluateDependenciesFromAttribute();
			}
			else
			{
				// While paused, every rule reading the attribute is queued, enabled or not;
				// CheckAndExecute filters out disabled ones later.
				this.loadedWhilePaused.AddRange(this.impactedDependencies[attribute]);
			}
		}
		
		private void EvaluateDependenciesFrom(IEnumerable<Dependency> toEvaluate)
		{
			foreach (Dependency toCheck in toEvaluate)
			{
				this.EvaluateOneDependency(toCheck);
			}
		}

		/// <summary>
		/// Runs one rule, then drains any attributes its actions changed. The evaluating flag makes
		/// change handlers fired during CheckAndExecute only push onto modifiedAttributes, so this
		/// loop picks them up instead of a nested evaluation; finally clears the flag even when an
		/// action throws.
		/// </summary>
		private void EvaluateOneDependency(Dependency toEvaluate)
		{
			this.evaluating = true;
			try
			{
				toEvaluate.CheckAndExecute();
				while (this.modifiedAttributes.Count != 0)
				{
					this.EvaluateDependenciesFromAttribute();
				}
			}
			finally
			{
				this.evaluating = false;
			}
		}

		/// <summary>
		/// Pops changed attributes and checks every rule reading each one until the stack is empty.
		/// Attributes pushed by actions wait until the current rule list finishes: if a change of A
		/// triggers R1 and R2 and R1 sets B, R2 still runs before B is popped. Being a stack, the
		/// latest change is handled first.
		/// </summary>
		private void EvaluateDependenciesFromAttribute()
		{
			this.evaluating = true;
			while (this.modifiedAttributes.Count != 0)
			{
				IList<Dependency> impactedDependenciesList;
				IAttribute attribute = this.modifiedAttributes.Pop();
				
				impactedDependenciesList = this.impactedDependencies[attribute];
				
				this.CheckDependencies(impactedDependenciesList);
			}
			this.evaluating = false;
		}

		private void CheckDependencies(IEnumerable<Dependency> toCheck)
		{
			foreach (Dependency imppactedDependency in toCheck)
			{
				imppactedDependency.CheckAndExecute();
			}
		}
		
		/// <summary>
		/// owner must be a DependencyEngineBrick or the cast throws InvalidCastException. The
		/// engine starts active, so loads before the first Pause evaluate immediately.
		/// </summary>
		public DependenciesEngine(IArchitectureElement owner) : base(owner)
		{
			this.dependencies = new Dictionary<string, List<Dependency>>();
			this.modifiedAttributes = new Stack<IAttribute>();
			this.impactedDependencies = new Dictionary<IAttribute, List<Dependency>>();
			this.isActive = true;
			this.dataProvider = new DataProvider();
			this.loadedWhilePaused = new List<Dependency>();
			evaluating = false;
			this.dependencyBrick = (DependencyEngineBrick)owner;
		}
		
		#region Private members
		
		/// <summary>
		/// Running flag, set by Pause and Resume and read by the loads and by change handling.
		/// </summary>
		private bool isActive;
		/// <summary>
		/// Group name mapped to its rules; these are the same Dependency objects that
		/// impactedDependencies lists.
		/// </summary>
		private readonly Dictionary<string, List<Dependency>> dependencies;
		/// <summary>
		/// Reverse index from each attribute to the rules whose condition reads it; an attribute is
		/// a key exactly while OnAttributeChanged is attached to it.
		/// </summary>
		private readonly Dictionary<IAttribute, List<Dependency>> impactedDependencies;
		/// <summary>
		/// Changed attributes still to process, taken last in, first out.
		/// </summary>
		private readonly Stack<IAttribute> modifiedAttributes;
		/// <summary>
		/// Re-entrancy guard, true while a drain loop is running.
		/// </summary>
		private bool evaluating;
		private readonly DataProvider dataProvider;
		/// <summary>
		/// Rules waiting for Resume; the same rule may appear more than once.
		/// </summary>
		private readonly List<Dependency> loadedWhilePaused;
		private TimeSpan totalDuration = TimeSpan.Zero;
	private DependencyEngineBrick dependencyBrick;
		#endregion
	}
}
