/*
 * Keeps a low, mid and high value that all start equal to the single constructor argument.
 */
using System.Windows;

namespace IXTEVIO
{
    public class TargetPw
    {
        public double low, mid, high;
        /// <summary>
        /// For example, new TargetPw(5.0) gives 5.0 for all three public fields, which callers can
        /// then change one by one.
        /// </summary>
        public TargetPw(double value)
        {
            low = value;
            mid = value;
            high = value;
        }
    }
}
