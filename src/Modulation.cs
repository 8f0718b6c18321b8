/*
 * Holds twelve private boolean flags, all left false because the constructor is empty and nothing
 * in the class sets them.
 */
namespace IXTEVIO
{
    class Modulation
    {
        bool GSM_GMSK;
        bool GPRS_GMSK;
        bool EDGE_8PSK;
        bool AMR_12_2K;
        bool RMC_12_2K;
        bool HSDPA;
        bool HSUPA;
        bool DC_HSDPA;
        bool QPSK;
        bool QAM16;
        bool QAM64;
        bool QAM256;
        public Modulation()
        {

        }

    }
}
