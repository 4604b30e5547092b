/*
 * Base for scope attribute readers: the constructor stores a parameters-manager port and, when it
 * is non-null, fetches its "ExtraDataPM" model; GetAttributes(rtConfig) stores the root
 * configuration, then runs the subclass's parameterless GetAttributes.
 */
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    public abstract class ScopeAttributes
    {
        public IParametersManagerPort ScopeInterfacePM { get { return scopeInterfacePM; } }
        public IModel ScopeModel { get { return scopeModel; } }
        protected IConfiguration RootConfig { get { return rootConfig; } set { rootConfig = value; } }

        private readonly IParametersManagerPort scopeInterfacePM = null;
        private readonly IModel scopeModel = null;
        private IConfiguration rootConfig = null;

        protected ScopeAttributes(IParametersManagerPort scopeIntPM)
        {
            scopeInterfacePM = scopeIntPM;
            // With a null port, ScopeModel stays null.
            if (scopeInterfacePM != null)
                scopeModel = scopeInterfacePM.GetModel("ExtraDataPM");
        }

        public virtual bool GetAttributes(IConfiguration rtConfig)
        { 
            // Set before the call so the abstract overload can read RootConfig.
            RootConfig = rtConfig;
            return GetAttributes(); 
        }

        public abstract bool GetAttributes();
    }
}
