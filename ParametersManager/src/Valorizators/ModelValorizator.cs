/*
 * Valorizes a whole model from its descriptor and acts as the root valorizator for everything
 * below it. It refreshes the model's data types, valorizes the root configurations on thread-pool
 * work items, waits for all of them and adds their results, then does the same for the root
 * groups. Files come last, and only those whose name and version are not yet in the model are
 * added. Each work item gets a cloned context, and the model stays pushed on the shared context
 * until Fill returns.
 */
using System.Threading;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.File;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Model;
using System.Collections.Generic;

namespace ParametersManager.Valorizators
{
	using File = Valorizations.Files.File;
    using WaitCallback = WaitCallback;
    using Valorizations.Configurations;
    using Valorizations.Groups;
    using Valorizations.Model;
    using Configuration = Valorizations.Configurations.Configuration;
    using Group = Valorizations.Groups.Group;
	
    /**
     * Valorizes the PM Model
     */
    internal sealed class ModelValorizator : Valorizator
    {
        #region nested classes

        /// <summary>
        /// Wraps one set valorization as a thread-pool work item: Start queues the callback with
        /// the wrapper itself as state, the callback calls Valorize, a subclass stores ValorizedSet
        /// and then signals, and Join blocks until that signal arrives.
        /// </summary>
        internal abstract class ValorizatorThread<TSet, TSetDescriptor, TSetValorizator>
            where TSet : class
            where TSetDescriptor : class
            where TSetValorizator : class
        {            
            protected ValorizatorThread(WaitCallback start, TSet existingConfiguration, TSetDescriptor configurationDescriptor, IValorizationContext context, Valorizator rootValorizator)
            {
                Thread = start;
                ExistingSet = existingConfiguration;
                SetDescriptor = configurationDescriptor;
                ValorizedSet = null;
                // Starts unsignaled; the base Valorize sets it once the result is stored, and
                // WaitOne in Join resets it, so each run releases exactly one Join.
                WorkFinished = new AutoResetEvent(false);
            }
            /// <summary>
            /// The thread-pool callback, not a thread; it receives this wrapper as its state
            /// object.
            /// </summary>
            private WaitCallback Thread {get; set; }
            private AutoResetEvent WorkFinished { get; set; }
            protected TSet ExistingSet { get; private set; }
            protected TSetDescriptor SetDescriptor { get; private set; }
            protected TSetValorizator SetValorizator { get; set; }
            protected Valorizator RootValorizator { get; set; }
            public TSet ValorizedSet { get; set; }
            
            public void Start()
            {
                ThreadPool.QueueUserWorkItem(Thread, this);
            }

            /// <summary>
            /// Overrides must call this after assigning ValorizedSet, because setting the event is
            /// what lets Join return.
            /// </summary>
            public virtual void Valorize()
            {
                WorkFinished.Set();
            }
            public void Join()
            {
                WorkFinished.WaitOne();
                
            }
        }

        internal class ConfigValorizatorThread : ValorizatorThread<Configuration, IConfigurationDescriptor, ConfigurationValorizator>
        {
            public ConfigValorizatorThread(WaitCallback start, Configuration existingConfiguration, IConfigurationDescriptor configurationDescriptor, IValorizationContext context, Valorizator rootValorizator)
                : base(start, existingConfiguration, configurationDescriptor, context, rootValorizator)
            {
                // Each work item valorizes through its own clone of the context instead of the
                // context passed in.
                SetValorizator = new ConfigurationValorizator(context.Clone(), rootValorizator);
            }   

            public override void Valorize()
            {
                ValorizedSet = SetValorizator.Valorize(ExistingSet, SetDescriptor);
                base.Valorize();
            }
        }

        internal class GroupValorizatorThread : ValorizatorThread<Group, IGroupDescriptor, GroupValorizator>
        {
            public GroupValorizatorThread(WaitCallback start, Group existingGroup, IGroupDescriptor groupDescriptor, IValorizationContext context, Valorizator rootValorizator)
                : base(start, existingGroup, groupDescriptor, context, rootValorizator)
            {                
                // Same per-item context clone as for configurations.
                SetValorizator = new GroupValorizator(context.Clone(), rootValorizator);
            }

            public override void Valorize()
            {
                ValorizedSet = SetValorizator.Valorize(ExistingSet, SetDescriptor);
                base.Valorize();
            }
        }

        #endregion
        #region constructors 
        public ModelValorizator(IValorizationContext myValorizationContext)
            : base(myValorizationContext, null)
        {
        }        
        #endregion
        #region implementation

        public Model Valorize(IModelDescriptor modelDescriptor)
        {

            // Entry point for a fresh model: there is no existing model, and the identifier is
            // taken from the context's parameters manager.
            return Valorize(null, modelDescriptor, valorizationContext.ParametersManager.PMId);
        }

        public Model Valorize(Model existingModel, IModelDescriptor modelDescriptor, string pmId)
        {
	        // This valorizator becomes the root passed down to every nested valorizator it
	        // creates.
	        rootValorizator = this;
            Model retVal = null;
            // Stays false while valorization runs and becomes true only after Fill and the pop
            // have finished; with a null descriptor it stays false and null is returned.
            isRootValorized = false;

            if (modelDescriptor != null)
            {
                if (existingModel != null)
                {
                    retVal = existingModel;
                }
                else
                {
                    retVal = new Model(modelDescriptor.Id, modelDescriptor);
                    retVal.PMId = pmId;
                    // A new model gets the given identifier and takes its own id as valorized
                    // model id; an existing model keeps both as they are.
                    retVal.ChangeValorizedModelId(retVal.Id);
                }
                Context.PushModel(retVal);
                Fill(retVal, modelDescriptor);
                // Flagged before the pop, once every configuration, group and file has been
                // filled.
                retVal.IsRootUpdated = true;
                Context.PopModel();
                isRootValorized = true;
            }

            return retVal;
        }

        /// <summary>
        /// Thread-pool callback: casts the state back to its wrapper and runs its valorization on
        /// the pool thread.
        /// </summary>
        private  void ConfigValorizator(object param)
        {
            ConfigValorizatorThread threadParam = (ConfigValorizatorThread)param;
            threadParam.Valorize();
        }

        private  void GroupValorizator(object param)
        {
            GroupValorizatorThread threadParam = (GroupValorizatorThread)param;
            threadParam.Valorize();
        }

        /// <summary>
        /// Fills in strict phases: data types, then configurations, then groups, then files.
        /// Existing configurations are looked up through Context.Model while existing groups are
        /// looked up on the model argument.
        /// </summary>
        private void Fill(Model model, IModelDescriptor modelDescriptor)
        {
            if (model != null)
                model.UpdateDataTypes();
         
            // two steps : 
            //      - configurations can contains parameters
            //      - parameters can hold reference to configurations
            //      => retrieve after.

            IList<IConfigurationDescriptor> rootConfigDescriptors = modelDescriptor.GetRootConfigurationDescriptors();
            int nbRootConfigurations = rootConfigDescriptors.Count;
            // Configurations
            List<ConfigValorizatorThread> configThreads = new List<ConfigValorizatorThread>();
            // All root configurations are queued before any is awaited, so they run concurrently.
            for (int i = 0; i < nbRootConfigurations; i++)
            {
                IConfigurationDescriptor configDescriptor = rootConfigDescriptors[i];
                // Get Existing Configuration
                Configuration existingConfiguration = (Configuration)Context.Model.GetConfiguration(configDescriptor.Id);
                // start a thread to valorize the configuration              
                ConfigValorizatorThread th = new ConfigValorizatorThread( ConfigValorizator, existingConfiguration, configDescriptor, Context, this);                   
                configThreads.Add(th);
                th.Start();
            }
            // wait valorization
            foreach (ConfigValorizatorThread th in configThreads)
            {
                th.Join();
                // Joining in list order adds results in descriptor order whatever order they
                // finish in; for example, three configurations finishing as C, A, B are still
                // added as A, B, C.
                model.AddConfiguration(th.ValorizedSet);
            }

            IList<IGroupDescriptor> rootGroupDescriptors = modelDescriptor.GetRootGroupDescriptors();
            int nbRootGroups = rootGroupDescriptors.Count;
            // Groups
            List<GroupValorizatorThread> groupThreads = new List<GroupValorizatorThread>();
            
            // Groups are queued only after every configuration has been joined and added, so the
            // two phases never overlap.
            for (int i = 0; i < nbRootGroups; i++)
            {
                IGroupDescriptor groupDescriptor = rootGroupDescriptors[i];
                // Get Existing Group
                Group existingGroup = (Group)model.GetGroup(groupDescriptor.Id);
                // start a thread to valorize the group
                GroupValorizatorThread th = new GroupValorizatorThread(this.GroupValorizator, existingGroup, groupDescriptor, Context, rootValorizator);                
                groupThreads.Add(th);
                th.Start();
            }
            // wait valorization
            foreach (GroupValorizatorThread th in groupThreads)
            {
                th.Join();
                model.AddGroup(th.ValorizedSet);
            }
            // Files are valorized on the calling thread, after all groups.
            FillFiles(modelDescriptor.GetFileDescriptors(), model);
        }

        /// <summary>
        /// Each descriptor yields a new File, but one whose name and version already exist in the
        /// model is dropped and the copy already in the model is kept.
        /// </summary>
        private void FillFiles(IList<IFileDescriptor> descriptors, Model model)
        {
            FileValorizator valorizator = new FileValorizator(Context, rootValorizator );
            File file = null;
            foreach (var fd in descriptors)
            {
                file = valorizator.Valorize(fd);
                string fileName = file.GetName();
                string fileVersion = file.GetVersion();

                // Add the file descriptor only if it doesn't belong to the list
                if (!model.FileExists(fileName, fileVersion))
                {
                    model.AddFile(file);
                }
            }
        }
        #endregion
    }
}
