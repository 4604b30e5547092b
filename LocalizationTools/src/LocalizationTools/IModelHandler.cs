/*
 * Callback receiving a model together with the name of its file.
 */
using ParametersManager.Valorizations.Model;

namespace LocalizationTools
{
    public interface IModelHandler
    {
        void handleModel(IModel model_p,string fileName_p);
    }
}
