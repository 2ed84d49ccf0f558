namespace DDM2._0_UX.UI.UIComponent
{
    public partial class CustomDialog
    {
        /// <summary>The buttons of a yes/no question (their index: SetButton, actionIndex).</summary>
        public enum ButtonResult
        {
            No = 0,
            Yes = 1,
        }
    }
}
