/*
 * Gets and sets an arbitrary object array carried as wizard user data.
 */
namespace CommonDomain.WizardManager.HMI
{
    public interface IWizardData
    {
        object[] GetUserData();
        void SetUserData(params object[] userData);
    }
}
