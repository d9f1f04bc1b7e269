/*
 * Launches an external conversion process for a Conversion and returns the running Process.
 */
using System.Diagnostics;

namespace evneNia
{
    public interface IConverter
    {
        Process StartConversion(Conversion conversion);
    }
}
