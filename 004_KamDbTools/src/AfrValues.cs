/*
 * Plain holders for air-fuel ratio inputs and derived lambda values: AfrValues keeps separate gas
 * and nitrous sets, while AfrValuesSimple keeps one set.
 */
namespace KamDbTools
{
    public class AfrValues
    {
        public float GasCalibratedAfr = 0f;
        public float GasDesiredAfr = 0f;
        public float NitrousCalibratedAfr = 0f;
        public float NitrousDesiredAfr = 0f;
        public float GasLamda = 0f;
        public float NitrousLamda = 0f;

    }

    public class AfrValuesSimple
    {
        public float CalibratedAfr = 0f;
        public float DesiredAfr = 0f;
        public float Lamda = 0f;
    }
}
