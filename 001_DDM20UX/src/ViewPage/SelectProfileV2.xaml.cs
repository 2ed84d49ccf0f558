/*
 * Pairs an integer ID with a name; neither property is validated.
 */
namespace DDM2._0_UX.ViewPage
{
    public class UserDefinedProfileName
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }
}
