namespace DDMextension.VelbeBex.RepositionScreensState
{
    /// <summary>
    /// Base of the reposition-screens machine: a state takes the context and the operation of
    /// the one before it and tells its status.
    /// </summary>
    public abstract class BaseState
    {
        protected IRepositionScreensStateContext context;
        protected IRepositionScreensOperation operation;

        public Status Status { get; protected set; }

        public abstract void Handle(Transition transition);

        protected BaseState(BaseState preState)
        {
            if (preState == null)
                return;
            context = preState.context;
            operation = preState.operation;
        }

        protected BaseState(IRepositionScreensStateContext context, IRepositionScreensOperation operation)
        {
            this.context = context;
            this.operation = operation;
        }
    }
}
