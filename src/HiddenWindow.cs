using System.Windows.Forms;

namespace WiDiApp
{
    /// <summary>
    /// A hidden native window whose handle HomePage gives the agent. The agent posts its
    /// notifications to it as message c_nAgentMessage with the notification id in wParam and
    /// the value in lParam.
    /// </summary>
    public class HiddenWindow : NativeWindow
    {
        public const int c_nAgentMessage = 33024;

        public HiddenWindow()
        {
            CreateHandle(new CreateParams());
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == c_nAgentMessage)
            {
                HomePage.s_HomePage.AgentCallback(m.WParam, m.LParam);
                return;
            }
            base.WndProc(ref m);
        }
    }
}
