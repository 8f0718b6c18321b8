/*
 * Holds three private flags that the empty constructor leaves at false.
 */
namespace IXTEVIO
{
    class Appliance
    {
        bool gsm;
        bool wcdma;
        bool lte;
        public Appliance()
        {

        }
    }
}
