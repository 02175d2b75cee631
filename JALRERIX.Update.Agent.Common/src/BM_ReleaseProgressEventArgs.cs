/*
 * Event data pairing a release item with the inherited Cancel flag, which handlers can set to ask
 * the raiser to stop.
 */
using System.ComponentModel;

namespace JALRERIX.Update.Agent.Common
{
    public class BM_ReleaseProgressEventArgs : CancelEventArgs
    {
        private BM_ReleaseItem _releaseItem;

        public BM_ReleaseItem ReleaseItem
        {
            get
            {
                return _releaseItem;
            }
        }

        public BM_ReleaseProgressEventArgs(BM_ReleaseItem releaseItem, bool cancel)
        {
            // Cancel starts at the caller's value instead of the default false.
            this.Cancel = cancel;
            _releaseItem = releaseItem;
        }
    }
}
