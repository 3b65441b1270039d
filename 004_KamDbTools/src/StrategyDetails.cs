/*
 * A named strategy, the offset of its parameter rows, and its parsed definitions.
 */
namespace KamDbTools
{
    public class StrategyDetails
    {
        public string StrategyName = "";
        public ParameterDefinition[] ParameterDefintion = new ParameterDefinition[0];
        public int SturcturePointerAddress = 0;
    }
}
