/*
 * Links one parameter type to the indexer searched for and its parsed details.
 */
namespace KamDbTools
{
    public class ParameterDefinition
    {
        public ParamaterTypes ParameterType = ParamaterTypes.NotSet;
        public uint Indexer = 0;
        public ParameterDetails ParameterDetail = new ParameterDetails();

    }
}
