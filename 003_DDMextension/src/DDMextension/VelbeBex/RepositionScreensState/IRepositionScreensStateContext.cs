/*
 * Lets a reposition state hand its context the next state to switch to.
 */
namespace DDMextension.VelbeBex.RepositionScreensState
{
    public interface IRepositionScreensStateContext
    {
        void SetRepositionScreensState(BaseState newState);
    }
}
