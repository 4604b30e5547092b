/*
 * Base for controllers that own a view of type T and can push the current setup to the scope.
 * Assigning View sets Loading, runs the OnViewSet hook and clears Loading, and
 * ConfigureScopeService does nothing while Loading is set.
 */
using ScopeGUI.Architecture;
using ScopeGUI.Services;

namespace ScopeGUI.Controller
{
    public abstract class Controller<T>
    {
        private T view;

        protected ServiceManager servicesManager;

        public T View
        {
            get { return view; }
            set
            {
                Loading = true;
                view = value;
                OnViewSet();
                Loading = false;
            }
        }

        private bool Loading { get; set; }

        protected virtual void OnViewSet()
        {
        }

        protected Controller(ServiceManager serviceManager)
        {
            this.servicesManager = serviceManager;
        }

        protected void ConfigureScopeService()
        {
            if (Loading)
            {
                return;
            }

            IScopeServices scopeService;
            scopeService = servicesManager.GetService<IScopeServices>();

            // Debug.Assert fires only in debug builds; otherwise a missing service fails at the
            // ConfigureScope call.
            System.Diagnostics.Debug.Assert(scopeService != null);

            scopeService.ConfigureScope();
        }
    }
}
