/*
 * Presenter whose business model is a TeSysTOperateModel created with this presenter as its owner.
 */
namespace TeSysTDevicePresenters.Operate
{
    using global::Operate.Common;
    using global::Operate.Model;

    class TeSysTOperateBusinessPresenter : BusinessPresenter
    {
        public override BusinessModel InitializeBusinessModel()
        {
            return new TeSysTOperateModel(this);
        }
    }
}
