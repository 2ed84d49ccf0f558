namespace DDM2._0_UX
{
    /// <summary>
    /// What the network KVM's UI side does for SKvmControlHandler: joins the UI to SKvmControl's
    /// events (SKvmUIControlHandler is the program's).
    /// </summary>
    public interface IUIControlHandler
    {
        bool InitializeUIComponent();
    }
}
