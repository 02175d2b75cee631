/*
 * Hides the tab headers by swallowing the TCM_ADJUSTRECT message while ShowTabs is false, so the
 * pages fill the whole control.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JALRERIX.Update.Agent.UI
{
    public class BM_TabControl : TabControl
    {
        public bool ShowTabs
        {
            set
            {
                _ShowTabs = value;
                // ItemSize is reassigned unchanged to make the control lay out its page area again
                // under the new setting.
                ItemSize = new Size(ItemSize.Width, ItemSize.Height);
            }
            get
            {
                return _ShowTabs;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // hide tabs by trapping the TCM_ADJUSTRECT message
            if (_ShowTabs || m.Msg != TCM_ADJUSTRECT)
            {
                base.WndProc(ref m);
            }
        }

        private bool _ShowTabs = true;
        private const int TCM_ADJUSTRECT = 0x1328;
    }
}
