using Operate.Model;

namespace TeSysUDevicePresenters.Operate
{
    /// <summary>
    /// Class specializing BusinessPresenter for TESYS U.
    /// </summary>
    internal class TeSysUOperateBusinessPresenter : BusinessPresenter
    {
        /// <summary>
        /// Initializes BusinessModel.
        /// </summary>
        /// <returns>The <see cref="BusinessModel"/>.</returns>
        public override BusinessModel InitializeBusinessModel()
        {
            // Each call builds a fresh model bound to this presenter, so the model is never shared
            // between presenters.
            return new TeSysUOperateModel(this);
        }
    }
}
