/*
 * An IStateMachInput with no fields or behavior; only its type carries meaning.
 */
namespace DdmCommon
{
    public class Ready : IStateMachInput
    {
        public Ready()
        {

        }
    }
}
